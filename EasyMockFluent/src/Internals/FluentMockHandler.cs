/*
 * Receives each call from generated mock objects, logs it and runs the behaviors registered for
 * it. Interceptors is filled by the fluent setup methods and by EnablePropertyBehavior. On each
 * call, every interceptor whose method name and argument matchers fit runs in registration order.
 * HandleFunc returns the result of the last matching runner that offers one, or null if none does;
 * HandleAction discards results. SetupSet reads the Log to discover a setter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace EasyMock.Fluent.Internals
{
    internal class FluentMockHandler : MockHandler
    {
        readonly List<MethodCall> Interceptors = new List<MethodCall>();

        public FluentMockHandler()
        {
            Log = new HandleLogEntryCollection();
        }

        internal void IncludeInterceptor(MethodCall call)
        {
            // MethodCall does not override equality, so this dedupes by reference: Returns and
            // Callback on one MethodCall register it once and share its Runner.
            if (Interceptors.Contains(call)) return;
            Interceptors.Add(call);
        }

        private IEnumerable<MethodCall> GetMethodCall(string methodName, object[] arguments)
        {
            return from m in Interceptors 
                   where m.Matches(methodName, arguments)
                   select m;
        }

        public HandleLogEntryCollection Log { get; private set; }

        public override object HandleFunc(string methodname, object[] arguments)
        {
            Log.Add(new HandleLogEntry { MethodName = methodname, Arguments = arguments, InvokedAsAction = false });
            object result = null;
            foreach (MethodCall mc in GetMethodCall(methodname, arguments))
            {
                object o = mc.Runner.Run(arguments);
                if (mc.Runner.OffersResult)  result = o;
            }
            return result;
        }

        public override void HandleAction(string methodname, object[] arguments)
        {
            Log.Add(new HandleLogEntry { MethodName = methodname, Arguments = arguments, InvokedAsAction = true });
            Console.WriteLine(methodname);
            foreach (MethodCall mc in GetMethodCall(methodname, arguments)) mc.Runner.Run(arguments);
        }

        /// <summary>
        /// Calling this again for the same property adds a second getter and setter pair with its
        /// own box; a set then updates both boxes, and the later getter's value wins because
        /// HandleFunc keeps the last result.
        /// </summary>
        internal void EnablePropertyBehavior(PropertyInfo property, Object initialValue)
        {
            // One box, shared by the getter and setter closures, holds the property's current
            // value.
            PropertyBox pbox = new PropertyBox { Value = initialValue };

            //Registering the getter
            if (property.CanRead)
            {
                MethodCall getmc = new MethodCall(property.GetGetMethod());
                getmc.Runner.Add((string s, object[] o) => pbox.Value);
                Interceptors.Add(getmc);
            }
            //Registering the setter
            if (property.CanWrite)
            {
                MethodCall setmc = new MethodCall(property.GetSetMethod());
                setmc.Runner.Add((string s, object[] o) => pbox.Value = o[0]);
                // Accepts any single value, so every set call reaches the box.
                Match<Object> m = new Match<Object>(o => true);
                setmc.MatchCriteria.Add(m);
                Interceptors.Add(setmc);
            }
        }
    }


    internal class HandleLogEntryCollection : System.Collections.ObjectModel.Collection<HandleLogEntry>
    {
         
    }

    internal class HandleLogEntry
    {
        public bool InvokedAsAction { get; set; }
        public string MethodName { get; set; }
        public Object[] Arguments { get; set; }
    }
}
