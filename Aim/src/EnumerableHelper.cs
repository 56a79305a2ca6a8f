namespace Aim
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Helper functions for IEnumerables
    /// </summary>
    public static class EnumerableHelper
    {
        /// <summary>
        /// Compares two sequences IComparables, use this for ordering
        /// sequences points: http://stackoverflow.com/questions/1109866/compare-two-inumerables-without-knowing-the-order-of-the-items
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static int SequenceCompare<T>(this IEnumerable<T> a, IEnumerable<T> b)
            where T : IComparable<T>
        {
            return SequenceCompare(a, b, Comparer<T>.Default);
        }

        /// <summary>
        /// Compares two sequences
        /// sequences points: http://stackoverflow.com/questions/1109866/compare-two-inumerables-without-knowing-the-order-of-the-items
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static int SequenceCompare<T>(this IEnumerable<T> a, IEnumerable<T> b, IComparer<T> comparer)
        {
            if (null == comparer)
                throw new ArgumentNullException("comparer");

            if (a == null && null == b) return 0;
            if (null == a) return -1;
            if (null == b) return 1;

            bool aEnded = false, bEnded = false;

            using (IEnumerator<T> aEnumerator = a.GetEnumerator())
            using (IEnumerator<T> bEnumerator = b.GetEnumerator())
            {
                while (!aEnded && !bEnded)
                {
                    aEnded = !aEnumerator.MoveNext();
                    bEnded = !bEnumerator.MoveNext();

                    if (!aEnded && !bEnded)
                    {
                        int c = comparer.Compare(aEnumerator.Current, bEnumerator.Current);
                        if (c != 0)
                        {
                            return c;
                        }
                    }
                }
            }

            if (aEnded && !bEnded)
            {
                // a ended first (a size < b size)
                return -1;
            }
            else if (!aEnded && bEnded)
            {
                // b ended first (a size > b size)
                return 1;
            }
            else // (aEnded && bEnded) both ended at the same time (a size == b size)
            {
                return 0;
            }
        }
    }
}
