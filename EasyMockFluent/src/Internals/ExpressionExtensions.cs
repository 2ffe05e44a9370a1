/*
 * Unwraps a lambda whose body is a method call, throwing ArgumentNullException for null and
 * ArgumentException otherwise, so x => x.Name is rejected.
 */
using System;
using System.Linq.Expressions;

namespace EasyMock.Fluent.Internals
{
    static class ExpressionExtensions
    {
        public static MethodCallExpression ToMethodCall(this LambdaExpression expression)
        {
            if (expression == null) throw new ArgumentNullException();
            if (!(expression.Body is MethodCallExpression)) throw new ArgumentException();
            return (expression.Body as MethodCallExpression);
        }
    }
}
