/*
 * Builds a matcher that accepts null or any value assignable to T, without touching It.LastMatch.
 */
namespace EasyMock.Fluent.Internals
{
    static class MatchParameterType
    {
        public static Match<T> Any<T>()
        {
            return new Match<T>(v => v == null || typeof(T).IsAssignableFrom(v.GetType()));
        }
    }
}
