/*
 * Folds the behaviors added for one call into a single delegate that runs them in the order they
 * were added.
 */
using System;

namespace EasyMock.Fluent.Internals {
    internal class MethodCallActionRunner {
        private readonly string MethodName;
        protected Func<string, object[], object> ProcessAction;

        public bool OffersResult { get; protected set; }

        public MethodCallActionRunner(string methodName) {
            this.MethodName = methodName;
        }
        /// <summary>
        /// Runs the earlier chain, discards its result and returns func's, so Returns(1) followed
        /// by Returns(2) yields 2.
        /// </summary>
        public void Add(Func<string, object[], object> func) {
            Func<string, object[], object> old = ProcessAction;
            ProcessAction = func;
            if(old != null) {
                ProcessAction = (s, o) => {
                    old(s, o);
                    return func(s, o);
                };
            }
            OffersResult = true;
        }
        /// <summary>
        /// Keeps the earlier result and leaves OffersResult unset, so a runner of actions only
        /// returns null, which HandleFunc does not use as the result.
        /// </summary>
        public void Add(Action action) {
            Func<string, object[], object> old = ProcessAction;
            if(old == null)
                ProcessAction = (s, o) => { action(); return null; };
            else {
                ProcessAction = (s, o) => {
                    var result = old(s, o);
                    action();
                    return result;
                };
            }
        }
        internal object Run(object[] arguments) {
            return ProcessAction(MethodName, arguments);
        }
    }
}
