/*
 * An ordered list of matchers, one per argument, built from setup expressions and checked against
 * the object array that each generated method passes to its handler.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

namespace EasyMock.Fluent.Internals
{
    public class MatchCollection:System.Collections.ObjectModel.Collection<Match>
    {
        public MatchCollection() : base() { }
        public MatchCollection(Expression[] arguments) : this()
        {
            LoadArguments(arguments);
        }

        public void LoadArguments(Expression[] arguments)
        {
            if (arguments == null) return;
            foreach (Expression ae in arguments)
            {
                if (ae.NodeType == ExpressionType.Constant) Add(new MatchEquals(((ConstantExpression)ae).Value));
                else
                {
                    // Non-constant arguments are It calls, as CheckMethodCall requires; running
                    // one sets It.LastMatch, which is read straight after, so each evaluation and
                    // its read must stay paired.
                    MethodCallExpression ce = (MethodCallExpression)ae;
                    Expression.Lambda(ce).Compile().DynamicInvoke();
                    Add(It.LastMatch);
                }
            }
        }

        public bool Matches(Object[] input)
        {
            if (input == null) return false;
            // A matcher is needed for every position: zero matchers match only an empty argument
            // list.
            if (input.Length != this.Count) return false;
            for (int i = 0; i < this.Count; i++)
                if (this[i].Matches(input[i]) == false) return false;
            return true;
        }
    }

}
