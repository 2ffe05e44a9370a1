/*
 * Builds a class at run time that implements the requested interfaces by forwarding each interface
 * method to a MockHandler. CreateInstance defines a new type in a uniquely named assembly and
 * stores that type's handler field in the thread-static hfield. It then emits the constructor and
 * each method body, all of which embed that field, so hfield must be set before
 * CreateDefaultConstructor and LoadMethodsFrom run. Each emitted method passes its own name and
 * its arguments, boxed into an object array, to the handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using FluentIL;

namespace EasyMock
{
    public static class Mock
    {
        /// <summary>
        /// This field is reassigned by each CreateInstance. The constructor and method bodies
        /// emitted for one type must use the field of that same type, so each thread keeps its own.
        /// </summary>
        [ThreadStatic]
        static FieldBuilder hfield;

        /// <summary>
        /// Leaves a new object[] holding the arguments on the evaluation stack. Argument 0 is the
        /// instance, so parameter j is loaded from argument j + 1 and boxed if it is a value type;
        /// for (int a, string b) the array is { (object)a, b }. Local 0 must already be declared as
        /// object[] by the caller.
        /// </summary>
        static FluentILGenerator EmitParamArrayBuilding(this FluentILGenerator il, MethodInfo minfo)
        {
            var pars = minfo.GetParameters();
            int i = pars.Length;
            il.Ldc_I4(i).NewArr(typeof(Object));
            // With no parameters the empty array from NewArr is already on the stack, so the local
            // is not used.
            if (i > 0)
            {
                il.Stloc(0);
                int j = 0;
                foreach (ParameterInfo parameterInfo in pars)
                {
                    il.Ldloc(0).Ldc_I4(j).Ldarg(j + 1).BoxIfNecessary(parameterInfo.ParameterType).Stelem_Ref();
                    ++j;
                }
                il.Ldloc(0);
            }
            return il;
        }

        public static MethodBuilder EmitMethod(this MethodBuilder that, MethodInfo minfo)
        {
            // Non-void methods call HandleFunc and void methods call HandleAction; the stack
            // before the call holds this.hfield, the method name and the argument array.
            MethodInfo handlerinvoker = typeof(MockHandler).GetMethod(minfo.ReturnType !=  typeof(void) ? "HandleFunc" : "HandleAction");
            // Local 0 is declared here for EmitParamArrayBuilding to use as its scratch array.
            FluentILGenerator il = that.GetILGenerator().AsFluent().DeclareLocal(typeof(Object[])).Ldarg(0).Ldfld(hfield).Ldstr(minfo.Name);
            il.EmitParamArrayBuilding(minfo).Callvirt(handlerinvoker).CastOrUnbox(minfo.ReturnType).Ret();
            return that;
        }

        public static TypeBuilder LoadMethodsFrom(this TypeBuilder that, Type interfaceType)
        {
            // Property accessors are public interface methods too, so get_X and set_X also get
            // forwarding bodies, which FluentMockHandler's property behavior matches by name.
            foreach (MethodInfo minfo in interfaceType.GetMethods()) that.CreateMethodFrom(minfo).EmitMethod(minfo); 
            return that;
        }
        /// <summary>
        /// Returns the one-parameter Console.WriteLine overload for exactly t and falls back to
        /// WriteLine(object); typeof(DateTime) has no overload of its own, so it gets the object
        /// one.
        /// </summary>
        public static MethodInfo GetWriteLineMethodInfo(Type t)
        {
           MethodInfo mi =  typeof(Console).GetMethods().Where(mt => mt.Name.Equals("WriteLine"))
                    .Where(mt => mt.GetParameters().Length == 1)
                    .Where(mt => mt.GetParameters()[0].ParameterType == t).FirstOrDefault<MethodInfo>();
            if (mi == null) return GetWriteLineMethodInfo(typeof(Object));
            return mi;
        }
        
        public static TInterface CreateInstance<TInterface>(MockHandler handler)
        {
            return (TInterface)Mock.CreateInstance(handler, typeof(TInterface));
        }

        public static object CreateInstance(MockHandler handler, Type type)
        {
            return Mock.CreateInstance(handler, new Type[] { type});
        }

        public static object CreateInstance(MockHandler handler, IEnumerable<Type> types)
        {
            // GUID-based names give every call its own assembly and type, so mocking the same
            // interfaces twice does not clash.
            TypeBuilder tbuilder = BuilderHelpers.CreateTypeBuilder(types.ToArray(), "NewAssembly" + Guid.NewGuid().ToString(), "NewType" + Guid.NewGuid().ToString());
            hfield = tbuilder.DefineField("HandlerField", typeof(MockHandler), FieldAttributes.Private);
            tbuilder.CreateDefaultConstructor();
            foreach (Type t in types) tbuilder.LoadMethodsFrom(t);
            Type createdtype = tbuilder.CreateType();
            // The generated constructor takes the handler as its single argument.
            return Activator.CreateInstance(createdtype, new Object[] { handler });
        }

        /// <summary>
        /// Defines a constructor with one MockHandler parameter that stores the handler in hfield
        /// and then calls object's parameterless constructor.
        /// </summary>
        public static TypeBuilder CreateDefaultConstructor(this TypeBuilder that)
        {
            ConstructorBuilder constructorBuilder = BuilderHelpers.CreateConstructorBuilder(that, new Type[] {typeof(MockHandler)});
            constructorBuilder.DefineParameter(1, ParameterAttributes.In, "handler");
            ConstructorInfo defaultctor = typeof(Object).GetConstructor(new Type[] { });
            FluentILGenerator il = constructorBuilder.GetILGenerator().AsFluent();
            il.Ldarg(0).Ldarg(1).Stfld(hfield).Ldarg(0).Call(defaultctor).Ret();
            return that;
        }
    }
}
