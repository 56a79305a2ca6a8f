namespace Aim
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Helper functions for types
    /// </summary>
    public static class TypeHelper
    {
        /// <summary>
        /// Returns true for the numeric primitive types and decimal; with includeNullable a
        /// nullable numeric type counts too.
        /// </summary>
        public static bool IsNumeric(Type t, bool includeNullable)
        {
            if (null == t) return false;
            if (includeNullable) t = Nullable.GetUnderlyingType(t) ?? t;
            if (t.IsEnum) return false;

            switch (Type.GetTypeCode(t))
            {
                case TypeCode.Byte: case TypeCode.SByte:
                case TypeCode.Int16: case TypeCode.UInt16:
                case TypeCode.Int32: case TypeCode.UInt32:
                case TypeCode.Int64: case TypeCode.UInt64:
                case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Removes the generic arity suffix from a type name: "ListViewModel`1" gives "ListViewModel".
        /// </summary>
        public static string ReplaceGenericDefs(string typeName)
        {
            if (typeName.IsNil()) return typeName;
            return Regex.Replace(typeName, @"`\d+", string.Empty);
        }

        /// <summary>
        /// The type's full name, with the storable identifiers of its generic arguments:
        /// "System.Collections.Generic.List`1[System.Int32]".
        /// </summary>
        public static string GetStorableTypeIdentifier(Type t)
        {
            if (null == t) return null;
            if (!t.IsGenericType || t.IsGenericTypeDefinition) return t.FullName ?? t.Name;

            var args = t.GetGenericArguments().Select(GetStorableTypeIdentifier);
            return string.Format("{0}[{1}]", t.GetGenericTypeDefinition().FullName, string.Join(",", args));
        }

        /// <summary>
        /// Converts the value to the type, for example the string "5" to the int 5. Throws when
        /// the value has no such form.
        /// </summary>
        public static object ConvertValue(Type t, object value)
        {
            if (null == value || null == t || t.IsInstanceOfType(value)) return value;

            var target = Nullable.GetUnderlyingType(t) ?? t;
            if (target.IsEnum)
                return value is string ? Enum.Parse(target, (string)value, true) : Enum.ToObject(target, value);

            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The first generic argument of the type or of its nearest generic base type:
        /// ObservableCollection&lt;SaleDataModel&gt; gives SaleDataModel. Null when there is none.
        /// </summary>
        public static Type GetFirstGenericArgument(Type t)
        {
            while (null != t && !t.IsGenericType)
                t = t.BaseType;

            return null == t ? null : t.GetGenericArguments().FirstOrDefault();
        }
    }
}
