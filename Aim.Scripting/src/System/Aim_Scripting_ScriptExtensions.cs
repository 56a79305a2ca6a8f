/*
 * Extension methods that read delegate signatures through reflection, scan a script definition's
 * source text for handler declarations and default parameter values, and raise events with the
 * script factory connected to the sender. Each scanning method removes carriage returns and
 * matches line-anchored patterns in multiline mode, then turns each matched declaration line into
 * a PyFunction through ScriptFactory.Current. GetActiveCommandFunctions builds on the command
 * scan, pairing each declaration with its ICommandDefinition and filtering by active state and
 * execution context. Each Fire overload pairs Connect with Disconnect in a finally block, so the
 * connection lasts only for the duration of the call.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Aim;
using Aim.Scripting.Res;
using Aim.Scripting;

namespace System {
	public static class Aim_Scripting_ScriptExtensions {
		/// <summary>
		/// Matches a whole line such as "def foo(a, b):" with only whitespace after the colon, so a
		/// declaration followed by a trailing comment on the same line is not found.
		/// </summary>
		private static readonly string PAT_DECL =
				@"^def[ \t]*[a-zA-Z0-9_]*\([ \ta-zA-Z0-9_,]*\)[ \t]*:[ \t]*$";
		/// <summary>
		/// Same line shape, but the function name must begin with the command handler prefix.
		/// </summary>
		private static readonly string PAT_CMD_DECL =
				string.Format(@"^def[ \t]*{0}[a-zA-Z0-9_]*\([ \ta-zA-Z0-9_,]*\)[ \t]*:[ \t]*$",
						ScriptFactory.CommandHandlerPrefix);
		/// <summary>
		/// Requires the event handler prefix and exactly the two arguments sender and e, with any
		/// spaces or tabs around them.
		/// </summary>
		private static readonly string PAT_EVT_DECL =
				string.Format(@"^def[ \t]*{0}[a-zA-Z0-9_]*\([ \t]*sender[ \t]*,[ \t]*e[ \t]*\)[ \t]*:[ \t]*$",
						ScriptFactory.EventHandlerPrefix);
		/// <summary>
		/// Used without anchors to spot the sender, e argument list inside an already matched
		/// declaration line.
		/// </summary>
		private static readonly string PAT_EVT_ARGS =
				@"\([ \t]*sender[ \t]*,[ \t]*e[ \t]*\)";

		/// <summary>
		/// Matches a line such as # &lt;param name="x" value="5" /&gt; with optional leading #
		/// marks, capturing an identifier as name and any text without a double quote as value.
		/// </summary>
		private static readonly string PAT_PARAM_VALUE =
				@"^\#*[ ]*\<param[ ]+name[ ]*\=[ ]*""(?<name>[a-zA-Z_]+[a-zA-Z0-9_]*)""[ ]+value[ ]*\=[ ]*""(?<value>[^""]*)""[ ]*\/\>[ ]*$";


		///////////////////////////////////////////////////////////////////////
		// Type Methods
		///////////////////////////////////////////////////////////////////////

		/// <summary>
		/// identifies the parameter types on a type that is a delegate
		/// </summary>
		/// <param name="tdelegate"></param>
		/// <returns></returns>
		public static Type[] GetDelegateParameterTypes(this Type tdelegate) {
			/// null arg returns an empty array
			if (null == tdelegate)
				return new Type[] { };

			// Delegate types declared in C# derive directly from MulticastDelegate, so any other
			// base type is rejected.
			if (tdelegate.BaseType != typeof(System.MulticastDelegate))
				throw new ArgumentException(Msgs.ErrNotDelegate, "tdelegate");

			// The Invoke method carries the delegate's signature.
			MethodInfo minvoke = tdelegate.GetMethod("Invoke");
			if (null == minvoke)
				throw new ArgumentException(Msgs.ErrNotDelegate, "tdelegate");

			// Parameter types are copied in declaration order, so index i matches the delegate's
			// i-th argument.
			ParameterInfo[] pinfs = minvoke.GetParameters();
			Type[] pts = new Type[pinfs.Length];
			for (int i = 0; i < pinfs.Length; i++) {
				pts[i] = pinfs[i].ParameterType;
			}

			return pts;
		}

		/// <summary>
		/// identifies the return type on a type that is a delegate
		/// </summary>
		/// <param name="tdelegate"></param>
		/// <returns></returns>
		public static Type GetDelegateReturnType(this Type tdelegate) {
			/// null arg returns null
			if (null == tdelegate)
				return null;

			// Same check as GetDelegateParameterTypes, so both methods reject the same types.
			if (tdelegate.BaseType != typeof(System.MulticastDelegate))
				throw new ArgumentException(Msgs.ErrNotDelegate, "tdelegate");

			MethodInfo minvoke = tdelegate.GetMethod("Invoke");
			if (null == minvoke)
				throw new ArgumentException(Msgs.ErrNotDelegate, "tdelegate");

			return minvoke.ReturnType;
		}

		///////////////////////////////////////////////////////////////////////
		// IScriptDefinition Methods
		///////////////////////////////////////////////////////////////////////

		/// <summary>
		/// returns the list of event handler functions that must be defined for this
		/// script based on the currect configuration/metadata
		/// </summary>
		/// <param name="sdef"></param>
		/// <returns></returns>
		internal static string[] GetPossibleEventHandlerNames(this IScriptDefinition sdef) {
			List<string> results = new List<string>();
			if (null != sdef) {
				// For example, an event named Saved yields the event handler prefix followed by
				// Saved.
				foreach (EventInfo evt in ScriptFactory.Current.GetEvents(sdef.GetTypeKey())) {
					results.Add(ScriptFactory.EventHandlerPrefix + evt.Name);
				}
			}

			return results.ToArray();
		}

		/// <summary>
		/// returns the list of event handler functions that are actually defined in the source
		/// code for this script
		/// </summary>
		/// <param name="sdef"></param>
		/// <returns></returns>
		internal static string[] GetDefinedEventHandlerNames(this IScriptDefinition sdef) {
			List<string> results = new List<string>();
			if (null != sdef) {
				IEnumerable<PyFunction> evtFuncs =
						GetDefinedEventHandlerFunctions(sdef);

				foreach (PyFunction pyf in evtFuncs) {
					// Only functions whose NameOnly begins with the event handler prefix are kept.
					if (pyf.NameOnly.StartsWith(ScriptFactory.EventHandlerPrefix))
						results.Add(pyf.NameOnly);
				}
			}
			return results.ToArray();
		}

		internal static string[] GetDefinedCommandNames(this IScriptDefinition sdef) {
			List<string> results = new List<string>();
			if (null != sdef) {
				// short circuit definition - no scripts (obviously)
				if (ObjectHelper.IsNil(sdef.GetScripts()))
					return results.ToArray();

				IEnumerable<PyFunction> cmdFuncs = GetDefinedCommandFunctions(sdef);
				foreach (PyFunction pyf in cmdFuncs) {
					results.Add(pyf.NameOnly);
				}
			}

			return results.ToArray();
		}

		/// <summary>
		/// This is a lazy iterator, so the source is read and matched again on every enumeration.
		/// </summary>
		internal static IEnumerable<PyFunction> GetDefinedEventHandlerFunctions(this IScriptDefinition sdef) {
			if (null != sdef) {
				string scripts = sdef.GetScripts();
				if (ObjectHelper.IsNotNil(scripts)) {
					// In multiline mode $ matches only before \n, so a leftover \r at each line
					// end would make every anchored pattern fail.
					scripts = scripts.Replace("\r", "");
					MatchCollection mc =
							Regex.Matches(scripts, PAT_EVT_DECL,
									RegexOptions.Multiline);

					foreach (Match m in mc) {
						// The match text is the full declaration line, which CreateFunction
						// parses.
						yield return ScriptFactory.Current.CreateFunction(m.ToString());
					}
				}
			}
		}

		internal static IEnumerable<PyFunction> GetDefinedNonEventFunctions(this IScriptDefinition sdef) {
			if (null != sdef) {
				string scripts = sdef.GetScripts();
				if (ObjectHelper.IsNotNil(scripts)) {
					scripts = scripts.Replace("\r", "");
					MatchCollection mc =
							Regex.Matches(scripts, PAT_DECL,
									RegexOptions.Multiline);

					foreach (Match m in mc) {
						string mval = m.ToString();
						// Any declaration with the sender, e argument list is skipped, even when
						// its name lacks the event handler prefix.
						if (Regex.IsMatch(mval, PAT_EVT_ARGS))
							continue;
						yield return ScriptFactory.Current.CreateFunction(mval);
					}
				}
			}
		}

		internal static IEnumerable<KeyName> GetDefaultParamValues(this IScriptDefinition sdef) {
			if (null != sdef) {
				string scripts = sdef.GetScripts();
				if (ObjectHelper.IsNotNil(scripts)) {
					scripts = scripts.Replace("\r", "");
					MatchCollection mc =
							Regex.Matches(scripts, PAT_PARAM_VALUE,
									RegexOptions.Multiline);

					foreach (Match m in mc) {
						if (null != m) {
							// With only named groups in the pattern, group 1 is name and group 2
							// is value.
							yield return new KeyName(m.Groups[1].Value, m.Groups[2].Value);
						}
					}
				}
			}
		}

		/// <summary>
		/// identifies all command handler functions active in a given context
		/// </summary>
		/// <param name="sdef"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		internal static IEnumerable<PyFunction> GetActiveCommandFunctions(this IScriptDefinition sdef,
				ExecutionContext context) {
			if (null != sdef) {
				// An inactive script definition yields no command functions at all.
				if (!sdef.IsActive())
					yield break;

				IEnumerable<ICommandDefinition> commands = sdef.GetCommands();
				foreach (PyFunction decl in GetDefinedCommandFunctions(sdef)) {
					ICommandDefinition cmdDef =
							commands.FirstOrDefault(x => x.GetFunction() == decl.Declaration);

					// The command must be active and bound either to the requested context or to
					// ExecutionContext.Any.
					if ((cmdDef != null && cmdDef.IsActive()) &&
							(cmdDef.GetExecutionContext() == context ||
									cmdDef.GetExecutionContext() == ExecutionContext.Any)) {
						// The yielded function is tagged with its command name and owning
						// definition so callers can route it.
						decl.CommandName = cmdDef.GetCommandName();
						decl.Definition = sdef;
						yield return decl;
					}
				}
			}
		}

		/// <summary>
		/// returns the framework managed names of all defined command functions
		/// (this does not validate against the command definitions)
		/// </summary>
		/// <param name="sdef"></param>
		/// <returns></returns>
		public static IEnumerable<PyFunction> GetDefinedCommandFunctions(this IScriptDefinition sdef) {
			/// gets the set of command handelrs such as cmd_CommandName
			if (null != sdef) {
				string scripts = sdef.GetScripts();
				if (ObjectHelper.IsNotNil(scripts)) {
					scripts = scripts.Replace("\r", "");
					MatchCollection mc =
							Regex.Matches(scripts, PAT_CMD_DECL,
									RegexOptions.Multiline);

					foreach (Match m in mc) {
						yield return ScriptFactory.Current.CreateFunction(m.ToString());
					}
				}
			}
		}

		///////////////////////////////////////////////////////////////////////
		// Event Methods
		///////////////////////////////////////////////////////////////////////

		#region Fire methods for events
		public static void FireWithScriptListeners<E>(this E eventArgs, Action<E> baseAction, object sender)
				where E : EventArgs {

			// A null action raises nothing, and Connect is never called.
			if (null != baseAction) {
				try {
					// Connect runs before the action so script listeners can observe the event.
					ScriptFactory.Current.Connect(sender, true);
					baseAction(eventArgs);
				}
				catch {
					// A bare throw rethrows the exception unchanged, while the finally block still
					// disconnects the sender.
					throw;
				}
				finally {
					ScriptFactory.Current.Disconnect(sender);
				}
			}
		}

		public static void FireWithScriptListeners(this EventArgs eventArgs, Func<EventHandler> handler, object sender) {
			if (null != handler) {
				try {
					ScriptFactory.Current.Connect(sender, true);
					// The getter runs after Connect, so the delegate it returns reflects any
					// subscriptions present at that point; a null delegate means no listeners, and
					// nothing is invoked.
					EventHandler baseHandler = handler();
					if (null != baseHandler)
						baseHandler(sender, eventArgs);
				}
				catch {
					throw;
				}
				finally {
					// Disconnect runs whether the handler succeeded or threw, so the sender is
					// never left connected.
					ScriptFactory.Current.Disconnect(sender);
				}
			}
		}

		public static void FireWithScriptListeners(this PropertyChangedEventArgs eventArgs, Func<PropertyChangedEventHandler> handler, object sender) {
			if (null != handler) {
				try {
					ScriptFactory.Current.Connect(sender, true);
					// Same pattern as the EventHandler overload, specialised to property change
					// notifications.
					PropertyChangedEventHandler baseHandler = handler();
					if (null != baseHandler)
						baseHandler(sender, eventArgs);
				}
				catch {
					throw;
				}
				finally {
					ScriptFactory.Current.Disconnect(sender);
				}
			}
		}

		public static void FireWithScriptListeners(this PropertyChangingEventArgs eventArgs, Func<PropertyChangingEventHandler> handler, object sender) {
			if (null != handler) {
				try {
					ScriptFactory.Current.Connect(sender, true);
					// Same pattern, for notifications sent before a property changes.
					PropertyChangingEventHandler baseHandler = handler();
					if (null != baseHandler)
						baseHandler(sender, eventArgs);
				}
				catch {
					throw;
				}
				finally {
					ScriptFactory.Current.Disconnect(sender);
				}
			}
		}

		public static void FireWithScriptListeners<E>(this E eventArgs, Func<EventHandler<E>> handler, object sender)
				where E : EventArgs {

			if (null != handler) {
				try {
					ScriptFactory.Current.Connect(sender, true);
					// The generic overload covers any EventHandler<E>, reading the delegate after
					// Connect just like the other overloads.
					EventHandler<E> baseHandler = handler();
					if (null != baseHandler)
						baseHandler(sender, eventArgs);
				}
				catch {
					throw;
				}
				finally {
					ScriptFactory.Current.Disconnect(sender);
				}
			}
		}
		#endregion

	}
}
