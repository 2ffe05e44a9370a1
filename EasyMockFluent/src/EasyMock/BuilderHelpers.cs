using System;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace EasyMock
{
    /// <summary>
    /// Defines the parts of a generated mock type: the type itself in a new run-only dynamic
    /// assembly, its constructor and one method for each interface method.
    /// </summary>
    public static class BuilderHelpers
    {
        public static TypeBuilder CreateTypeBuilder(Type[] interfaces, string assemblyName, string typeName)
        {
            AssemblyBuilder abuilder = AssemblyBuilder.DefineDynamicAssembly(new AssemblyName(assemblyName), AssemblyBuilderAccess.Run);
            ModuleBuilder mbuilder = abuilder.DefineDynamicModule(assemblyName);
            return mbuilder.DefineType(typeName, TypeAttributes.Public | TypeAttributes.Class, typeof(Object), interfaces);
        }

        public static ConstructorBuilder CreateConstructorBuilder(TypeBuilder that, Type[] parameterTypes)
        {
            return that.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, parameterTypes);
        }

        /// <summary>
        /// Defines a public virtual method with the name and signature of the interface method,
        /// implementing it. Mock.EmitMethod writes its body.
        /// </summary>
        public static MethodBuilder CreateMethodFrom(this TypeBuilder that, MethodInfo minfo)
        {
            Type[] parameterTypes = minfo.GetParameters().Select(p => p.ParameterType).ToArray();
            MethodBuilder mbuilder = that.DefineMethod(minfo.Name, MethodAttributes.Public | MethodAttributes.Virtual | MethodAttributes.HideBySig | MethodAttributes.NewSlot, minfo.ReturnType, parameterTypes);
            that.DefineMethodOverride(mbuilder, minfo);
            return mbuilder;
        }
    }
}
