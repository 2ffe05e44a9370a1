using System;
using System.Linq.Expressions;
using EasyMock.Fluent.Internals;

namespace EasyMock.Fluent.Interfaces {
   public interface IFluentMock<T> : IFluentMock where T : class {
         /// <summary>
         /// Makes the property keep whatever value is assigned to it.
         /// </summary>
         IFluentMock<T> SetupProperty<TProperty>(Expression<Func<T, TProperty>> property) ;

         IFluentMock<T> SetupAllProperties() ;

         /// <summary>
         /// Same, but starts from the given value.
         /// </summary>
         IFluentMock<T> SetupProperty<TProperty>(Expression<Func<T, TProperty>> property,
                                                TProperty initialValue) ;

         MethodCall<FluentMockEx<T>, TResult> Setup<TResult>(Expression<Func<T, TResult>> func) ;

         MethodCall<FluentMockEx<T>> Setup(Expression<Action<T>> action) ;

         MethodCallWithFlexibleCallback<FluentMockEx<T>, TResult> SetupGet<TResult>(Expression<Func<T, TResult>> action) ;
         /// <summary>
         /// Takes a plain delegate rather than an expression.
         /// </summary>
         MethodCall<FluentMockEx<T>> SetupSet<TResult>(Func<T, TResult> action) ;
         /// <summary>
         /// Builds the mock object from the setups made so far.
         /// </summary>
         T CreateObject();
   }

}
