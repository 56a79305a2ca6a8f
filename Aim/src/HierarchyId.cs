/*
 * Represents a dotted identifier as an ordered list of segments, so "a.b.c" is held as a, b and c
 * and prints back as "a.b.c". Instances are built by the From factories or the + operators, which
 * split strings on the separator or join segment lists; nothing changes the list after
 * construction, so an instance can be shared. Equality, hashing and StartsWith work segment by
 * segment or on the joined text. The UsableAsId checks let callers validate text before turning it
 * into an identifier.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Aim.Res;

namespace Aim
{
    [System.Serializable]
    public class HierarchyId : IEnumerable<string>, System.IEquatable<HierarchyId>, System.IEquatable<string>
    {
        public const char Separator = '.';
        private static readonly string SeparatorString = System.String.Intern(Separator.ToString());

        private readonly List<string> m_Ident;

        private HierarchyId()
        {
            m_Ident = new List<string>();
        }

        private HierarchyId(IEnumerable<string> identifier)
        {
            m_Ident = identifier.ToList();
        }

        public static HierarchyId operator + (HierarchyId ident1, string ident2)
        {
            return ident1 + From(ident2);
        }

        public static HierarchyId operator + (string ident1, HierarchyId ident2)
        {
            return From(ident1) + ident2;
        }

        public static HierarchyId operator + (HierarchyId ident1, HierarchyId ident2)
        {
            // An empty operand yields the other operand itself, not a copy; otherwise segments are
            // appended, e.g. "a.b" + "c" gives a.b.c.
            if (ident1.IsEmpty) return ident2;
            if (ident2.IsEmpty) return ident1;
            return new HierarchyId(ident1.Concat(ident2));
        }

        public static bool operator == (HierarchyId ident1, HierarchyId ident2)
        {
            // The casts to object keep these null tests from calling this operator again and
            // recursing.
            if (null == (object)ident1 && null == (object)ident2) return true;
            if ((null == (object)ident1 && null != (object)ident2) || (null != (object)ident1 && null == (object)ident2)) return false;
            return ident1.Equals(ident2);
        }

        public static bool operator !=(HierarchyId ident1, HierarchyId ident2)
        {
            return !(ident1 == ident2);
        }

        /// <summary>
        /// Each read makes a new instance, so test with IsEmpty or == rather than by reference.
        /// </summary>
        public static HierarchyId Empty
        {
            get
            {
                return new HierarchyId();
            }
        }

        /// <summary>
        /// No validation happens here: "" gives one empty segment (not IsEmpty), "a..b" gives a, an
        /// empty segment and b, and a null string throws from Split.
        /// </summary>
        public static HierarchyId From(string identifier)
        {
            return new HierarchyId(identifier.Split(Separator));
        }

        public static HierarchyId From(IEnumerable<string> identifier)
        {
            return new HierarchyId(identifier);
        }

        public static HierarchyId From(params string[] identifier)
        {
            return From(identifier.AsEnumerable());
        }

        public override bool Equals(object obj)
        {
            // Only another HierarchyId can match here; a string passed as object returns false
            // even though Equals(string) would accept the same text.
            return null != obj && obj is HierarchyId && this.Equals((HierarchyId)obj);
        }

        public override int GetHashCode()
        {
            // Equal segment lists always join to the same text, so the hash stays consistent with
            // Equals.
            return this.ToString().GetHashCode();
        }

        public bool StartsWith(HierarchyId identifier)
        {
            if (null == identifier) return false;
            if (identifier.IsEmpty) return true;
            if (this.IsEmpty) return false;
            // Segment-wise prefix test: "a.b.c" starts with "a.b", but "a.bc" does not, since "bc"
            // differs from "b"; after the count check Zip pairs every segment of the prefix.
            if (identifier.Count() > this.Count()) return false;
            return this.Zip(identifier, (s1, s2) => s1 == s2).All(x => x);
        }

        public static bool UsableAsId(string identifier)
        {
            if (System.String.IsNullOrWhiteSpace(identifier)) return false;
            // "a..b" fails here because the split yields an empty middle segment.
            return UsableAsId(identifier.Split(Separator));
        }

        public static bool UsableAsId(IEnumerable<string> identifier)
        {
            if (null == identifier) return false;
            if (!identifier.Any()) return false;
            return identifier.All(s => UsableAsIdSubstring(s));
        }

        public static bool UsableAsIdSubstring(string substring)
        {
            if (System.String.IsNullOrWhiteSpace(substring)) return false;
            // The separator test matters for the enumerable overload, whose segments were not
            // produced by splitting and may still hold a dot.
            return !substring.Contains(Separator);
        }

        public IEnumerator<string> GetEnumerator()
        {
            return m_Ident.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public bool IsEmpty
        {
            get
            {
                return !m_Ident.Any();
            }
        }

        public bool Equals(HierarchyId other)
        {
            if (null == (object)other) return false;
            return m_Ident.SequenceEqual(other.m_Ident);
        }

        public bool Equals(string other)
        {
            // Compares the joined text exactly and case-sensitively; Empty matches "" and a null
            // string gives false.
            return ToString().Equals(other);
        }

        public override string ToString()
        {
            return System.String.Join(SeparatorString, m_Ident);
        }
    }
}
