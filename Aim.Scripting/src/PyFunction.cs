/*
 * Parses a Python function declaration into a name and a typed parameter list, and runs it through
 * the executer found for its script definition. The constructor trims the declaration, then builds
 * PyParameter objects via ScriptFactory.Current.CreateParameter. Assigning Definition fills
 * parameter values from the definition's defaults. Run passes those values, in declaration order,
 * as arguments to the command named by NameOnly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Aim.Scripting
{
	public class PyFunction
	{
		private IScriptDefinition m_Definition = null;
		private string m_Declaration;
		private string m_CommandName;

		private List<PyParameter> m_Parameters;

		private string m_HelpText;

		#region Ctors

		public PyFunction( string functionDecl )
			: this( functionDecl, null )
		{
		}

		public PyFunction( string functionDecl, string cmdName )
		{
			Throw.IfNullOrEmpty( functionDecl, "functionDecl" );
			// Drops a leading "def" with any spaces or tabs after it, and any trailing colons,
			// spaces and tabs: "def cmdRun(intX, strY):" becomes "cmdRun(intX, strY)".
			var funcDecl = Regex.Replace( functionDecl, @"^def[ \t]*", "" ).TrimEnd( ':', ' ', '\t' );

			Declaration = funcDecl ?? string.Empty;
			BuildParameterList();
			m_CommandName = cmdName;
		}

		#endregion

		public override string ToString()
		{
			return Declaration;
		}

		public override bool Equals( object obj )
		{
			if( obj == null || GetType() != obj.GetType() )
			{
				return false;
			}
			var other = obj as PyFunction;
			return Object.Equals( Definition, other.Definition )
				&& Object.Equals( Declaration, other.Declaration );
		}

		public override int GetHashCode()
		{
			return FastHash.Start.Hash( Declaration ).Hash( Definition );
		}

		private void BuildParameterList()
		{
			m_Parameters = new List<PyParameter>();

			// Only the first parenthesised list is read; empty and blank entries are dropped, so
			// "f(a,,b)" and "f(a, b, )" yield two parameters.
			var match = Regex.Match( Declaration, ScriptFactory.PatParamList );
			// The pattern allows only letters, digits, underscores, commas, spaces and tabs inside
			// the parentheses, so "f(a=1)" finds no match and the function gets no parameters.
			if( match.Length > 0 )
			{
				var s = match.ToString();
				var list = s.Trim( '(' ).Trim( ')' );

				var parts = list.Split( new string[] { "," }, StringSplitOptions.RemoveEmptyEntries );
				foreach( var p in parts )
					if( p.Trim().Length > 0 )
						m_Parameters.Add( ScriptFactory.Current.CreateParameter( p.Trim() ) );
			}
		}

		protected virtual void SetParamDefaults()
		{
			var def = Definition;
			if( null != def )
			{
				var pdefs = def.GetDefaultParamValues().ToList();
				IRuntimeExecuter executer = null;

				foreach( var par in ParameterList )
				{
					// A default belongs to the entry whose Key equals the parameter's full name
					// with its prefix, e.g. "intX" rather than "X".
					var keyName = pdefs.FirstOrDefault( x => x.Key == par.ParameterName );
					if( null != keyName )
					{
						var displayName = keyName.DisplayName.ToStringSafe();
						// A display name such as "today()" is run as the script command "today"
						// with no arguments. The executer is looked up once, on the first such
						// default, and reused. Any failure leaves the parameter's value as it was.
						if( displayName.IsNotNil() && displayName.EndsWith( "()" ) )
						{
							// is a script method.
							if( null == executer )
							{
								executer = ScriptFactory.Current.FindExecuter( Definition );
							}

							try
							{
								var sname = displayName.Substring( 0, displayName.Length - 2 );
								par.Value = executer.ExecuteCommand( null, sname, DefaultExecuter.NoParams );
							}
							catch
							{
							}
						}
						else
						{
							// is a constant value.
							try
							{
								// The Value setter converts the text to the parameter's type.
								par.Value = displayName;
							}
							catch
							{
								;
							}
						}
					}
				}
			}
		}

		public string CommandName
		{
			get
			{
				// Without an explicit command name, the bare function name is used, e.g. "cmdRun".
				if( ObjectHelper.IsNil( m_CommandName ) )
					return NameOnly;

				return m_CommandName;
			}
			set
			{
				m_CommandName = value;
			}
		}

		public IScriptDefinition Definition
		{
			get { return m_Definition; }
			set
			{
				m_Definition = value;
				// Each assignment reloads the defaults, overwriting earlier values of any
				// parameter that has one.
				SetParamDefaults();
			}
		}

		public object Run( object target )
		{
			// Returns null without running anything when there is no definition or no executer for
			// it.
			if( null == Definition )
				return null;

			var exec = ScriptFactory.Current.FindExecuter( Definition );
			if( null != exec )
				return exec.ExecuteCommand( target, NameOnly, GetArgs() );

			return null;
		}

		public string Declaration
		{
			get => m_Declaration;
			protected set => m_Declaration = value;
		}

		public string NameOnly
		{
			get { return Regex.Replace( Declaration, ScriptFactory.PatParamList, string.Empty ); }
		}

		public bool HasParameterList
		{
			get { return ParameterList.Count() > 0; }
		}

		public IEnumerable<PyParameter> ParameterList
		{
			get { return m_Parameters; }
		}

		public string HelpText
		{
			get => m_HelpText;
			set => m_HelpText = value;
		}

		public object[] GetArgs()
		{
			return ParameterList.Select( x => x.Value ).ToArray();
		}

	}
}
