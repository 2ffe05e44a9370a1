/*
 * Adds Callback and Throws steps to a fluent mock; Callback returns this interface for chaining,
 * while Throws returns IFluentMock<T>.
 */
using System;
using System.Linq.Expressions;

namespace EasyMock.Fluent.Interfaces {
    public interface IFluentMockEx<T> : IFluentMock<T> where T : class {
        IFluentMockEx<T> Callback(Action callback);
        IFluentMock<T> Throws<TException>() where TException : Exception, new() ;
        IFluentMock<T> Throws(Exception e) ;
    }
}
