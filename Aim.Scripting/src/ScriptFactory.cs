/*
 * Provides a process-wide factory, reached through Current, that runs IronPython scripts, builds
 * PyModule, PyFunction and PyParameter objects, and hands out script definition providers.
 * Providers are cached per tenancy key and created on first request from the delegate passed to
 * Initialize. Until Initialize supplies that delegate, GetProvider returns null, and the
 * provider-based methods do nothing or return null or empty results. Type registration calls go
 * straight to ScriptTypeCache.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.Scripting.Hosting;

namespace Aim.Scripting
{
	public abstract class ScriptFactory
	{
		public const string EventHandlerPrefix = "on";
		public const string CommandHandlerPrefix = "cmd";
		public const string ParamIntPrefix = "int";
		public const string ParamLongPrefix = "long";
		public const string ParamNumPrefix = "num";
		public const string ParamBoolPrefix = "bool";
		public const string ParamDatePrefix = "date";
		public const string ParamDateTimePrefix = "dateTime";
		public const string ParamTimePrefix = "time";
		public const string ParamStringPrefix = "str";
		public const string ParamObjectPrefix = "obj";
		/// <summary>
		/// Matches a parenthesised list of letters, digits, underscores, commas, spaces and tabs;
		/// removing it from "main(intX, strY)" leaves "main".
		/// </summary>
		public const string PatParamList = @"\([ \ta-zA-Z0-9_,]*\)";
		public const string PatParamListEmpty = @"\([ \t]*\)";

		private readonly Locker m_Lock = new Locker();
		/// <summary>
		/// Holds one provider per tenancy key; the key is the empty string when no tenancy delegate
		/// is set.
		/// </summary>
		private ConcurrentDictionary<string, IScriptDefinitionProvider> m_Providers = new ConcurrentDictionary<string, IScriptDefinitionProvider>();

		private static readonly Locker s_Lock = new Locker();
		private static ScriptFactory s_Current;

		protected ScriptFactory()
		{
		}

		public static void Init(string script, object target, string function)
		{
			Current.Execute(script, target, function, new object[0]);
		}

		public static ScriptFactory Current
		{
			get
			{
				// Locker gets a null test and an action that creates a DefaultScriptFactory, so a
				// factory exists on first read when none was assigned.
				s_Lock.Lock( () => null == s_Current, () =>
				{
					s_Current = new DefaultScriptFactory();
				} );
				return s_Current;
			}
			set
			{
				s_Current = value;
			}
		}

		private Func<string> m_TenancyProvider;
		private Func<IScriptDefinitionProvider> m_ScriptProvider;
		private Func<Type, string> m_TypeKeyCreator;


		public ScriptEngine CreateEngine( string hostName, object host, out ScriptScope scope )
		{
			// Python 3 always divides truly, so 7/2 gives 3.5 in scripts.
			var runtime = IronPython.Hosting.Python.CreateRuntime();
			// Every call builds its own runtime and engine. The host object is bound in the scope
			// only under a non-blank variable name.
			var engine = IronPython.Hosting.Python.GetEngine(runtime);

			scope = engine.CreateScope();

			if( !string.IsNullOrWhiteSpace( hostName ) )
				scope.SetVariable( hostName, host );

			return engine;
		}

		public object Execute( string script, object target, string function, object[] args )
		{
			ScriptScope scope;
			var engine = CreateEngine( null, null, out scope );

			// In case of error, it will throw Microsoft.Scripting.SyntaxErrorException.
			var source = engine.CreateScriptSourceFromString( script, Microsoft.Scripting.SourceCodeKind.Statements );
			// The whole script runs first as statements, so its function definitions are in the
			// scope before the lookup below.
			source.Execute( scope );

			var funcName = Regex.Replace( function, PatParamList, String.Empty );
			object result = null;

			// When the script defines no such function, nothing is invoked, the target variable is
			// not set and null is returned.
			if( scope.ContainsVariable( funcName ) )
			{
				// The target is exposed to the script under TargetVariableName, "_target" by
				// default, before the call.
				scope.SetVariable( TargetVariableName, target );
				object theFunction = scope.GetVariable( funcName );
				result = engine.Operations.Invoke( theFunction, args );
			}
			return result;
		}

		public virtual PyModule CreateModule( IScriptDefinition sdef, ExecutionContext context )
		{
			// The initializer sets Definition after the constructor has stored the context, so the
			// module's commands are built with that context.
			return new PyModule( context ) { Definition = sdef };
		}

		public virtual PyFunction CreateFunction( string func, string cmdName = null )
		{
			return new PyFunction( func, cmdName );
		}

		public virtual PyParameter CreateParameter( string paramName )
		{
			return new PyParameter( paramName );
		}

		protected virtual void OnInitialized( Func<IScriptDefinitionProvider> scriptProvider )
		{
		}

		public IScriptDefinitionProvider GetProvider()
		{
			string key = null;
			if( null != m_TenancyProvider )
				key = m_TenancyProvider();
			else
				key = string.Empty;

			var scriptProvider = m_ScriptProvider;
			if( null != scriptProvider )
			{
				// The provider delegate is read once into a local. GetOrAdd calls it only for a
				// key not yet cached, so each tenant reuses its first provider.
				return m_Providers.GetOrAdd( key, (k) => scriptProvider() );
			}
			else
				return null;
		}

		public IEnumerable<IScriptDefinition> GetActiveDefinitions( Type targetType )
		{
			var provider = GetProvider();
			if( null == provider )
				return Enumerable.Empty<IScriptDefinition>();

			var typeKey = CreateTypeKey( targetType );
			// Keeps active definitions whose type key matches, or is nil and so applies to every
			// type, ordered by run sequence. A null type yields a null key, so then only
			// definitions without a type key remain.
			return provider.GetAllDefinitions()
				.Where( sd => sd.IsActive() && (sd.GetTypeKey() == typeKey || ObjectHelper.IsNil( sd.GetTypeKey() )) )
				.OrderBy( sd => sd.GetRunSequence() );
		}

		public virtual string HostVariableName { get { return "host"; } }
		public virtual string TargetVariableName { get { return "_target"; } }

		public void Initialize( Func<IScriptDefinitionProvider> scriptProvider, Func<string> tenancyProvider = null )
		{
			m_Lock.Lock( () => true, () =>
			{
				// Cached providers release their executers and are dropped before the delegates
				// change, so the next GetProvider builds new providers from the new delegate.
				foreach( var provider in m_Providers.Values )
				{
					if( null != provider )
						provider.DisposeExecuters();
				}
				m_Providers.Clear();

				m_TenancyProvider = tenancyProvider;
				m_ScriptProvider = scriptProvider;
			} );

			// OnInitialized runs outside the lock, and only when a provider delegate was given.
			if( null != scriptProvider )
				OnInitialized( scriptProvider );
		}

		public void RefreshProvider()
		{
			var provider = GetProvider();
			if( null != provider )
				provider.RefreshExecuters();
		}

		public void Connect( object obj, bool disconnectFirst = true )
		{
			// By default the object is disconnected first, so a repeated Connect starts from a
			// disconnected object.
			if( disconnectFirst )
				Disconnect( obj );

			var provider = GetProvider();
			if( null != provider )
				provider.ConnectAllEvents( obj );
		}

		public void Disconnect( object obj )
		{
			var provider = GetProvider();
			if( null != provider )
				provider.DisconnectAllEvents( obj );
		}

		public void Invalidate( IScriptDefinition definition )
		{
			var provider = GetProvider();
			if( null != provider )
				provider.Invalidate( definition );
		}

		public IRuntimeExecuter FindExecuter( IScriptDefinition definition )
		{
			var provider = GetProvider();
			if( null == provider )
				return null;
			else
				return provider.FindExecuter( definition );
		}

		#region Type cache

		public Func<Type, string> TypeKeyCreator
		{
			// When no creator is set, or it was set to null, keys come from
			// TypeHelper.GetStorableTypeIdentifier.
			get { return m_TypeKeyCreator ?? ( t => TypeHelper.GetStorableTypeIdentifier( t ) ); }
			set { m_TypeKeyCreator = value; }
		}

		public string CreateTypeKey( Type t )
		{
			return ( null == t ) ? null : TypeKeyCreator( t );
		}

		public Type GetRegisteredType( string typeKey )
		{
			return ScriptTypeCache.GetRegisteredType( typeKey );
		}

		public bool RegisterType( Type t )
		{
			return ScriptTypeCache.RegisterType( t );
		}

		public bool UnregisterType( Type t )
		{
			return ScriptTypeCache.UnregisterType( t );
		}

		public void RegisterTypes( Assembly asm, Func<Type, bool> func = null )
		{
			ScriptTypeCache.RegisterTypes( asm, func );
		}

		public void UnregisterTypes( Assembly asm )
		{
			ScriptTypeCache.UnregisterTypes( asm );
		}

		public IEnumerable<Type> GetRegisteredTypes()
		{
			return ScriptTypeCache.GetRegisteredTypes();
		}

		public bool IsRegistered( Type t )
		{
			return ScriptTypeCache.IsRegistered( t );
		}

		public IList<KeyName> GetRegisteredTypeKeyNames()
		{
			return ScriptTypeCache.GetRegisteredTypeKeyNames();
		}

		public IEnumerable<EventInfo> GetEvents( string typeKey )
		{
			return ScriptTypeCache.GetEvents( typeKey );
		}

		#endregion
	}

	/// <summary>
	/// A concrete factory with no overrides; Current creates one when none is assigned.
	/// </summary>
	public class DefaultScriptFactory : ScriptFactory
	{
	}
}
