/*
 * Front end of the fluent mocking API: a chain of FluentMock objects that all share one
 * FluentMockHandler. As<T> returns a typed mock linked back through Ancestor. CreateObject walks
 * that chain to build one object that implements every interface seen and routes its calls into
 * the shared handler. The Setup methods turn a lambda into a MethodCall that records the method
 * and its argument matchers. Nothing reaches the handler until Returns, Callback or Throws is
 * called, except property behavior, which the property setups register at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using EasyMock.Fluent.Interfaces;
using EasyMock.Fluent.Internals;

namespace EasyMock.Fluent
{
    public class FluentMock : IFluentMock, IHideObjectMembers
    {
        internal FluentMockHandler Handler { get; set; }

        /// <summary>
        /// Previous mock in the As chain; its interface is also implemented by the created object.
        /// </summary>
        internal FluentMock Ancestor { get; set; }

        public FluentMock()
            : this(new FluentMockHandler())
        {
        }

        internal FluentMock(FluentMockHandler handler)
        {
            Handler = handler;
        }

        /// <summary>
        /// The untyped root supports no interface, so it adds nothing in GetAllInterfaces.
        /// </summary>
        internal virtual Type GetSupportedInterface()
        {
            return null;
        }

        public IFluentMock<T> As<T>() where T : class
        {
            // The new mock shares this handler, so setups made through either one apply to the
            // same created object.
            return new FluentMock<T>(Handler) { Ancestor = this };
        }

        public static FluentMock<T> Create<T>()  where T :class
        {
            return new FluentMock<T>();
        }
    }

    public class FluentMock<T>:FluentMock, IFluentMock<T> where T: class
    {
        internal FluentMock(FluentMockHandler handler) : base(handler) { }
        public FluentMock() { }

        internal override Type GetSupportedInterface()
        {
            return typeof(T);
        }

        /// <summary>
        /// Walks from this mock back through Ancestor and keeps the first occurrence of each
        /// interface; Create&lt;IA&gt;().As&lt;IB&gt;().As&lt;IA&gt;() yields IA, IB.
        /// </summary>
        private IEnumerable<Type> GetAllInterfaces()
        {
            List<Type> lt = new List<Type>();
            FluentMock fm = this;
            while (fm != null)
            {
                Type m = fm.GetSupportedInterface();
                if (m != null && !lt.Contains(m)) lt.Add(m);
                fm = fm.Ancestor;
            }
            return lt;
        }

        public T CreateObject()
        {
            // Builds a new generated object on every call; all of them share this handler and its
            // setups.
            return (T)Mock.CreateInstance(Handler, GetAllInterfaces());
        }

        /// <summary>
        /// Accepts only a lambda whose body is a member access and returns the member name: x =&gt;
        /// x.Name gives "Name", while x =&gt; x.GetName() throws ArgumentException.
        /// </summary>
        private string GetPropertyName(Expression property)
        {
            if (property.NodeType != ExpressionType.Lambda) throw new ArgumentException();
            LambdaExpression l_property = (LambdaExpression)property;
            Expression body = l_property.Body;
            if (body.NodeType != ExpressionType.MemberAccess) throw new ArgumentException();
            MemberExpression member = (MemberExpression)body;
            return member.Member.Name;
        }

        private PropertyInfo GetPropertyInfo(string propertyName)
        {
            return typeof(T).GetProperty(propertyName);
        }

        /// <summary>
        /// Arguments must be literal constants or calls to It methods. x =&gt; x.Find(3,
        /// It.IsAny&lt;string&gt;()) passes, but x =&gt; x.Find(n) with a captured local n fails
        /// because n appears as a member access, not as a constant.
        /// </summary>
        private void CheckMethodCall(MethodCallExpression methodCall)
        {
            if (methodCall.Method.IsStatic) throw new ArgumentException();
            foreach (Expression e in methodCall.Arguments)
            {
                if (e.NodeType == ExpressionType.Constant) continue;
                MethodCallExpression mce = e as MethodCallExpression;
                if (mce == null || mce.Method.DeclaringType != typeof(It)) throw new ArgumentException();
            }
        }

        public IFluentMock<T> SetupProperty<TProperty>(Expression<Func<T, TProperty>> property)
        {
            return SetupProperty<TProperty>(property, default(TProperty));
        }

        public IFluentMock<T> SetupProperty<TProperty>(Expression<Func<T, TProperty>> property, TProperty initialValue)
        {
            Handler.EnablePropertyBehavior(GetPropertyInfo(GetPropertyName(property)), initialValue);
            return this;
        }

        public IFluentMock<T> SetupAllProperties()
        {
            // Each property starts from its type's default: null, or zero for a value type, so a
            // getter called before any set can be unboxed.
            foreach (PropertyInfo p in typeof(T).GetProperties())
                Handler.EnablePropertyBehavior(p, p.PropertyType.IsValueType ? Activator.CreateInstance(p.PropertyType) : null);
            return this;
        }

        public MethodCall<FluentMockEx<T>, TResult> Setup<TResult>(Expression<Func<T, TResult>> func)
        {
            MethodCallExpression methodCall = func.ToMethodCall();
            CheckMethodCall(methodCall);
            FluentMockEx<T> fme = new FluentMockEx<T>(Handler);
            // fme already reports T, so it takes this mock's Ancestor rather than this mock; the
            // interface chain stays the same without listing T twice.
            fme.Ancestor = Ancestor;
            // MatchCollection.LoadArguments turns the argument expressions into matchers, running
            // each It call now to capture its matcher.
            MethodCall<FluentMockEx<T>, TResult> mc = new MethodCall<FluentMockEx<T>, TResult>(fme, methodCall.Method, methodCall.Arguments.ToArray<Expression>());
            fme.CurrentMethodCall = mc;
            return mc;
        }

        public MethodCall<FluentMockEx<T>> Setup(Expression<Action<T>> action)
        {
            MethodCallExpression methodCall = action.ToMethodCall();
            CheckMethodCall(methodCall);
            FluentMockEx<T> fme = new FluentMockEx<T>(Handler);
            MethodCall<FluentMockEx<T>> mc = new MethodCall<FluentMockEx<T>>(fme, methodCall.Method, methodCall.Arguments.ToArray<Expression>());
            fme.CurrentMethodCall = mc;
            fme.Ancestor = Ancestor;
            return mc;
        }

        /// <summary>
        /// Registers plain property behavior first, then a getter MethodCall with no argument
        /// matchers, which matches the getter's empty argument list. HandleFunc keeps the last
        /// result, so a value given to Returns overrides the stored property value.
        /// </summary>
        public MethodCallWithFlexibleCallback<FluentMockEx<T>, TResult> SetupGet<TResult>(Expression<Func<T, TResult>> action)
        {
            PropertyInfo p = GetPropertyInfo(GetPropertyName(action));
            Handler.EnablePropertyBehavior(p, default(TResult));
            FluentMockEx<T> fme = new FluentMockEx<T>(Handler);
            MethodCallWithFlexibleCallback<FluentMockEx<T>, TResult> mc = new MethodCallWithFlexibleCallback<FluentMockEx<T>, TResult>(fme, p.GetGetMethod(), null);
            fme.CurrentMethodCall = mc;
            fme.Ancestor = Ancestor;
            return mc;
        }

        /// <summary>
        /// Finds which setter the action assigns by running it against a throwaway mock with its
        /// own handler and reading that handler's log.
        /// </summary>
        public MethodCall<FluentMockEx<T>> SetupSet<TResult>(Func<T, TResult> action)
        {
            FluentMockHandler fmh = new FluentMockHandler();
            T obj = Mock.CreateInstance<T>(fmh);
            // It methods replace LastMatch with a new object, so a reference change after the
            // action shows that the assigned value came from It.
            Match previouslast = It.LastMatch;
            action(obj);
            // The action must call at least one mock member, and its last call must be the setter
            // of a writable property of T.
            if (fmh.Log.Count == 0) throw new ArgumentException();
            HandleLogEntry hle = fmh.Log.Last<HandleLogEntry>();
            IEnumerable<string> psetters = typeof(T).GetProperties().Where(p => p.CanWrite).Select(p => p.GetSetMethod().Name);
            if (!psetters.Contains(hle.MethodName)) throw new ArgumentException();
            FluentMockEx<T> fme = new FluentMockEx<T>(Handler);
            MethodCall<FluentMockEx<T>> mc = new MethodCall<FluentMockEx<T>>(fme, typeof(T).GetMethod(hle.MethodName), null);
            // x => x.Count = 5 logs set_Count with { 5 } and gets an equality match on 5; x =>
            // x.Count = It.IsAny<int>() uses the IsAny matcher instead.
            if (It.LastMatch != previouslast) mc.MatchCriteria.Add(It.LastMatch);
            else mc.MatchCriteria.Add(new MatchEquals(hle.Arguments[0]));
            fme.CurrentMethodCall = mc;
            fme.Ancestor = Ancestor;
            return mc;
        }
    }
}
