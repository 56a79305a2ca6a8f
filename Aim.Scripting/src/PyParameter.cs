/*
 * Describes one script function parameter. Its name prefix selects its CLR type, its starting
 * value and its display name, and its value is kept converted to that type. The constructor
 * derives the type and display name once from the name, so later changes to ParameterName don't
 * recompute them. Assigned values pass through TypeHelper.ConvertValue and then OnValueSet, which
 * subclasses can override to adjust the stored value.
 */
using System;

namespace Aim.Scripting
{
	public class PyParameter
	{
		private string m_ParameterName;
		private string m_ParameterDisplayName;

		private Type m_ParameterType;
		private bool m_IsDateOnly = false;
		private bool m_IsTimeOnly = false;

		private object m_Value;

		#region Ctors

		public PyParameter( string paramName )
		{
			ParameterName = paramName;
			SetParameterType();
		}

		#endregion

		public override string ToString()
		{
			return ParameterDisplayName;
		}

		public override bool Equals( object obj )
		{
			if( obj == null || GetType() != obj.GetType() )
			{
				return false;
			}
			var other = obj as PyParameter;
			return Object.Equals( ParameterName, other.ParameterName )
				&& Object.Equals( ParameterType, other.ParameterType )
				&& Object.Equals( Value, other.Value );
		}

		public override int GetHashCode()
		{
			return FastHash.Start.Hash( ParameterName ).Hash( ParameterType ).Hash( Value );
		}

		private void SetParameterType()
		{
			var name = ParameterName;

			// Order matters: "date" is a prefix of "dateTime", so "dateTime" is tested first.
			// Otherwise a name like "dateTimeStart" would be taken as date-only.
			if( StringHelper.StartsWithLike( name, ScriptFactory.ParamIntPrefix ) )
			{
				ParameterType = typeof( int );
				// For example, "intCount" gets type int, display text built from "Count" and a
				// starting value of 0.
				ParameterDisplayName = name.Substring( ScriptFactory.ParamIntPrefix.Length );
				m_Value = 0;
			}
			else if( StringHelper.StartsWithLike( name, ScriptFactory.ParamLongPrefix ) )
			{
				ParameterType = typeof( long );
				ParameterDisplayName = name.Substring( ScriptFactory.ParamLongPrefix.Length );
				// Stored as a long 0, as the Value setter's conversion would give.
				m_Value = 0L;
			}
			else if( StringHelper.StartsWithLike( name, ScriptFactory.ParamNumPrefix ) )
			{
				ParameterType = typeof( Double );
				ParameterDisplayName = name.Substring( ScriptFactory.ParamNumPrefix.Length );
				// Also a double 0, for the same reason.
				m_Value = 0d;
			}
			else if( StringHelper.StartsWithLike( name, ScriptFactory.ParamBoolPrefix ) )
			{
				ParameterType = typeof( bool );
				ParameterDisplayName = name.Substring( ScriptFactory.ParamBoolPrefix.Length );
				m_Value = false;
			}
			else if( StringHelper.StartsWithLike( name, ScriptFactory.ParamDateTimePrefix ) )
			{
				// Date and time parameters get no starting value, so Value stays null until it is
				// set.
				ParameterType = typeof( DateTime );
				ParameterDisplayName = name.Substring( ScriptFactory.ParamDateTimePrefix.Length );
			}
			else if( StringHelper.StartsWithLike( name, ScriptFactory.ParamDatePrefix ) )
			{
				ParameterType = typeof( DateTime );
				ParameterDisplayName = name.Substring( ScriptFactory.ParamDatePrefix.Length );
				IsDateOnly = true;
			}
			else if( StringHelper.StartsWithLike( name, ScriptFactory.ParamTimePrefix ) )
			{
				ParameterType = typeof( DateTime );
				ParameterDisplayName = name.Substring( ScriptFactory.ParamTimePrefix.Length );
				IsTimeOnly = true;
			}
			else if( StringHelper.StartsWithLike( name, ScriptFactory.ParamStringPrefix ) )
			{
				ParameterType = typeof( string );
				ParameterDisplayName = name.Substring( ScriptFactory.ParamStringPrefix.Length );
			}
			else
				ParameterType = typeof( object );

			if( ObjectHelper.IsNil( ParameterDisplayName ) )
				ParameterDisplayName = name;

			ParameterDisplayName = StringHelper.SeparateUpperCase( ParameterDisplayName );
		}

		protected virtual void OnValueSet( ref object newValue )
		{
		}

		public string ParameterName
		{
			get => m_ParameterName;
			set => m_ParameterName = value;
		}
		public string ParameterDisplayName
		{
			get => m_ParameterDisplayName;
			private set => m_ParameterDisplayName = value;
		}
		public Type ParameterType
		{
			get => m_ParameterType;
			private set => m_ParameterType = value;
		}
		public bool IsDateOnly
		{
			get => m_IsDateOnly;
			private set => m_IsDateOnly = value;
		}
		public bool IsTimeOnly
		{
			get => m_IsTimeOnly;
			private set => m_IsTimeOnly = value;
		}

		public object Value
		{
			get { return m_Value; }
			set
			{
				// Null is stored as it is and skips both conversion and OnValueSet.
				if( null == value )
				{
					m_Value = value;
					return;
				}

				// Typed parameters store the converted value; an object parameter keeps exactly
				// what it was given.
				if( ParameterType != typeof( object ) )
					m_Value = TypeHelper.ConvertValue( ParameterType, value );
				else
					m_Value = value;

				// Runs after conversion and receives the field by reference, so an override can
				// replace the stored value.
				OnValueSet( ref m_Value );
			}
		}
	}
}
