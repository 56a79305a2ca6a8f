namespace Aim
{
    using System;
    using System.Reflection;
    using System.Reflection.Emit;
    using System.Threading;

    /// <summary>
    /// Because of how reflection works internally, it is fairly slow compared to view.
    /// The following code demonstrates how we can use IL on setting and getting proeprties
    /// in a way that is almost as fast as using direct access.
    /// </summary>
    public static class FastProperty
    {
        private static int NEXT = 0;

        /// <summary>
        /// Creates dynamic setting method for the property, null when setter is not defined or private
        /// </summary>
        /// <param name="propertyInfo"></param>
        /// <returns></returns>
        public static GenericSetter CreateSetMethod(PropertyInfo propertyInfo)
        {
            MethodInfo setMethod = propertyInfo.GetSetMethod();
            if (null == setMethod)
                return null;

            Type[] arguments = new Type[2];
            arguments[0] = arguments[1] = typeof(object);

            DynamicMethod setter = new DynamicMethod(
              string.Concat("FAST$_Set", propertyInfo.Name, Interlocked.Increment(ref NEXT), "_"),
              typeof(void), arguments, propertyInfo.DeclaringType);
            ILGenerator generator = setter.GetILGenerator();
            generator.Emit(OpCodes.Ldarg_0);
            generator.Emit(OpCodes.Castclass, propertyInfo.DeclaringType);
            generator.Emit(OpCodes.Ldarg_1);

            if (propertyInfo.PropertyType.IsValueType)
                generator.Emit(OpCodes.Unbox_Any, propertyInfo.PropertyType);
            else
                generator.Emit(OpCodes.Castclass, propertyInfo.PropertyType);

            generator.EmitCall(OpCodes.Callvirt, setMethod, null);
            generator.Emit(OpCodes.Ret);
            return (GenericSetter)setter.CreateDelegate(typeof(GenericSetter));
        }

        /// <summary>
        /// Creates dynamic getter for the property, returns null is the getter is not defined or private
        /// </summary>
        /// <param name="propertyInfo"></param>
        /// <returns></returns>
        public static GenericGetter CreateGetMethod(PropertyInfo propertyInfo)
        {
            MethodInfo getMethod = propertyInfo.GetGetMethod();
            if (null == getMethod)
                return null;

            Type[] arguments = new Type[1];
            arguments[0] = typeof(object);

            DynamicMethod getter = new DynamicMethod(
              string.Concat("FAST$_Get", propertyInfo.Name, Interlocked.Increment(ref NEXT), "_"),
              typeof(object), arguments, propertyInfo.DeclaringType);
            ILGenerator generator = getter.GetILGenerator();
            generator.DeclareLocal(typeof(object));
            generator.Emit(OpCodes.Ldarg_0);
            generator.Emit(OpCodes.Castclass, propertyInfo.DeclaringType);
            generator.EmitCall(OpCodes.Callvirt, getMethod, null);

            if (propertyInfo.PropertyType.IsValueType)
                generator.Emit(OpCodes.Box, propertyInfo.PropertyType);

            generator.Emit(OpCodes.Ret);

            return (GenericGetter)getter.CreateDelegate(typeof(GenericGetter));

        }
    }
}
