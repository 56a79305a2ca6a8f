/*
 * Hosts script code from one or more script definitions in a Microsoft.Scripting engine and routes
 * .NET events and direct commands to functions defined in that script. Initialize must run first:
 * the first definition creates the engine and shared scope and becomes the active definition, and
 * every module's script text is executed into that same scope. ConnectEvents builds one IL-emitted
 * delegate per event, keyed "DYN$" plus the event name, whose body calls OnEvent with that key;
 * OnEvent turns the key back into a handler name and invokes the matching scope function.
 * ExecuteCommand calls a scope function directly after setting the target variable. Outcomes are
 * reported through the Success, Error and InitError events, and DisposeAll drops the engine,
 * scope, delegates and subscribers.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.Reflection.Emit ;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;
using System.Dynamic;
using System.Security.Principal;
using System.Threading;
using System.Collections.Concurrent;


using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;

namespace Aim.Scripting
{
    public class DefaultExecuter : IRuntimeExecuter
    {
        private const string DYN = "DYN$";
        /// <summary>
        /// Cached length of the handler prefix, used to cut a handler name down to its event name.
        /// </summary>
        private static readonly int s_EvPrefixLength = ScriptFactory.EventHandlerPrefix.Length;
        public static readonly object[] NoParams = new object[0];

        private readonly MethodInfo m_OnEventMethod;
        private readonly IEqualityComparer<Object> m_ObjectComparer;
        private IScriptDefinition m_ScriptDef;
        private ConcurrentDictionary<string, Delegate> m_CreatedDelegates = new ConcurrentDictionary<string, Delegate>();
        private List<Object> m_ConnectedObjects = new List<object>();
        private List<string> m_EventHandlerNames;
        private List<IScriptDefinition> m_InitializedModules = new List<IScriptDefinition>();
        private ScriptEngine m_Engine;
        private ScriptScope m_Scope;

        protected readonly Locker Lock = new Locker();

        public DefaultExecuter()
        {
            // The emitted delegates call this protected method, so it is resolved by reflection on
            // the runtime type.
            m_OnEventMethod = this.GetType().GetMethod("OnEvent", BindingFlags.NonPublic | BindingFlags.Instance);
            // Comparer that decides whether an object is already in m_ConnectedObjects, both when
            // adding and when removing.
            m_ObjectComparer = ObjectRefEqualityComparer<object>.Default;
        }

        protected IScriptDefinition GetDefinition()
        {
            return m_ScriptDef;
        }

        protected ScriptEngine GetEngine()
        {
            return m_Engine;
        }

        protected ScriptScope GetScope()
        {
            return m_Scope;
        }

        protected virtual bool ShouldExecute()
        {
            // OnEvent checks this gate before dispatching; ExecuteCommand does not check it.
            return GetDefinition() != null && GetDefinition().IsActive();
        }

        protected virtual bool CatchErrors()
        {
            // When true, script failures are reported through Error and swallowed; a subclass can
            // return false so the exception is rethrown after reporting.
            return true;
        }

        protected List<string> GetEventHandlerNames()
        {
            // Builds the handler name list once from the definition, then returns the cached list
            // on later calls.
            Lock.Lock(() => (null == m_EventHandlerNames),
                () =>
                {
                    var list = new List<string>();
                    list.AddRange(m_ScriptDef.GetDefinedEventHandlerNames());
                    m_EventHandlerNames = list;
                });

            return m_EventHandlerNames;
        }

        protected void OnEvent(Object sender, Object eargs, String eventName)
        {
            if (ShouldExecute())
            {
                // Reverses the delegate key: "DYN$Click" loses its four-character "DYN$" to give
                // "Click", and the handler prefix is put back in front of it.
                var handlerName = ScriptFactory.EventHandlerPrefix + eventName.Substring(DYN.Length);

                // Takes the first name that StringHelper.Like matches; when nothing matches, the
                // event is ignored.
                var function = GetEventHandlerNames().Find(x => StringHelper.Like(x, handlerName));

                if (null != function)
                    ExecuteEvent(eventName, function, sender, eargs);
            }
        }

        private void ExecuteEvent(string eventName, string function, Object sender, object eargs)
        {
            // When the event args implement IInfoEventArgs, the error message is written back to
            // them so the code raising the event can see it.
            var info = eargs as IInfoEventArgs;
            var funcName = Regex.Replace(function, ScriptFactory.PatParamList, String.Empty);
            if (m_Scope.ContainsVariable(funcName))
            {
                var fun = m_Scope.GetVariable(funcName);
                try
                {
                    // The script function receives the event's sender and args as its two
                    // arguments.
                    var result = m_Engine.Operations.Invoke(fun, sender, eargs);
                    this.OnSuccess(new ScriptSuccessEventArgs(m_ScriptDef.GetModuleName(), m_ScriptDef.GetTypeKey(), function, eventName, result));
                }
                catch (Exception ex)
                {
                    var message = string.Format("{0} ... {1}", ex.GetType().FullName, ex.Message);
                    if (null != info)
                        info.Info = message;

                    this.OnError(new ExceptionEventArgs() { Info = message, Error = ex });

                    if (!CatchErrors())
                        throw;
                }
            }
        }

        #region Protected Notification Methods

        protected virtual void OnInitSuccess(IScriptDefinition def)
        {
        }

        protected virtual void OnInitError(ExceptionEventArgs e)
        {
            // Fire is called on the event field directly, which DisposeAll sets to null.
            this.InitError.Fire(this, e);
        }

        protected virtual void OnError(ExceptionEventArgs e)
        {
            this.Error.Fire(this, e);
        }

        protected virtual void OnSuccess(ScriptSuccessEventArgs e)
        {
            this.Success.Fire(this, e);
        }

        /// <summary>
        /// Called once per object, when it is first added to the connected list.
        /// </summary>
        protected virtual void OnEventsConnected(object obj)
        {

        }

        protected virtual void OnEventsDisconnected(object obj)
        {

        }

        protected virtual void OnDisposed()
        {

        }

        #endregion

        #region IRuntimeExecuter Members

        public virtual void Initialize(IScriptDefinition def)
        {
            Throw.IfNull(() => def);

            // A definition already initialized is skipped, so its script is not executed a second
            // time.
            if (m_InitializedModules.Contains(def))
                return;

            m_InitializedModules.Add(def);
            // Only the first definition creates the engine and becomes m_ScriptDef; later modules
            // run in the same scope, so their functions add to or replace earlier variables.
            if (null == m_Engine)
            {
                m_ScriptDef = def;
                m_Engine = ScriptFactory.Current.CreateEngine(this.GetHostName(), this, out m_Scope);
            }

            var scripts = def.GetScripts();
            if (scripts.IsNotNil())
            {
                ScriptSource source = m_Engine.CreateScriptSourceFromString(scripts, SourceCodeKind.Statements);
                try
                {
                    source.Execute(m_Scope);
                    OnInitSuccess(def);
                }
                catch (Exception err)
                {
                    // Handled starts false; an InitError subscriber can set it to true so the
                    // failure is not rethrown.
                    var args = new ExceptionEventArgs(err) { Handled = false };
                    OnInitError(args);
                    if (!args.Handled)
                        throw err;
                }
            }
        }

        public IScriptDefinition GetScriptDefinition()
        {
            return m_ScriptDef;
        }

        public IEnumerable<IScriptDefinition> GetInitializedModules()
        {
            return m_InitializedModules;
        }

        public virtual string GetHostName()
        {
            return ScriptFactory.Current.HostVariableName;
        }

        public void ConnectEvents(object obj)
        {
            if (null == m_ScriptDef)
                throw new InvalidOperationException(Res.Msgs.ErrScriptHandlerNotInitialized);

            if (null == obj) return;
            var key = m_ScriptDef.GetTypeKey();
            // Nothing is connected unless the definition has a type key, that key maps to a
            // registered type, and obj is assignable to that type.
            if (key.IsNil()) return;
            var type = ScriptFactory.Current.GetRegisteredType(key);
            if (null == type) return;
            if (!type.IsAssignableFrom(obj.GetType())) return;
            var thisType = this.GetType();
            
            var funcs = GetEventHandlerNames();
            foreach (var func in funcs)
            {
                // Each handler name is assumed to start with the handler prefix; what follows the
                // prefix must name an event of the registered type.
                var eventName = func.Substring(s_EvPrefixLength);
                var evInfo = ScriptTypeCache.GetEvent(key, eventName);
                if (null == evInfo) 
                    continue;

                // I need to do this to make sure that there is only 1 delegate for each event, so if 
                // you connect the handler twice, you won't get the handler function executed twice
                var del = m_CreatedDelegates.GetOrAdd(string.Concat(DYN, evInfo.Name), delName =>
                                        {
                                            var delType = evInfo.EventHandlerType;
                                            var delParamTypes = delType.GetDelegateParameterTypes();
                                            var funParamTypes = new List<Type>(delParamTypes);
                                            funParamTypes.Insert(0, thisType);

                                            // The dynamic method takes the executer type as its
                                            // first parameter and is owned by that type, so it can
                                            // call the protected OnEvent; CreateDelegate binds it
                                            // to this, leaving the event's own parameters.
                                            var dm = new DynamicMethod(delName, typeof(void), funParamTypes.ToArray(), thisType);
                                            var gen = dm.GetILGenerator();

                                            // The IL loads only arguments one and two, so it
                                            // expects the event's delegate type to carry a sender
                                            // and an args parameter.
                                            gen.Emit(OpCodes.Ldarg_0);      // 'this'
                                            gen.Emit(OpCodes.Ldarg_1);      // sender param
                                            gen.Emit(OpCodes.Ldarg_2);      // eventArg param
                                            // The delegate key itself is passed as eventName,
                                            // which is why OnEvent strips "DYN$".
                                            gen.Emit(OpCodes.Ldstr, delName);
                                            gen.Emit(OpCodes.Call, m_OnEventMethod);
                                            gen.Emit(OpCodes.Ret);      // return from method

                                            return dm.CreateDelegate(delType, this);
                                        });


                // When obj is the definition itself, delegates are created but not subscribed, and
                // the object is not recorded as connected.
                if (!obj.Equals(m_ScriptDef))
                {
                    // Removing before adding keeps one subscription per event even if the same
                    // object is connected again.
                    evInfo.GetRemoveMethod().Invoke(obj, new object[] { del });
                    evInfo.GetAddMethod().Invoke(obj, new object[] { del });
                }
            }

            if (!obj.Equals(m_ScriptDef))
            {
                // The connected list is changed only through Locker, and duplicates are skipped by
                // the object comparer.
                Lock.Lock(() => true, () =>
                {
                    if(!m_ConnectedObjects.Contains(obj, m_ObjectComparer))
                    {
                        m_ConnectedObjects.Add(obj);
                        OnEventsConnected(obj);
                    }
                });
            }
        }

        public void DisconnectEvents(object obj)
        {
            if (null == m_ScriptDef)
                throw new InvalidOperationException(Res.Msgs.ErrScriptHandlerNotInitialized);

            if (null == obj) return;
            var key = m_ScriptDef.GetTypeKey();
            if (key.IsNil()) return;
            var type = ScriptFactory.Current.GetRegisteredType(key);
            if (null == type) return;
            if (!type.IsAssignableFrom(obj.GetType())) return;

            var funcs = GetEventHandlerNames();
            foreach (var func in funcs)
            {
                var eventName = func.Substring(s_EvPrefixLength);
                var evInfo = ScriptTypeCache.GetEvent(key, eventName);
                if (null == evInfo) 
                    continue;

                var cacheKey = string.Concat(DYN, evInfo.Name);
                // Only events that have a delegate cached by an earlier ConnectEvents call are
                // unsubscribed.
                if (m_CreatedDelegates.ContainsKey(cacheKey))
                {
                    var del = m_CreatedDelegates[cacheKey];
                    evInfo.GetRemoveMethod().Invoke(obj, new object[] { del });
                }
            }

            Lock.Lock(() => true, () =>
            {
                // Uses the same comparer as ConnectEvents, so the entry added there is the one
                // removed here.
                int foundIndex = m_ConnectedObjects.FindIndex(x => m_ObjectComparer.Equals(x, obj));
                if (foundIndex >= 0)
                {
                    m_ConnectedObjects.RemoveAt(foundIndex);
                    OnEventsDisconnected(obj);
                }
            });
        }

        public void DisposeAll()
        {
            // After the first call m_CreatedDelegates is null, so any later call does nothing.
            var dict = m_CreatedDelegates;
            if (null != dict)
            {
                Lock.Lock(() => true, () =>
                {
                    m_ConnectedObjects.Clear();
                    if (null != m_CreatedDelegates)
                    {
                        var keys = dict.Keys.ToArray();
                        foreach (var k in keys)
                        {
                            dict[k] = null;
                        }
                        dict.Clear();
                        m_CreatedDelegates = null;

                        // With m_ScriptDef cleared, ConnectEvents, DisconnectEvents and
                        // ExecuteCommand throw InvalidOperationException until Initialize runs
                        // again.
                        m_Engine = null;
                        m_Scope = null;
                        m_ScriptDef = null;
                        m_EventHandlerNames = null;
                        InitError = null;
                        Error = null;
                        Success = null;

                        this.OnDisposed();
                    }
                });
            }
        }

        public object ExecuteCommand(object target, string function, params object[] args)
        {
            if (null == m_ScriptDef)
                throw new InvalidOperationException(Res.Msgs.ErrScriptHandlerNotInitialized);

            // The scope variable name is the function text with anything matching
            // ScriptFactory.PatParamList removed.
            var funcName = Regex.Replace(function, ScriptFactory.PatParamList, String.Empty);
            object result = null;
            if (m_Scope.ContainsVariable(funcName))
            {
                // The target is stored as a scope variable before the call and stays set
                // afterwards.
                m_Scope.SetVariable(ScriptFactory.Current.TargetVariableName, target);
                var fun = m_Scope.GetVariable(funcName);
                try
                {
                    // Unlike event handlers, commands pass the caller's arguments straight to the
                    // script function.
                    result = m_Engine.Operations.Invoke(fun, args);
                    this.OnSuccess(new ScriptSuccessEventArgs(m_ScriptDef.GetModuleName(), m_ScriptDef.GetTypeKey(), function, string.Empty, result));
                }
                catch (Exception ex)
                {
                    var message = string.Format("{0} ... {1}", ex.GetType().FullName, ex.Message);
                    this.OnError(new ExceptionEventArgs() { Info = message, Error = ex });

                    if (!CatchErrors())
                        throw;
                }
            }
            // Stays null when the function is not defined in the scope or when a failure was
            // swallowed.
            return result;
        }

        public event EventHandler<ExceptionEventArgs> InitError;
        public event EventHandler<ExceptionEventArgs> Error;
        public event EventHandler<ScriptSuccessEventArgs> Success;

        public IEnumerable<object> GetConnectedObjects()
        {
            // Returns the live list, not a copy.
            return m_ConnectedObjects;
        }

        [ScriptMethod("Gets the current user executing the event or command.")]
        public virtual IPrincipal user()
        {
            // Gives scripts the principal of the thread that runs the event or command.
            return Thread.CurrentPrincipal;
        }

        [ScriptMethod("Creates a System.Dynamic.ExpandoObject.")]
        public object create_dynamic()
        {
            return new ExpandoObject();
        }

        [ScriptMethod("Casts an object to dynamic or wraps in dynamic proxy.")]
        public object dynamic(object obj)
        {
            // Null is returned as null, objects that already implement IDynamicMetaObjectProvider
            // are returned as they are, and any other object is wrapped in a DynamicProxy.
            if (null == obj)
                return null;
            else if (obj is IDynamicMetaObjectProvider)
                return obj;
            else
                return new DynamicProxy(obj);
        }

        #endregion
    }
}
