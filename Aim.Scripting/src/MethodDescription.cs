/*
 * Holds a method signature with its description; both setters turn null into an empty string, so
 * neither property is ever null. Equality, hashing and ordering look only at Signature, so two
 * entries that differ just in Description are equal and sort together.
 */
using System;

namespace Aim.Scripting
{
	[Serializable]
    public class MethodDescription: IComparable, IComparable<MethodDescription>
	{
		string m_Signature = string.Empty;
		string m_Description = string.Empty;

		#region Ctors

		public MethodDescription( string signature, string description )
		{
			Signature = signature;
			Description = description;
		}

		#endregion

		public override string ToString()
		{
			return Signature;
		}

		public override bool Equals( object obj )
		{
			if( obj == null || GetType() != obj.GetType() )
			{
				return false;
			}
			return Signature.Equals( ( (MethodDescription)obj ).Signature );
		}

		public override int GetHashCode()
		{
			return Signature.GetHashCode();
		}

		public string Signature
		{
			get { return m_Signature; }
			set { m_Signature = value ?? string.Empty; }
		}

		public string Description
		{
			get { return m_Description; }
			set { m_Description = value ?? string.Empty; }
		}

		#region IComparable<MethodDescription> Members

		public int CompareTo( MethodDescription other )
		{
			// Any instance sorts after null; the non-generic CompareTo also arrives here with null
			// for an object of another type, so that returns 1 as well.
			if( null == other )
				return 1;
			return this.Signature.CompareTo( other.Signature );
		}

		#endregion

		#region IComparable Members

		int IComparable.CompareTo( object obj )
		{
			return this.CompareTo( obj as MethodDescription );
		}

		#endregion
	}
}
