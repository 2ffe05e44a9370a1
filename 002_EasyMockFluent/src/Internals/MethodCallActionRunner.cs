using System;
using System.Collections.Generic;

namespace EasyMock.Fluent.Internals
{
    /// <summary>
    /// Represents a collection of actions, which can be run in the order of their inclusion.
    /// </summary>
    /// <remarks>The given actions must have same signature: 'actionX(string,object[])'.
    /// You also specify a last action, which will be included at the BEGINING of the ordered action list.
    /// Please note that adding the last action is optional.</remarks>
    internal class MethodCallActionRunner
    {
        List<Func<string, object[], object>> Actions = new List<Func<string, object[], object>>();
        
        readonly string MethodName;

        /// <summary>
        /// This action is stored first, so it runs last and its value is the one returned.
        /// </summary>
        public MethodCallActionRunner(string MethodName, Func<string, object[], object> @lastAction)
        {
            Actions.Add(@lastAction);
            this.MethodName = MethodName;
        }

        public MethodCallActionRunner(string MethodName)
        {
            this.MethodName = MethodName;
        }

        public Func<string, object[], object> LastAction
        { 
            get
            {
                if (Actions.Count == 0) return null;
                return Actions[0];
            }
            // Appends the value rather than replacing index 0, so the getter returns the value
            // only when the list was empty before.
            set
            {
                Actions.Add(value);
            }
        }
        
        public void Add(Func<string, object[], object> action)
        {
            Actions.Add(action);
            // Stays true once set. After any Func is added, the runner's result replaces the
            // handler's previous result.
            OffersResult = true;
        }

        public bool OffersResult  { get; private set; } //this property is set to true when an Func<string,objectp[],object> etc. is registered

        public void Add(Action action)
        {
            Actions.Add((a,b)=>{ action(); return null;});
        }

        public object Run(object[] arguments)
        {
            //this method is run when the MockHandler receives notification
            // to handle a method call that matches the one this runner has subscribed to
            object rslt = null;
            // Counts down so that the earliest added action runs last. Its value, or null from a
            // plain Action, is what Run returns.
            for (int i = Actions.Count; i > 0; )
            {
                i--;
                rslt  = Actions[i](MethodName, arguments);
            }
            return rslt;
        }
    }
}
