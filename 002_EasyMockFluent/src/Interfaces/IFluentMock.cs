using System;
using System.Linq.Expressions;

namespace EasyMock.Fluent.Interfaces
{
    /// <summary>
    /// Entry point of the fluent API. As adds a further interface to the object being built.
    /// </summary>
    public interface IFluentMock:IHideObjectMembers
    {
        IFluentMock<T> As<T>() where T: class;
    }


    public interface IFluentMock<T>: IFluentMock where T: class
    {
        T CreateObject();

        IFluentMock<T> SetupProperty<TProperty>(Expression<Func<T, TProperty>> property);

        IFluentMock<T> SetupProperty<TProperty>(Expression<Func<T, TProperty>> property, TProperty initialValue);

        IFluentMock<T> SetupAllProperties();
    }
}
