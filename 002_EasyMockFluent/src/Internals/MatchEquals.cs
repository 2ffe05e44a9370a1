namespace EasyMock.Fluent.Internals {
    /// <summary>
    /// Argument matcher with no members of its own beyond Match of object.
    /// </summary>
    public class MatchEquals : Match<object> {
    }
}
