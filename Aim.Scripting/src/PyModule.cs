/*
 * Pairs a script definition with an execution context and exposes the command functions that the
 * definition reports as active in that context. Assigning Definition rebuilds Commands as a
 * materialized list, so the context, which is set only in the constructor, must already be in
 * place. A null definition leaves the current list unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Aim.Scripting
{
	public class PyModule
	{
		private IScriptDefinition m_Definition = null;
		private ExecutionContext m_Context;

		private IEnumerable<PyFunction> m_Commands;

		public PyModule( ExecutionContext context )
		{
			m_Commands = new List<PyFunction>();
			m_Context = context;
		}

		private void BuildFunctions()
		{
			if( null != Definition )
			{
				m_Commands = Definition.GetActiveCommandFunctions( m_Context ).ToList();
			}
		}

		public override string ToString()
		{
			return Name;
		}

		public override bool Equals( object obj )
		{
			if( obj == null || GetType() != obj.GetType() )
			{
				return false;
			}
			var other = obj as PyModule;
			// Two modules are equal when they share a definition; the context is ignored.
			return Object.Equals( Definition, other.Definition );
		}

		public override int GetHashCode()
		{
			return FastHash.Start
				.Hash( Definition )
				;
		}

		public string Name
		{
			get { return ( null == Definition ) ? string.Empty : Definition.GetModuleName(); }
		}
		public ExecutionContext Context
		{
			get => m_Context;
			private set => m_Context = value;
		}

		public IEnumerable<PyFunction> Commands
		{
			get => m_Commands;
			private set => m_Commands = value;
		}


		public IScriptDefinition Definition
		{
			get { return m_Definition; }
			set
			{
				m_Definition = value;
				BuildFunctions();
			}
		}
	}
}
