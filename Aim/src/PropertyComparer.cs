/*
 * Orders two objects of type T by the value of one property, read through either a
 * PropertyDescriptor or a PropertyInfo, in the requested sort direction; property values that are
 * not IComparable are treated as null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace Aim
{
    public class PropertyComparer<T> : IComparer<T>, IComparer
    {
        private PropertyDescriptor m_Prop;
        private PropertyInfo m_PropInfo;
        private ListSortDirection m_Dir;

        public PropertyComparer(PropertyDescriptor prop, ListSortDirection dir)
        {
            Throw.IfNull(prop, "prop");
            m_Prop = prop;
            m_Dir = dir;
        }

        public PropertyComparer(PropertyInfo prop, ListSortDirection dir)
        {
            Throw.IfNull(prop, "prop");
            m_PropInfo = prop;
            m_Dir = dir;
        }

        #region IComparer<T> Members

        public int Compare(T x, T y)
        {
            IComparable left = null;
            IComparable right = null;

            // m_PropInfo is set only by the PropertyInfo constructor, so its presence selects the
            // reflection path.
            if (null == m_PropInfo)
            {
                left = m_Prop.GetValue(x) as IComparable;
                right = m_Prop.GetValue(y) as IComparable;
            }
            else
            {
                left = m_PropInfo.GetValue(x, null) as IComparable;
                right = m_PropInfo.GetValue(y, null) as IComparable;
            }

            // Two nulls tie; a single null sorts first ascending and last descending, because the
            // remaining branches negate a comparison with null, which IComparable orders below any
            // instance.
            if (null == left && null == right) return 0;

            if (m_Dir == ListSortDirection.Ascending)
            {
                if (null == left) return -right.CompareTo(left);
                return left.CompareTo(right);
            }
            if (m_Dir == ListSortDirection.Descending)
            {
                if (null == right) return -left.CompareTo(right);
                // Swapping the operands reverses the order: values 3 and 5 give a negative result
                // ascending and a positive one descending.
                return right.CompareTo(left);
            }

            // default to no difference
            return 0;
        }

        #endregion

        #region non-generic IComparer members here

        int IComparer.Compare(object x, object y)
        {
            // Arguments that are not T fail the cast with InvalidCastException.
            return Compare((T)x, (T)y);
        }

        
        #endregion
    }
}
