using System;
using System.Linq.Expressions;
using EasyMock.Fluent.Internals;

namespace EasyMock.Fluent.Interfaces
{
    /// <summary>
    /// Untyped entry point of the fluent API. As switches to the typed fluent interface and adds
    /// that interface to the object being built.
    /// </summary>
    public interface IFluentMock:IHideObjectMembers
    {
        IFluentMock<T> As<T>() where T: class;
    }


    public interface IFluentMock<T>: IFluentMock where T: class
    {
        /// <summary>
        /// Builds the mock object from the setups made so far.
        /// </summary>
        T CreateObject();

        /// <summary>
        /// Makes the property keep whatever value is assigned to it.
        /// </summary>
        IFluentMock<T> SetupProperty<TProperty>(Expression<Func<T, TProperty>> property);

        /// <summary>
        /// Same, but starts from the given value.
        /// </summary>
        IFluentMock<T> SetupProperty<TProperty>(Expression<Func<T, TProperty>> property, TProperty initialValue);

        IFluentMock<T> SetupAllProperties();

        MethodCall<FluentMockEx<T>, TResult> Setup<TResult>(Expression<Func<T, TResult>> func);

        MethodCall<FluentMockEx<T>> Setup(Expression<Action<T>> action);

        MethodCallWithFlexibleCallback<FluentMockEx<T>, TResult> SetupGet<TResult>(Expression<Func<T, TResult>> action);

        /// <summary>
        /// Takes a plain delegate rather than an expression.
        /// </summary>
        MethodCall<FluentMockEx<T>> SetupSet<TResult>(Func<T, TResult> action);
    }
}
