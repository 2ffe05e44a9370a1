using System.Linq.Expressions;

namespace EasyMock.Fluent.Interfaces {
    /// <summary>
    /// Untyped entry point; As switches to the typed fluent interface.
    /// </summary>
    public interface IFluentMock : IHideObjectMembers {
        IFluentMock<T> As<T>() where T : class ;
    }
}
