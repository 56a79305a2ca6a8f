/*
 * Equality comparer that counts two references as equal only when they are the same object, and
 * hashes with RuntimeHelpers.GetHashCode, ignoring any Equals or GetHashCode overrides on T.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Aim
{
	public class ObjectRefEqualityComparer< T > : EqualityComparer<T> where T : class
	{
		private static IEqualityComparer<T> s_DefaultComparer;
		
		public static new IEqualityComparer<T> Default
		{
			// Created lazily and then shared; the comparer holds no state of its own.
			get { return s_DefaultComparer ?? ( s_DefaultComparer = new ObjectRefEqualityComparer<T>() ); }
		}

		public override bool Equals( T x, T y )
		{
			return ReferenceEquals( x, y );
		}

		public override int GetHashCode( T obj )
		{
			return RuntimeHelpers.GetHashCode( obj );
		}
	}
}
