namespace EasyMock.Fluent.Internals {
    /// <summary>
    /// Argument matcher that accepts a value equal to the given one; null matches null.
    /// </summary>
    public class MatchEquals : Match<object> {
        public MatchEquals(object value) : base(v => Equals(v, value)) {
        }
    }
}
