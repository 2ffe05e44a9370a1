// Stand-in for the FluentIL library, which no registry here serves: only the members that
// EasyMock's Mock calls, each emitting its real opcode on the wrapped ILGenerator.
using System;
using System.Reflection;
using System.Reflection.Emit;

namespace FluentIL
{
    public static class ILGeneratorExtensions
    {
        public static FluentILGenerator AsFluent(this ILGenerator il)
        {
            return new FluentILGenerator(il);
        }
    }

    public class FluentILGenerator
    {
        readonly ILGenerator il;

        public FluentILGenerator(ILGenerator il)
        {
            this.il = il;
        }

        public FluentILGenerator DeclareLocal(Type type)
        {
            il.DeclareLocal(type);
            return this;
        }

        public FluentILGenerator Ldarg(int index)
        {
            il.Emit(OpCodes.Ldarg, (short)index);
            return this;
        }

        public FluentILGenerator Ldloc(int index)
        {
            il.Emit(OpCodes.Ldloc, (short)index);
            return this;
        }

        public FluentILGenerator Stloc(int index)
        {
            il.Emit(OpCodes.Stloc, (short)index);
            return this;
        }

        public FluentILGenerator Ldc_I4(int value)
        {
            il.Emit(OpCodes.Ldc_I4, value);
            return this;
        }

        public FluentILGenerator Ldstr(string value)
        {
            il.Emit(OpCodes.Ldstr, value);
            return this;
        }

        public FluentILGenerator Ldfld(FieldInfo field)
        {
            il.Emit(OpCodes.Ldfld, field);
            return this;
        }

        public FluentILGenerator Stfld(FieldInfo field)
        {
            il.Emit(OpCodes.Stfld, field);
            return this;
        }

        public FluentILGenerator NewArr(Type elementType)
        {
            il.Emit(OpCodes.Newarr, elementType);
            return this;
        }

        public FluentILGenerator Stelem_Ref()
        {
            il.Emit(OpCodes.Stelem_Ref);
            return this;
        }

        public FluentILGenerator Call(ConstructorInfo constructor)
        {
            il.Emit(OpCodes.Call, constructor);
            return this;
        }

        public FluentILGenerator Callvirt(MethodInfo method)
        {
            il.Emit(OpCodes.Callvirt, method);
            return this;
        }

        public FluentILGenerator Ret()
        {
            il.Emit(OpCodes.Ret);
            return this;
        }

        /// <summary>
        /// Boxes a value type; a reference type is left as it is.
        /// </summary>
        public FluentILGenerator BoxIfNecessary(Type type)
        {
            if (type.IsValueType) il.Emit(OpCodes.Box, type);
            return this;
        }

        /// <summary>
        /// Turns the object on the stack into the given type: nothing for void, unbox.any for a
        /// value type, castclass otherwise.
        /// </summary>
        public FluentILGenerator CastOrUnbox(Type type)
        {
            if (type == typeof(void)) return this;
            il.Emit(type.IsValueType ? OpCodes.Unbox_Any : OpCodes.Castclass, type);
            return this;
        }
    }
}
