using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Aim.Scripting
{
	/// <summary>
	/// Represents a script's signature as a string.
	/// </summary>
	/// <see cref="ScriptFactory"/>
	public class PyDeclaration
	{
		#region Public constructors
		public PyDeclaration(string functionDecl)
			:
			this(functionDecl, null)
		{
			
		}

		public PyDeclaration(string functionDecl, string cmdName)
		{
			Throw.IfNullOrEmpty(functionDecl, nameof(functionDecl));

			// Only a leading "def" and trailing colons, spaces and tabs are removed; leading
			// whitespace before "def" keeps it in place.
			var decl = Regex.Replace(functionDecl, @"^def[ \t]*", "").TrimEnd(':', ' ', '\t');
			this.Declaration = decl ?? string.Empty;

			BuildParameterList();
			m_CommandName = cmdName;
		}
		#endregion

		public override string ToString()
		{
			return Declaration;
		}

		public override bool Equals(object obj)
		{
			if (obj == null || GetType() != obj.GetType())
				return false;

			// Equality and hashing use only the declaration text, so display name and help text do
			// not affect them.
			return Declaration.Equals(((PyDeclaration)obj).Declaration);
		}

		public override int GetHashCode()
		{
			return Declaration.GetHashCode();
		}

		#region Private member
		string m_Declaration;
		string m_HelpText;

		private void BuildParameterList()
		{
			m_Parameters = new List<PyParameter>();
			// Only the first parenthesised group of letters, digits, underscores, commas, spaces
			// and tabs is read; a list with any other character (defaults, '=', '*') does not
			// match and yields no parameters.
			Match m = Regex.Match(Declaration, ScriptFactory.PatParamList);
			if(m.Length > 0)
			{
				string s = m.ToString();

				string list = s.Trim('(').Trim(')');

				// Empty entries are dropped, so "()" gives no parameters, and "(a, )" gives only a:
				// a whitespace token is empty once trimmed.
				string[] split = list.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
				
				for(int i=0;i<split.Length;i++)
				{
					string token = split[i].Trim();
					if(token.Length > 0) this.m_Parameters.Add(ScriptFactory.Current.CreateParameter(token));
				}
			}
		}

		#region Properties
		/// <summary>
		/// Name of this script
		/// </summary>
		///
		/// <remarks>
		/// If no command name is set, <see cref="NameOnly"/> is returned.
		/// </remarks>
		/// 
		/// <see cref="NameOnly"/>
		public string CommandName
		{
			get { return (m_CommandName).IsNil() ? this.NameOnly : m_CommandName; }
			set { m_CommandName = value; }
		}
		private string m_CommandName;

		/// <summary>
		/// Declaration of this script as provided in the constructor.
		/// </summary>
		/// 
		/// <see cref="NameOnly"/>
		public string Declaration
		{
			get { return m_Declaration; }
			protected set { m_Declaration = value; }
		}

		/// <summary>
		/// Name extracted from the Declaration
		/// </summary>
		/// 
		/// <see cref="Declaration"/>
		public string NameOnly
		{
			get 
			{
				// Removes every such parenthesised group, so "run(a, b)" gives "run"; a list with
				// other characters is left in the name.
				return Regex.Replace(Declaration, ScriptFactory.PatParamList, string.Empty);
			}
		}

		/// <summary>
		/// Whether the declaration has any parameters
		/// </summary>
		public bool HasParameterList
		{
			get { return ParameterList.Count() > 0; }
		}

		private List<PyParameter> m_Parameters;
		
		/// <summary>
		/// List of all parameters from the declaration
		/// </summary>
		public IEnumerable<PyParameter> ParameterList
		{
			get
			{
				return this.m_Parameters;
			}
		}

		/// <summary>
		/// [Optional] Help Text
		/// </summary>
		public string HelpText
		{
			get { return m_HelpText; }
			set { m_HelpText = value; }
		}
		#endregion

		public object[] GetArgs()
		{
			// Values come out in declaration order, matching positional call arguments.
			return this.ParameterList.Select((x) => x.Value).ToArray();
		}
		#endregion
	}
}
