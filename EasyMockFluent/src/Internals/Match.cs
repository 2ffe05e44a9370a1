/*
 * Per-argument matchers: the base Match accepts any value, and Match<T> casts the value to T and
 * applies its predicate.
 */
using System;

namespace EasyMock.Fluent.Internals
{
    public class Match
    {
        public static Match Create<T>(Predicate<T> condition)
        {
            return new Match<T>(condition);
        }

        public virtual bool Matches(Object value)
        {
            return true;
        }
    }

    public class Match<T>:Match
    {
        public Match(Predicate<T> condition)
        {
            Condition = condition;
        }
        public override bool Matches(object value)
        {
            return Condition((T) value);
        }

        public Predicate<T> Condition { get; private set; }

    }
}
