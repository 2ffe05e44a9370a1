/*
 * Exercises the fluent mock builder by chaining setup calls and then calling the object that
 * CreateObject generates. Each chain starts from FluentMock<T>, FluentMock.Create<T>() or a
 * non-generic FluentMock narrowed with As<T>. Setup, SetupGet or SetupSet then picks a member and
 * an argument filter. Returns, Throws and Callback describe what a matching call does, and
 * CreateObject ends the chain. The assertions pin down the matching rules: constants filter, It
 * matchers widen or narrow, later setups override earlier ones, and invalid setup expressions fail
 * when the setup is made.
 */
namespace EasyMock.Tests
{
    using System;
    using System.Linq.Expressions;
    using Microsoft.VisualStudio.TestTools.UnitTesting;
    using EasyMock.Fluent;
    using System.Diagnostics.CodeAnalysis;
    using EasyMock.Fluent.Interfaces;

    [TestClass]
    public class FluentMockTests
    {
        [TestMethod]
        public void OneInterfaceImplementation()
        {
            // A mock with no setups can still be created, and the result implements the interface.
            IFoo foo = new FluentMock<IFoo>().CreateObject();
            Assert.IsInstanceOfType(foo, typeof(IFoo));
        }

        [TestMethod]
        [ExpectedException(typeof(InvalidOperationException))]
        public void SettingToThrowExceptionOnMethodInvocation()
        {
            IFoo foo;

            ParameterExpression fooMethodParameter = Expression.Parameter(typeof(IFoo), "foo");
            // The lambda is built by hand as Action<IFoo> because DoSomething is void; it is the
            // same as writing x => x.DoSomething(). The expected exception has to come from the
            // call below, so building the object must not throw.
            foo = new FluentMock<IFoo>().Setup(Expression.Lambda<Action<IFoo>>(Expression.Call(fooMethodParameter, typeof(IFoo).GetMethod("DoSomething"), new Expression[] {  }), fooMethodParameter)).Throws<InvalidOperationException>().CreateObject();

            foo.DoSomething();
        }

        [TestMethod]
        public void SettingDifferentReturnsToDifferentParameters()
        {
            // Both setups target the same overload and differ only in their constant argument, so
            // each call is routed by comparing the argument it receives.
            IFoo foo = new FluentMock<IFoo>()
                .Setup(x => x.Process("1")).Returns(1)
                .Setup(x => x.Process("2")).Returns(1500)
                .CreateObject();
            
            var first = foo.Process("1");
            var second = foo.Process("2");

            Assert.AreEqual(first, 1);
            Assert.AreEqual(second, 1500);
        }

        [TestMethod]
        [ExpectedException(typeof(ArgumentNullException))]
        public void SettingToThrowArgumentNullExceptionToNullArgument()
        {
            // The null constant forms a third filter. The calls with "1" and "2" still return
            // their own values, and their asserts run before the throwing call, so they must pass
            // for the test to reach it.
            IFoo foo = new FluentMock<IFoo>()
                .Setup(x => x.Process("1")).Returns(1)
                .Setup(x => x.Process("2")).Returns(1500)
                .Setup(x => x.Process(null)).Throws<ArgumentNullException>()
                .CreateObject();

            var first = foo.Process("1");
            var second = foo.Process("2");

            Assert.AreEqual(first, 1);
            Assert.AreEqual(second, 1500);

            foo.Process(null);
        }

        [TestMethod]
        public void Callback()
        {
            int count = 0;

            IFoo foo;

            ParameterExpression fooMethodParameter = Expression.Parameter(typeof(IFoo), "foo");
            // The callback fires on every matching invocation, not just once, so two calls leave
            // count at 2.
            foo = new FluentMock<IFoo>().Setup(Expression.Lambda<Action<IFoo>>(Expression.Call(fooMethodParameter, typeof(IFoo).GetMethod("DoSomething"), new Expression[] {  }), fooMethodParameter)).Callback(() => count++).CreateObject();

            foo.DoSomething();
            foo.DoSomething();

            Assert.AreEqual(2, count);
        }

        [TestMethod]
        public void CallbackBefore()
        {
            bool before = false;

            IFoo foo;

            // A Callback placed before Returns still runs, and it does not replace the value that
            // Returns gives.
            foo = new FluentMock<IFoo>().Setup(x => x.Process(It.IsAny<int>())).Callback(() => before = true).Returns(1).CreateObject();

            var returnValue = foo.Process(10);
            Assert.AreEqual(1, returnValue);

            Assert.IsTrue(before, "before should be true");
        }


        [TestMethod]
        public void CallbackAfter()
        {
            bool after = false;

            IFoo foo;

            // A Callback placed after Returns also runs, and the call still returns 1.
            foo = new FluentMock<IFoo>().Setup(x => x.Process(It.IsAny<int>())).Returns(1).Callback(() => after = true).CreateObject();

            var returnValue = foo.Process(10);
            Assert.AreEqual(1, returnValue);

            Assert.IsTrue(after, "after should be true");
        }

        [TestMethod]
        public void MultipleInterfaces()
        {
            // The non-generic builder gains one interface per As<T> call. CreateObject is typed by
            // the last As (IFoo2), yet the object implements every interface that was added.
            IFoo2 tofoo = new FluentMock()
                .As<IFoo>()
                .As<IFoo2>()
                .CreateObject();

            Assert.IsInstanceOfType(tofoo, typeof(IFoo));
            Assert.IsInstanceOfType(tofoo, typeof(IFoo2));
        }

        [TestMethod]
        public void CallbackBeforeAfter()
        {
            bool before = false;
            bool after = false;

            IFoo foo;

            // Callbacks on both sides of Returns run on the same call, and neither one changes the
            // returned 1.
            foo = new FluentMock<IFoo>().Setup(x => x.Process(It.IsAny<int>())).Callback(() => before = true).Returns(1).Callback(() => after = true).CreateObject();

            var returnValue = foo.Process(10);
            Assert.AreEqual(1, returnValue);

            Assert.IsTrue(before, "before should be true");
            Assert.IsTrue(after, "after should be true");
        }

        [TestMethod]
        public void MultipleInterfacesDifferentSetups()
        {
            bool ifoo = false;
            bool ifoo2 = false;

            IFoo2 foo2;

            ParameterExpression fooMethodParameter = Expression.Parameter(typeof(IFoo), "foo");
            ParameterExpression foo2MethodParameter = Expression.Parameter(typeof(IFoo2), "foo");

            // The setup is made while the builder is typed as IFoo. It has to survive the
            // As<IFoo2> switch below for the ifoo assertion to hold.
            IFluentMock<IFoo> fooSetupBuilder =
                new FluentMock().As<IFoo>().Setup(
                    Expression.Lambda<Action<IFoo>>(
                       Expression.Call(fooMethodParameter, typeof(IFoo).GetMethod("DoSomething"), new Expression[] { }), 
                       fooMethodParameter))
                .Callback(() => ifoo = true);

            IFluentMock<IFoo2> foo2MethodSetupBuilder = 
                fooSetupBuilder.As<IFoo2>().Setup(
                      Expression.Lambda<Action<IFoo2>>(
                            Expression.Call(foo2MethodParameter, typeof(IFoo2).GetMethod("DoSomething2"), new Expression[] { }),
                            foo2MethodParameter))
                .Callback(() => ifoo2 = true);

            // The object is typed IFoo2, so a cast is needed to reach the IFoo method that was set
            // up earlier.
            foo2 = foo2MethodSetupBuilder.CreateObject();            
            ((IFoo)foo2).DoSomething();
            foo2.DoSomething2();

            Assert.IsTrue(ifoo, "Interface IFoo was not invoked");
            Assert.IsTrue(ifoo2, "Interface IFoo2 was not invoked");
        }

        [TestMethod]
        public void OnlyGetPropertyImplementation()
        {
            // Get-only properties need no setup for the object to be generated.
            IFooGetProperty fooGet = new FluentMock<IFooGetProperty>().CreateObject();
            Assert.IsInstanceOfType(fooGet, typeof(IFooGetProperty));
        }

        [TestMethod]
        public void PropertyImplementation()
        {
            IFooGetSetProperty foo = new FluentMock<IFooGetSetProperty>().CreateObject();
            Assert.IsInstanceOfType(foo, typeof(IFooGetSetProperty));
        }
        [TestMethod]
        public void SetupAllPropertiesEnablesPropertyBehaviorToAllProperties()
        {
            IFooGetSetProperty foo = new FluentMock<IFooGetSetProperty>()
                .SetupAllProperties()
                .CreateObject();

            // Before any write, a value-type property reads as its default.
            Assert.AreEqual(0, foo.MyIntProperty2);
            foo.MyProperty2 = "Jane";
            foo.MyIntProperty2 = 10;

            Assert.AreEqual(10, foo.MyIntProperty2);
            Assert.AreEqual("Jane", foo.MyProperty2);
        }

        [TestMethod]
        public void SetupPropertyEnablesPropertyBehavior()
        {
            // SetupProperty enables the same store-and-read-back behaviour as SetupAllProperties,
            // one property at a time.
            IFooGetSetProperty foo = new FluentMock<IFooGetSetProperty>()
                .SetupProperty(x => x.MyIntProperty2)
                .SetupProperty(x => x.MyProperty2)
                .CreateObject();

            foo.MyProperty2 = "Jane";
            foo.MyIntProperty2 = 10;

            Assert.AreEqual(10, foo.MyIntProperty2);
            Assert.AreEqual("Jane", foo.MyProperty2);
        }

        [TestMethod]
        public void SetupPropertyCanDefineInitialValues()
        {
            // The second argument seeds the stored value, so the getters return it before any
            // setter is called.
            IFooGetSetProperty foo = new FluentMock<IFooGetSetProperty>()
                .SetupProperty(x => x.MyIntProperty2, 10)
                .SetupProperty(x => x.MyProperty2, "Jane")
                .CreateObject();

            Assert.AreEqual(10, foo.MyIntProperty2);
            Assert.AreEqual("Jane", foo.MyProperty2);
        }

        [TestMethod]
        public void SetupSetSupportsToCallback()
        {
            bool callbackWasInvoked = false;

            // The static Create<T>() returns a FluentMock<T>. SetupSet takes an assignment lambda
            // whose right-hand side acts as the filter on the assigned value.
            IFooGetSetProperty foo = FluentMock.Create<IFooGetSetProperty>()
                .SetupSet(x => x.MyProperty2 = "newValue")
                .Callback(() => callbackWasInvoked = true)
                .CreateObject();

            foo.MyProperty2 = "newValue";

            Assert.IsTrue(callbackWasInvoked);
        }

        [TestMethod]
        public void SetupSetFilterSupportsConstants()
        {
            bool callbackWasInvoked = false;

            // Only an assignment of exactly "newValue" triggers the callback. Writing "newValue2"
            // leaves the flag false.
            IFooGetSetProperty foo = FluentMock.Create<IFooGetSetProperty>()
                .SetupSet(x => x.MyProperty2 = "newValue")
                .Callback(() => callbackWasInvoked = true)
                .CreateObject();

            foo.MyProperty2 = "newValue";

            Assert.IsTrue(callbackWasInvoked);

            callbackWasInvoked = false;
            
            foo.MyProperty2 = "newValue2";
            
            Assert.IsFalse(callbackWasInvoked);
        }

        [TestMethod]
        public void SetupSetFilterSupportsNonConstants()
        {
            bool callbackWasInvoked = false;

            // With It.IsAny<string>() on the right-hand side, every assigned value matches.
            IFooGetSetProperty foo = FluentMock.Create<IFooGetSetProperty>()
                .SetupSet(x => x.MyProperty2 = It.IsAny<string>())
                .Callback(() => callbackWasInvoked = true)
                .CreateObject();

            foo.MyProperty2 = "newValue";

            Assert.IsTrue(callbackWasInvoked);

            callbackWasInvoked = false;

            foo.MyProperty2 = "newValue2";

            Assert.IsTrue(callbackWasInvoked);
        }

        [TestMethod]
        [ExpectedException(typeof(ArgumentNullException))]
        public void SetupSetToThrowException()
        {
            // Throws on a setter setup makes the assignment itself raise the exception.
            IFooGetSetProperty foo = FluentMock.Create<IFooGetSetProperty>()
                .SetupSet(x => x.MyProperty2 = It.IsAny<string>())
                .Throws<ArgumentNullException>()
                .CreateObject();

            foo.MyProperty2 = "string value";
        }

        [TestMethod]
        public void SetupSetMultipleCallbacks()
        {
            bool callbackWasInvoked1 = false;
            bool callbackWasInvoked2 = false;
            bool callbackWasInvoked3 = false;

            // Several Callback calls on one setup all run, and a new SetupSet continues the chain
            // for another property.
            IFooGetSetProperty foo = FluentMock.Create<IFooGetSetProperty>()
                .SetupSet(x => x.MyProperty2 = It.IsAny<string>())
                     .Callback(() => callbackWasInvoked1 = true)
                     .Callback(() => callbackWasInvoked2 = true)
                .SetupSet(x => x.MyIntProperty2 = It.IsAny<int>())
                     .Callback(() => callbackWasInvoked3 = true)
                .CreateObject();

            foo.MyProperty2 = "newValue";
            foo.MyIntProperty2 = 10;

            Assert.IsTrue(callbackWasInvoked1);
            Assert.IsTrue(callbackWasInvoked2);
            Assert.IsTrue(callbackWasInvoked3);
        }

        [TestMethod]
        public void SetupGetMultipleCallbacks()
        {
            bool callbackWasInvoked1 = false;
            bool callbackWasInvoked2 = false;
            bool callbackWasInvoked3 = false;

            // The anonymous object exists only to force both getters to be read, which fires all
            // three callbacks.
            IFooGetSetProperty foo = FluentMock.Create<IFooGetSetProperty>()
                .SetupGet(x => x.MyProperty2)
                     .Callback(() => callbackWasInvoked1 = true)
                     .Callback(() => callbackWasInvoked2 = true)
                .SetupGet(x => x.MyIntProperty2)
                     .Callback(() => callbackWasInvoked3 = true)
                .CreateObject();

            var returns = new { 
                String = foo.MyProperty2,
                Integer = foo.MyIntProperty2
            };

            Assert.IsTrue(callbackWasInvoked1);
            Assert.IsTrue(callbackWasInvoked2);
            Assert.IsTrue(callbackWasInvoked3);
        }

        [TestMethod]
        public void SetupGetReturns()
        {
            // SetupGet with Returns fixes the value each getter hands back.
            IFooGetSetProperty foo = FluentMock.Create<IFooGetSetProperty>()
                .SetupGet(x => x.MyProperty2)
                    .Returns("Ok!")
                .SetupGet(x => x.MyIntProperty2)
                    .Returns(10)
                .CreateObject();

            var returns = new 
            { 
                String = foo.MyProperty2,
                Integer = foo.MyIntProperty2
            };

            Assert.AreEqual("Ok!", returns.String);
            Assert.AreEqual(10, returns.Integer);
                
        }

        [TestMethod]
        public void ItIsInRangeAndIsFilterArguments()
        {
            // The catch-all comes first, so a later setup that matches wins.
            IFoo foo = new FluentMock<IFoo>()
                .Setup(x => x.Process(It.IsAny<int>())).Returns(0)
                .Setup(x => x.Process(It.IsInRange(1, 3))).Returns(1)
                .Setup(x => x.Process(It.IsInRange(10, 20, true))).Returns(2)
                .Setup(x => x.Process(It.Is<int>(v => v > 100))).Returns(3)
                .CreateObject();

            Assert.AreEqual(1, foo.Process(1));
            Assert.AreEqual(1, foo.Process(3));
            Assert.AreEqual(0, foo.Process(4));
            Assert.AreEqual(0, foo.Process(10));
            Assert.AreEqual(2, foo.Process(11));
            Assert.AreEqual(0, foo.Process(20));
            Assert.AreEqual(3, foo.Process(101));
            Assert.AreEqual(0, foo.Process(100));

            // IsAny of an interface matches any object that implements it.
            IFooConsumer consumer = new FluentMock<IFooConsumer>().Setup(x => x.Consume(It.IsAny<IFoo2>())).Returns(1).CreateObject();
            // The argument is a separately generated IFoo2 mock, and IsAny<IFoo2> accepts it.
            Assert.AreEqual(1, consumer.Consume(new FluentMock<IFoo2>().CreateObject()));
        }

        [TestMethod]
        public void ReturnsFuncIsEvaluatedOnEachCall()
        {
            int next = 1;
            // The Func is read at call time, not at setup time, so changing next between calls
            // changes the result.
            IFoo foo = new FluentMock<IFoo>().Setup(x => x.Process(It.IsAny<int>())).Returns(() => next).CreateObject();

            Assert.AreEqual(1, foo.Process(0));
            next = 2;
            Assert.AreEqual(2, foo.Process(0));
        }

        [TestMethod]
        public void ThrowsAfterCallbackRunsTheCallbackThenThrowsThatException()
        {
            bool called = false;
            InvalidOperationException error = new InvalidOperationException();
            // Throws with an instance rethrows that same object, as AreSame checks. The earlier
            // Callback still runs before the exception leaves the call.
            IFoo foo = new FluentMock<IFoo>().Setup(x => x.DoSomething()).Callback(() => called = true).Throws(error).CreateObject();

            Assert.AreSame(error, Assert.ThrowsExactly<InvalidOperationException>(() => foo.DoSomething()));
            Assert.IsTrue(called);
        }

        [TestMethod]
        public void SetupsThatCannotBeInterceptedThrowArgumentException()
        {
            FluentMock<IFooGetSetProperty> properties = FluentMock.Create<IFooGetSetProperty>();
            FluentMock<IFoo> foo = FluentMock.Create<IFoo>();
            string arg = "1";

            // Each of these setups is rejected when it is made, not when the mock is called: a
            // property read passed to Setup, an argument taken from a captured local instead of a
            // constant or matcher, a method call passed to SetupProperty, and a SetupSet lambda
            // that assigns nothing.
            Assert.ThrowsExactly<ArgumentException>(() => properties.Setup(x => x.MyIntProperty2));
            Assert.ThrowsExactly<ArgumentException>(() => foo.Setup(x => x.Process(arg)));
            Assert.ThrowsExactly<ArgumentException>(() => foo.SetupProperty(x => x.Process(1)));
            Assert.ThrowsExactly<ArgumentException>(() => properties.SetupSet(x => 1));
        }
    }
}
