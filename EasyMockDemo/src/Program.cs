using System;

using EasyMock.Fluent;

namespace EasyMock.Demo {
 internal class Program {
  #region Methods
  private static void Main(string[] args) {
   // Set only by the getter callback, so it records whether MyProperty was read.
   bool callbackWasInvoked = false;
   
   var fooMock = new FluentMock<IFoo>().SetupProperty(foo => foo.MyProperty, 10)
    .SetupGet(foo => foo.MyProperty).Callback(() => callbackWasInvoked = true).CreateObject();

      // This single read is what fires the callback; without it callbackWasInvoked stays false and
      // the program prints False.
      var answer = fooMock.MyProperty;
   

   Console.WriteLine("done! {0} ", callbackWasInvoked);

   Console.ReadLine();
  }
  #endregion
 }

 public interface IFoo {
  #region Properties
  string MyStringProperty { get; set; }
  int MyProperty { get; set; }
  #endregion

  #region Methods
  void DoSomething();
  int Process(string arg);
  int Process(int arg);
  #endregion
 }

 public interface IFoo2 {
  void DoSomething2();
 }
}
