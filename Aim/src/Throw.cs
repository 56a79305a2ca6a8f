namespace Aim
{
    using System;
    using System.Linq.Expressions;

    /// <summary>
    /// Argument checks that throw
    /// </summary>
    public static class Throw
    {
        /// <summary>
        /// Throws an ArgumentNullException for the parameter name when the value is null.
        /// </summary>
        public static void IfNull(object value, string paramName)
        {
            if (null == value)
                throw new ArgumentNullException(paramName);
        }

        /// <summary>
        /// Throws an ArgumentNullException when the value is null; the parameter name is taken
        /// from the expression, as in Throw.IfNull(value, () => value).
        /// </summary>
        public static void IfNull<T>(T value, Expression<Func<T>> parameter)
        {
            if (null == value)
                throw new ArgumentNullException(parameter.MemberInfo().Name);
        }

        /// <summary>
        /// Throws an ArgumentNullException when the parameter the expression names is null, as in
        /// Throw.IfNull(() => value).
        /// </summary>
        public static void IfNull<T>(Expression<Func<T>> parameter)
        {
            IfNull(parameter.Compile()(), parameter);
        }

        /// <summary>
        /// Throws an ArgumentNullException for a null string, an ArgumentException for an empty one.
        /// </summary>
        public static void IfNullOrEmpty(string value, string paramName)
        {
            IfNull(value, paramName);
            if (value.Length == 0)
                throw new ArgumentException(paramName + " is empty.", paramName);
        }
    }
}
