namespace EasyMock.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Microsoft.VisualStudio.TestTools.UnitTesting;

    /// <summary>
    /// Tests the core Mock: the generated object hands each call to the handler it was created
    /// with.
    /// </summary>
    [TestClass]
    public class MockTests
    {
        /// <summary>
        /// Records each call it is handed and answers HandleFunc with Result.
        /// </summary>
        class RecordingHandler : MockHandler
        {
            public readonly List<string> Calls = new List<string>();
            public object[] LastArguments;
            public object Result;

            public override object HandleFunc(string methodname, object[] arguments)
            {
                Calls.Add("Func " + methodname);
                LastArguments = arguments;
                return Result;
            }

            public override void HandleAction(string methodname, object[] arguments)
            {
                Calls.Add("Action " + methodname);
                LastArguments = arguments;
            }
        }

        [TestMethod]
        public void CreateInstanceRoutesCallsToTheHandler()
        {
            RecordingHandler handler = new RecordingHandler { Result = 42 };
            IFoo foo = Mock.CreateInstance<IFoo>(handler);

            Assert.AreEqual(42, foo.Process(7));
            CollectionAssert.AreEqual(new object[] { 7 }, handler.LastArguments);

            foo.DoSomething();
            CollectionAssert.AreEqual(new[] { "Func Process", "Action DoSomething" }, handler.Calls);
            Assert.AreEqual(0, handler.LastArguments.Length);

            object both = Mock.CreateInstance(handler, new[] { typeof(IFoo), typeof(IFoo2) });
            Assert.IsInstanceOfType(both, typeof(IFoo));
            Assert.IsInstanceOfType(both, typeof(IFoo2));

            // Mocks created at the same time on several threads each keep their own handler.
            Parallel.For(0, 200, i => Assert.AreEqual(i, Mock.CreateInstance<IFoo>(new RecordingHandler { Result = i }).Process(0)));
        }

        [TestMethod]
        public void GetWriteLineMethodInfoFallsBackToObject()
        {
            Assert.AreEqual(typeof(int), Mock.GetWriteLineMethodInfo(typeof(int)).GetParameters()[0].ParameterType);
            Assert.AreEqual(typeof(object), Mock.GetWriteLineMethodInfo(typeof(IFoo)).GetParameters()[0].ParameterType);
        }
    }
}
