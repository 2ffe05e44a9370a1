using System;
using System.Linq.Expressions;
using System.ComponentModel;

namespace EasyMock.Fluent.Interfaces {
    /// <summary>
    /// Interface to hide some methods of an object
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IHideObjectMembers {
        /// <summary>
        /// Gets the type.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        Type GetType();
    }
}
