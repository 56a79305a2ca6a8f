/*
 * Builds a hash code by chaining calls from Start, e.g. FastHash.Start.Hash(a).Hash(b), then
 * converting the result to int.
 */
namespace Aim
{
    using System.Collections.Generic;

    /// <summary>
    /// Initial Value = 17
    /// Combine value:
    /// 
    /// hash = (hash * 31) + (value.GetHashCode())
    /// </summary>
    public struct FastHash
    {
        private readonly int hashCode;

        public FastHash(int hashCode)
        {
            this.hashCode = hashCode;
        }

        public static FastHash Start
        {
            get { return new FastHash(17); }
        }

        public static implicit operator int(FastHash hashCode)
        {
            return hashCode.GetHashCode();
        }

        /// <summary>
        /// The struct is immutable, so the returned value must be kept and chained.
        /// </summary>
        public FastHash Hash<T>(T obj)
        {
            // Null or default values add 0; with Start and the int 5 the result is 17 * 31 + 5 =
            // 532.
            int itemHash = EqualityComparer<T>.Default.Equals(obj, default(T)) ? 0 : obj.GetHashCode();
            itemHash = itemHash + (this.hashCode * 31);
            return new FastHash(itemHash);
        }


        public override int GetHashCode()
        {
            return this.hashCode;
        }
    }
}
