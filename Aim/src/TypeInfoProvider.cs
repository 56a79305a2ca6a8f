/*
 * Resolves display names and help texts for types and members from attributes, with a process-wide
 * provider that can be swapped. GetDisplayName checks, in order, an OverrideLabelAttribute placed
 * on the declaring type, a LabelAttribute on the member, then the fallbacks of
 * GetOtherDisplayName; GetHelp checks an OverrideHelpAttribute on the declaring type, then a
 * HelpAttribute. A later source is used only while the result so far is null or empty. Both
 * methods are virtual, so a provider assigned to Current can change these rules.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.ComponentModel;

namespace Aim
{
    /// <summary>
    /// Provides information on components
    /// </summary>
    public abstract class TypeInfoProvider
    {
        #region Helpers

        /// <summary>
        /// Guards the lazy creation of the default provider in Current.
        /// </summary>
        private static readonly Locker s_Lock = new Locker();
        private static TypeInfoProvider s_Current;

        /// <summary>
        /// The current provider
        /// </summary>
        public static TypeInfoProvider Current
        {
            get 
            {
                #region Set default provider

                // Hands the null test and the initializer to the lock helper so that a default
                // provider is installed when none is set; the setter does not take the lock, and
                // since the getter's condition tests for null, assigning null leads to a fresh
                // default on the next read.
                s_Lock.Lock(
                    () => null == s_Current,
                    () => { s_Current = new DefaultTypeInfoProvider(); });

                #endregion

                return s_Current;
            }
            set { s_Current = value; }
        }

        /// <summary>
        /// Gets other display names for the member info
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        private static string GetOtherDisplayName(MemberInfo m)
        {
            // Starts empty so that a null member yields an empty string.
            string res = string.Empty;
            if (null != m)
            {
                #region Get DspName from DspNameAttribute

                DisplayNameAttribute dspNameAtt = m.GetAtt<DisplayNameAttribute>(true);
                if (null != dspNameAtt)
                    res = dspNameAtt.DisplayName;

                #endregion

                #region Get DspName from DspAttribute

                // Each later step runs only while res is null or empty, so an attribute with an
                // empty text falls through to the next source.
                if (res.IsNil())
                {
                    DescriptionAttribute dspAtt = m.GetAtt<DescriptionAttribute>(true);
                    if (null != dspAtt)
                        res = dspAtt.Description;
                }

                #endregion

                #region Get DspName from property or class name

                if (res.IsNil())
                {
                    // Only types get the type-name treatment; for properties and other members t
                    // is null and the plain member name is used below.
                    Type t = m as Type;
                    if (null != t)
                    {
                        res = TypeHelper.ReplaceGenericDefs(t.Name).SeparateUpperCase();
                        if (t.IsGenericType)
                        {
                            Type[] typeParameters = t.GetGenericArguments();
                            foreach (Type ptype in typeParameters)
                            {
                                // One suffix per generic argument: arguments Int32 and String add
                                // " (Int32) (String)".
                                res += " (" + ptype.Name + ")";
                            }
                        }
                        // For an interface whose name starts with I, the first character of the
                        // built name is dropped and the rest trimmed.
                        if (t.IsInterface && m.Name.StartsWith("I"))
                        {
                            res = res.Substring(1).Trim();                            
                        }

                    }
                }

                #endregion

                #region Member name with proper case

                if (res.IsNil())
                    res = m.Name.SeparateUpperCase();

                #endregion
            }
            return res;
        }


        /// <summary>
        /// Returns the OverrideAttributes given on the passed in PropertyInfo
        /// Only works when the attributes are applied on the declaring type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="member"></param>
        /// <returns></returns>
        public IEnumerable<T> GetOverrideAttributes<T>(MemberInfo member) where T : OverrideAttribute
        {
            #region Arg check

            // A null member yields an empty sequence, not null.
            if (null == member) return Enumerable.Empty<T>();

            #endregion

            #region Return Overriding attributes of the Declaring type, if any

            Type dt = member.DeclaringType;
            if (null != dt)
            {
                // Only attributes on the declaring type, including those it inherits, are read;
                // one placed on a subclass that merely inherits the member is not seen.
                var atts = Attribute.GetCustomAttributes(dt, typeof (T), true);
                // Matching is by exact, case-sensitive name, so overloads sharing a name all
                // match; the filter runs lazily when the result is enumerated.
                if (atts != null && atts.Count() > 0)
                    return atts.Cast<T>().Where(x => x.MemberName == member.Name);
            }

            #endregion

            return Enumerable.Empty<T>();
        }

        /// <summary>
        /// Returns the OverrideAttributes given on the passed in MemberInfo
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="member"></param>
        /// <returns></returns>
        public T GetOverrideAttribute<T>(MemberInfo member) where T : OverrideAttribute
        {
            #region Arg check

            if (null == member) return null;

            #endregion

            #region Check overriding attribute

            T res = null;

            Type dt = member.DeclaringType;
            if (null != dt)
            {
                var atts = Attribute.GetCustomAttributes(dt, typeof (T), true);
                // Takes the first attribute whose MemberName matches; res stays null when none
                // does.
                if (atts != null && atts.Count() > 0)
                    res = atts.Cast<T>().FirstOrDefault(x => x.MemberName == member.Name);
            }
            #endregion

            return res;
        }


        #endregion

        #region TypeInfo methods

        #region GetDspName

        /// <summary>
        /// Gets the Display Name of a property or class
        /// </summary>
        /// <param name="member"></param>
        /// <returns></returns>
        public virtual string GetDisplayName(MemberInfo member)
        {
            #region Arg Check

            if (null == member) return string.Empty;

            #endregion

            #region Check if there is an overriding attribute

            string res = string.Empty;
            // An override on the declaring type wins over the member's own LabelAttribute.
            var ov = GetOverrideAttribute<OverrideLabelAttribute>(member);
            if (null != ov)
                res = ov.LabelText;

            #endregion

            #region Get DspName from DspAttribute

            if (res.IsNil())
            {
                LabelAttribute att = member.GetAtt<LabelAttribute>(true);
                if (null != att)
                    res = att.LabelText;
            }

            #endregion

            #region Other ways

            // Covers DisplayNameAttribute, DescriptionAttribute and names derived from the type or
            // member.
            if (res.IsNil())
                res = GetOtherDisplayName(member);

            #endregion

            return res;
        }

        #endregion

        #region GetHelp

        /// <summary>
        /// Gets the Help Text of a property or class
        /// </summary>
        /// <param name="member"></param>
        /// <returns></returns>
        public virtual string GetHelp(MemberInfo member)
        {
            #region Arg Check

            if (null == member) return string.Empty;

            #endregion

            #region Check if there is an overriding attribute

            string res = string.Empty;
            var ov = GetOverrideAttribute<OverrideHelpAttribute>(member);
            if (null != ov)
                res = ov.HelpText;

            #endregion

            #region Get Help from HelpAttribute

            // When the text found is null and nothing later replaces it, the method returns null
            // rather than an empty string; HelpAttribute(Type, string) yields null text when the
            // resource property is not found.
            if (res.IsNil())
            {
                var att = member.GetAtt<HelpAttribute>(true);
                if (null != att)
                    res = att.HelpText;
            }
            #endregion

            return res;
        }

        #endregion

        #endregion

    }
}
