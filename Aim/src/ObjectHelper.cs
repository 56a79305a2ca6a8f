namespace Aim
{
using System;

    /// <summary>
    /// Helper functions for common class types
    /// </summary>
    public static class ObjectHelper
    {
        /// <summary>
        /// Returns true if the string is empty or null.<br />
        /// For other objects it returns true when the object is Null
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool IsNil<T>(this T obj) where T : class 
        {
            if (null == obj) 
                return true;

            if (typeof(T) == typeof(string))
                return string.Equals(obj.ToString(), string.Empty);

            return false;
        }

        /// <summary>
        /// The opposite of IsNil, read more there.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool IsNotNil<T>(this T obj) where T : class 
        {
            return !IsNil(obj);
        }

        /// <summary>
        /// Checks numeric value, returns false on null values
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static bool IsNumeric(object val)
        {
            if (null == val) return false;
            return TypeHelper.IsNumeric(val.GetType(), true);
        }

        /// <summary>
        /// Gets the ToString value, null if null, or string.Empty if nullIsEmpty = true
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="nullIsEmpty"></param>
        /// <returns></returns>
        public static string ToStringSafe<T>(this T obj, bool nullIsEmpty=false) where T : class
        {
            if (null == obj)
            {
                if (nullIsEmpty) return string.Empty;
                else return null;
            }
            else
            {
                return obj.ToString();
            }                
        }


        public static T[] AsParameterList<T>(this T[] array) where T : class
        {
            if (null == array)
                return new T[] { default(T) };

            return array;
        }
    }
}
