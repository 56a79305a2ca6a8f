using System;
using System.Dynamic;
using System.Reflection;

namespace Aim.Scripting
{
	/// <summary>
	/// Wraps an object that has no dynamic binding of its own, so that scripts reach its members
	/// by name: member get, set and invoke are forwarded to it by reflection.
	/// </summary>
	public class DynamicProxy : DynamicObject
	{
		private readonly object m_Target;

		public DynamicProxy( object target )
		{
			Throw.IfNull( target, "target" );
			m_Target = target;
		}

		private static BindingFlags Flags( bool ignoreCase )
		{
			return BindingFlags.Public | BindingFlags.Instance | ( ignoreCase ? BindingFlags.IgnoreCase : 0 );
		}

		public override bool TryGetMember( GetMemberBinder binder, out object result )
		{
			var type = m_Target.GetType();
			var prop = type.GetProperty( binder.Name, Flags( binder.IgnoreCase ) );
			var field = type.GetField( binder.Name, Flags( binder.IgnoreCase ) );
			result = null != prop ? prop.GetValue( m_Target, null ) : field?.GetValue( m_Target );
			// Python reads a method as a member and then calls it, so a method comes back bound.
			if( null == prop && null == field && type.GetMember( binder.Name, MemberTypes.Method, Flags( binder.IgnoreCase ) ).Length > 0 )
				result = new BoundMethod( m_Target, binder.Name, binder.IgnoreCase );
			return null != result || null != prop || null != field;
		}

		public override bool TrySetMember( SetMemberBinder binder, object value )
		{
			var type = m_Target.GetType();
			var prop = type.GetProperty( binder.Name, Flags( binder.IgnoreCase ) );
			var field = type.GetField( binder.Name, Flags( binder.IgnoreCase ) );
			if( null != prop )
				prop.SetValue( m_Target, TypeHelper.ConvertValue( prop.PropertyType, value ), null );
			else if( null != field )
				field.SetValue( m_Target, TypeHelper.ConvertValue( field.FieldType, value ) );
			return null != prop || null != field;
		}

		public override bool TryInvokeMember( InvokeMemberBinder binder, object[] args, out object result )
		{
			result = Invoke( m_Target, binder.Name, binder.IgnoreCase, args );
			return true;
		}

		private static object Invoke( object target, string name, bool ignoreCase, object[] args )
		{
			return target.GetType().InvokeMember( name,
				BindingFlags.InvokeMethod | Flags( ignoreCase ), Type.DefaultBinder, target, args );
		}

		/// <summary>
		/// A method of the wrapped object, called with the arguments it is invoked with.
		/// </summary>
		private class BoundMethod : DynamicObject
		{
			private readonly object m_Target;
			private readonly string m_Name;
			private readonly bool m_IgnoreCase;

			public BoundMethod( object target, string name, bool ignoreCase )
			{
				m_Target = target;
				m_Name = name;
				m_IgnoreCase = ignoreCase;
			}

			public override bool TryInvoke( InvokeBinder binder, object[] args, out object result )
			{
				result = Invoke( m_Target, m_Name, m_IgnoreCase, args );
				return true;
			}
		}
	}
}
