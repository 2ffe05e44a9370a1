/*
 * Argument matchers for use inside Setup expressions. Each method stores its matcher in the static
 * LastMatch and returns default(T) so that the expression type-checks; callers read LastMatch
 * right after evaluating each It call.
 */
using System;
using System.Linq;
using EasyMock.Fluent.Internals;

namespace EasyMock.Fluent
{
    public static class It
    {
        static internal Match LastMatch { get; private set; }

        public static T IsAny<T>()
        {
            // Matches null or any value of T, including a subtype or an implementation of T.
            LastMatch = new Match<T>(v => v == null || typeof(T).IsAssignableFrom(v.GetType()));
            return default(T);
        }

        public static T IsInRange<T>(T from, T to) where T: IComparable
        {
            return It.IsInRange<T>(from, to, false);
        }

        /// <summary>
        /// Inclusive by default: IsInRange(1, 5) matches 1 through 5, while the exclusive form
        /// matches 2 through 4.
        /// </summary>
        public static T IsInRange<T>(T from, T to, bool exclusive) where T: IComparable
        {
            LastMatch = new Match<T>(v => exclusive ? v.CompareTo(from) > 0 && v.CompareTo(to) < 0 
                            : v.CompareTo(from) >= 0 && v.CompareTo(to) <= 0);
            return default(T);
        }

        public static T Is<T>(Predicate<T> predicate)
        {
            LastMatch = new Match<T>(predicate);
            return default(T);
        }

    }
}
