/*
 * Attribute lookup plus display-name and help lookup on reflection members, the latter handed to
 * the replaceable TypeInfoProvider.Current.
 */
namespace Aim
{
    using System;
    using System.Reflection;

    /// <summary>
    /// Helper functions for Reflection
    /// </summary>
    public static class ReflectionHelper
    {
        public static T GetAtt<T>(this MemberInfo member, bool inherit = true) where T : Attribute
        {
            if (null == member) return null;
            Type attType = typeof(T);
            // When the attribute is defined, the first instance is taken, so a member carrying
            // several does not raise an error; otherwise Attribute.GetCustomAttribute is asked,
            // which for properties and events also searches inherited declarations, and as T
            // yields null when nothing is found.
            if (member.IsDefined(attType, inherit))
                return (T)member.GetCustomAttributes(attType, inherit)[0];
            else
                return Attribute.GetCustomAttribute(member, attType, inherit) as T;
        }
        public static T GetAtt<T>(this Assembly member, bool inherit = true) where T : Attribute
        {
            if (null == member) return null;
            Type attType = typeof(T);
            if (member.IsDefined(attType, inherit))
                return (T)member.GetCustomAttributes(attType, inherit)[0];
            else
                return Attribute.GetCustomAttribute(member, attType, inherit) as T;
        }


        public static string GetDisplayName(this MemberInfo member)
        {
            return TypeInfoProvider.Current.GetDisplayName(member);
        }
        public static string GetHelp(this MemberInfo member)
        {
            return TypeInfoProvider.Current.GetHelp(member);
        }
    }
}
