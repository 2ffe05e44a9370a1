/*
 * Describes one expected call: the target method, one matcher per argument, and a runner holding
 * the behavior to perform. Matches compares the method name and then the arguments, so overloads
 * that share a name are told apart only by argument count and matchers. The generic subclasses add
 * the fluent operations. Each registers this MethodCall on its mock's handler and appends behavior
 * to the same runner, then returns the mock, or this MethodCall so that Returns can follow
 * Callback.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using EasyMock.Fluent.Interfaces;

namespace EasyMock.Fluent.Internals
{
    public class MethodCall : IHideObjectMembers
    {
        internal readonly MatchCollection MatchCriteria;
        
        internal MethodCallActionRunner Runner;

        internal MethodCall(MethodInfo method)
        {
            Method = method;
            // Initialize a runner:
            Runner = new MethodCallActionRunner(method.Name);
            MatchCriteria = new MatchCollection(); 
        }

        protected MethodCall(MethodInfo method, Expression[] arguments)
            : this(method)
        {
            MatchCriteria.LoadArguments(arguments);
        }

        internal MethodInfo Method { get; private set; }

        internal bool Matches(string methodName, object[] arguments)
        {
            if (methodName != Method.Name) return false;
            return MatchCriteria.Matches(arguments);
        }
    }

    public class MethodCall<TFluentMock>:MethodCall where TFluentMock: FluentMock
    {
        
        public MethodCall(TFluentMock fmock, MethodInfo method, Expression[] arguments) : base(method, arguments)
        {
            FluentMock = fmock;
        }

        internal TFluentMock FluentMock { get; private set; }

        public TFluentMock Throws<TException>() where TException: Exception, new()
        {
            return Throws(new TException());
        }

        public TFluentMock Throws(Exception e)
        {
            FluentMock.Handler.IncludeInterceptor(this);
            // The same exception object is thrown on every matching call; behaviors run in the
            // order they were added, so anything added after Throws never runs.
            Runner.Add((string o, object[] a) => { throw e; });
            return FluentMock;
        }

        public TFluentMock Callback(Action callback)
        {
            FluentMock.Handler.IncludeInterceptor(this);
            Runner.Add(callback);
            return FluentMock;
        }
    }


    public class MethodCallWithFlexibleCallback<TFluentMock, TResult>: MethodCall<TFluentMock> where TFluentMock: FluentMock

    {
        public MethodCallWithFlexibleCallback(TFluentMock fmock, MethodInfo method, Expression[] arguments)
            : base(fmock, method, arguments)
        { }

        /// <summary>
        /// The value is captured once; the Func overload below calls funcresult on every matching
        /// call instead.
        /// </summary>
        public TFluentMock Returns(TResult result)
        {
            FluentMock.Handler.IncludeInterceptor(this);
            Runner.Add((string s, object[] o) => result);
            return FluentMock;
        }

        public TFluentMock Returns(Func<TResult> funcresult)
        {
            FluentMock.Handler.IncludeInterceptor(this);
            Runner.Add((string s, object[] o) => funcresult());
            return FluentMock;
        }
    }

    public class MethodCall<TFluentMock, TResult>:MethodCallWithFlexibleCallback<TFluentMock, TResult> where TFluentMock: FluentMock
    {
        public MethodCall(TFluentMock fmock, MethodInfo method, Expression[] arguments)
            : base(fmock, method, arguments)
        {
        }

       
        /// <summary>
        /// Returning this rather than the mock lets Returns follow:
        /// Setup(...).Callback(a).Returns(1) runs a and then yields 1.
        /// </summary>
        public MethodCall<TFluentMock, TResult> Callback(Action callback)
        {
 
            FluentMock.Handler.IncludeInterceptor(this);
            Runner.Add(callback);
            return this;
        }
    }
}
