namespace Aim.Scripting
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Threading;

  /// <summary>
  /// If you need an own script definition provide you have to inherit it from this
  /// class or do your own thread sefe provider and take care of the instantiation
  /// of new <see cref="IScriptDefinition"/> and <see cref="IRuntimeExecuter"/> instances.
  /// </summary>
  public abstract class ScriptProviderBase : IScriptDefinitionProvider
  {
    /// <summary>
    /// Initializes a new instance.
    /// </summary>
    protected ScriptProviderBase()
    {
      
    }

    /// <summary>
    /// For internal synchonization.
    /// </summary>
    protected readonly Locker Lock = new Locker();

    private List<IRuntimeExecuter> m_Executers;
    private long m_Initializing;

    private void Initialize()
    {
      // Re-entrancy guard: AddNewExecuter or GetAllDefinitions may call back into GetExecuters or
      // FindExecuter while initialization runs; those calls on the initializing thread return
      // early instead of recursing, other threads wait for the lock.
      if(Interlocked.Read(ref m_Initializing) == Thread.CurrentThread.ManagedThreadId) return;
      // Runs the body only while no executer list exists, so initialization happens once until
      // DisposeExecuters clears the list; while another thread still fills the list, this one
      // waits for the lock.
      Lock.Lock(() => null == m_Executers || 0 != Interlocked.Read(ref m_Initializing), () => {
        Interlocked.Exchange(ref m_Initializing, Thread.CurrentThread.ManagedThreadId);
        try
        {
          IEnumerable<IScriptDefinition> allDefinitions = GetAllDefinitions();
          // Materialized once so a lazily evaluated provider sequence is enumerated a single time.
          List<IScriptDefinition> definitions = null == allDefinitions ? null : allDefinitions.ToList();
          if(null != definitions)
          {
            m_Executers = new List<IRuntimeExecuter>();
            foreach(var def in definitions)
            {
              AddNewExecuter(def);
            }
          }
        }
        finally
        {
          // The flag is reset even if the definitions or an executer fail, otherwise every later
          // call would skip initialization.
          Interlocked.Exchange(ref m_Initializing, 0L);
        }
        // Called even when the provider returned null and no list was created.
        OnExecutersInitialized();
      });
    }

    // Subclasses are informed when the executers are finally initialized.
    protected virtual void OnExecutersInitialized()
    {
    }

    /// <summary>
    /// If the object type is registered with <see cref="ScriptFactory.RegisterType"/> the list
    /// of <see cref="IRuntimeExecuter"/> instances that relate to the passed object is returned.
    /// otherwise an empty list.
    /// If the provider for some reason has not found or instantiated any runtime instances.
    /// it will return an empty list either.
    /// </summary>
    protected List<IRuntimeExecuter> GetExecuters(object obj)
    {
      Initialize();
      // Yields a fresh empty list so callers may modify the result.
      if(obj == null || null == m_Executers) return Enumerable.Empty<IRuntimeExecuter>().ToList();

      // Executers are matched to the object by the type key of its exact runtime type, not by base
      // types.
      string typeKey = ScriptFactory.Current.CreateTypeKey(obj.GetType());
      var result = from x in m_Executers
                    where typeKey == x.GetScriptDefinition().GetTypeKey()
                      select x;

      return result.ToList();
    }

    private IRuntimeExecuter AddNewExecuter(IScriptDefinition definition)
    {
      IRuntimeExecuter executerToUse = null;

      if(definition != null && null != m_Executers)
      {
        executerToUse = CreateRuntimeExecuter();
        executerToUse.Initialize(definition);
        m_Executers.Add(executerToUse);
      }

      return executerToUse;
    }

    private void RemoveExecuter(IRuntimeExecuter exec)
    {
      if(exec != null && null != m_Executers)
      {
        exec.DisposeAll();
        m_Executers.Remove(exec);
      }
    }

    private List<IRuntimeExecuter> GetInvalidatedExecuters(IScriptDefinition definition)
    {
      List<IRuntimeExecuter> result = new List<IRuntimeExecuter>();
      if(null != m_Executers)
      {
        foreach (IRuntimeExecuter exec in m_Executers)
        {
          if (!result.Contains(exec))
          {
            if (exec.GetInitializedModules().Contains(definition)) result.Add(exec);
          }
        }
      }
      return result;
    }      

    /// <summary>
    /// Called from <see cref="Invalidate"/> method.
    /// </summary>
    /// <param name="def">Either an existing <see cref="IScriptDefinition"/>
    /// that was updated or a new one. They allow to update or connect or disconnect
    /// associated <see cref="IRuntimeExecuter"/> instances.</param>
    /// <param name="wasRemoved">If this is <c>true</c>, the <paramref name="def"/> instance
    /// was removed from the updated collection of definitions.</param>
    protected virtual void OnScriptDefinitionInvalidated(IScriptDefinition def, bool wasRemoved)
    {
    }

    /// <summary>
    /// <see cref="IScriptDefinitionProvider.GetAllDefinitions"/>
    /// </summary>
    public abstract IEnumerable<IScriptDefinition> GetAllDefinitions();

    /// <summary>
    /// <see cref="IScriptDefinitionProvider.CreateRuntimeExecuter"/>
    /// </summary>
    public virtual IRuntimeExecuter CreateRuntimeExecuter()
    {
      return new DefaultExecuter();
    }

    /// <summary>
    /// <see cref="IScriptDefinitionProvider.FindExecuter"/>
    /// </summary>
    public IRuntimeExecuter FindExecuter(IScriptDefinition definition)
    {
      IRuntimeExecuter result = null;
      if(null == definition) return result;

      Initialize();
      if (null != m_Executers)
        result = m_Executers.FirstOrDefault(x => x.GetScriptDefinition().Equals(definition));
      return result;
    }

    /// <summary>
    /// <see cref="IScriptDefinitionProvider.ConnectAllEvents"/>
    /// </summary>
    public void ConnectAllEvents(object obj)
    {
      if(null != obj)
      {
        Type t = obj.GetType();
        // Registers the type first so its events can later be looked up through the type cache.
        if(! ScriptFactory.Current.IsRegistered(t)) ScriptFactory.Current.RegisterType(t);

        foreach(IRuntimeExecuter exec in GetExecuters(obj)) exec.ConnectEvents(obj);
      }
    }

    /// <summary>
    /// <see cref="IScriptDefinitionProvider.DisconnectAllEvents"/>
    /// </summary>
    public void DisconnectAllEvents(object obj)
    {
      if(null != obj)
      {
        Type t = obj.GetType();
        if(! ScriptFactory.Current.IsRegistered(t)) ScriptFactory.Current.RegisterType(t);

        foreach(IRuntimeExecuter exec in GetExecuters(obj)) exec.DisconnectEvents(obj);
      }
    }

    /// <summary>
    /// <see cref="IScriptDefinitionProvider.DisposeExecuters"/>
    /// </summary>
    public void DisposeExecuters()
    {
      Lock.Lock(() => null != m_Executers, () => {
        // Iterates over a copy because RemoveExecuter removes from m_Executers.
        List<IRuntimeExecuter> execs = m_Executers.ToList();
        execs.ForEach(x => {
          RemoveExecuter(x);
        });
        // Clearing the list makes the next Initialize rebuild all executers from the provider.
        m_Executers = null;
      });
    }

    /// <summary>
    /// <see cref="IScriptDefinitionProvider.RefreshExecuters"/>
    /// </summary>
    public void RefreshExecuters()
    {
      // Disconnects all event handlers, disposes the executers and connects
      // all event handlers again.
      if (null != m_Executers)
      {
        // Objects are collected before disposal because disposing the executers loses their
        // connected-object lists.
        List<object> connectedObjects = new List<object>();

        for (int i = m_Executers.Count - 1; i >= 0; i--)
        {
          IRuntimeExecuter exec = m_Executers[i];
          List<object> objs = exec.GetConnectedObjects().ToList();
          foreach (object obj in objs)
          {
            DisconnectAllEvents(obj);
            connectedObjects.Add(obj);
          }
        }
        DisposeExecuters();
        foreach(object obj in connectedObjects)
        {
          // ConnectAllEvents triggers Initialize again, which recreates the executers from current
          // definitions before reconnecting.
          ConnectAllEvents(obj);
        }
      }
      else
      {
        Initialize();
      }
    }

    /// <summary>
    /// <see cref="IScriptDefinitionProvider.Invalidate"/>
    /// </summary>
    /// <param name="definition"></param>
    public void Invalidate(IScriptDefinition definition)
    {
      Initialize();
      Lock.Lock(() => {
        return null != definition;
      }, () => {
        bool wasRemoved = false, wasUpdated = false;
        IEnumerable<IScriptDefinition> realDefs = GetAllDefinitions();
        if (null != realDefs)
        {
          List<IScriptDefinition> realDefinitions = realDefs.ToList();
          // The definition counts as removed when the provider no longer returns an equal
          // instance.
          wasRemoved = realDefinitions.FirstOrDefault(x => x.Equals(definition)) == null; // not in realDefinitions
          List<IRuntimeExecuter> invalidatedExecuters = GetInvalidatedExecuters(definition);
          for (int i = invalidatedExecuters.Count - 1; i >= 0; i--)
          {
            IRuntimeExecuter exec = invalidatedExecuters[i];
            List<object> objs = exec.GetConnectedObjects().ToList();
            List<object> objects = new List<object>();
            foreach (object obj in objs)
            {
              // Handlers are detached before the executer is disposed so no old script stays
              // attached to live objects.
              exec.DisconnectEvents(obj);
              objects.Add(obj);
            }

            // The replacement uses the provider's current instance of the executer's definition,
            // not the passed one.
            IScriptDefinition realDef = realDefinitions.FirstOrDefault(x => x.Equals(exec.GetScriptDefinition()));

            RemoveExecuter(exec);
            // When the executer's definition no longer exists, its objects stay disconnected.
            if (null != realDef)
            {
              if (realDef.Equals(definition)) wasUpdated = true;
              IRuntimeExecuter execToUse = AddNewExecuter(realDef);

              foreach (object obj in objects)
              {
                execToUse.ConnectEvents(obj);
              }
            }
          }
          // A definition not yet used by any executer and still provided is treated as new and
          // gets its own executer.
          if (!wasRemoved && !wasUpdated) AddNewExecuter(definition);

          // Only reached when the provider returned definitions; a null result skips both rebuild
          // and notification.
          OnScriptDefinitionInvalidated(definition, wasRemoved);
        }
      });
    }
  }
}
