/*
 * Wraps a single settable object value inside a class instance.
 */
namespace EasyMock.Fluent.Internals {
    internal class PropertyBox {
        public object Value { get; set; }
    }
}
