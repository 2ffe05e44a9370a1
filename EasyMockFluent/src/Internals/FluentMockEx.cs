/*
 * A FluentMock<T> that also holds the MethodCall currently being configured, so after Setup the
 * caller can keep adding Callback or Throws behavior to that same call. It shares the originating
 * handler. Throws returns the mock stored in the MethodCall, which for Setup is this object.
 */
using System;
using EasyMock.Fluent.Interfaces;

namespace EasyMock.Fluent.Internals
{
    public class FluentMockEx<T> : FluentMock<T>, IFluentMockEx<T> where T : class
    {
        internal FluentMockEx(FluentMockHandler handler) : base(handler)
        { }

        internal FluentMockEx(FluentMockHandler handler, MethodCall<FluentMockEx<T>> call) : this(handler)
        {
            CurrentMethodCall = call;
        }

        internal MethodCall<FluentMockEx<T>> CurrentMethodCall { get; set; }

        public IFluentMockEx<T> Callback(Action callback)
        {
            CurrentMethodCall.Callback(callback);
            return this;
        }

        public IFluentMock<T> Throws<TException>() where TException:Exception, new()
        {
            return Throws(new TException());
        }

        public IFluentMock<T> Throws(Exception e)
        {
            return CurrentMethodCall.Throws(e);
        }
    }
}
