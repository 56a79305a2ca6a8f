namespace Aim.Scripting
{
  using System;
  using System.Collections.Concurrent;
  using System.Collections.Generic;
  using System.Linq;
  using System.Reflection;

  /// <summary>
  /// Caches all the types that are to be called from within the scripting layer runtime
  /// with method calls or events.
  /// </summary>
  internal static class ScriptTypeCache
  {
    /// <summary>
    /// Keyed by the type key from ScriptFactory, so two types producing the same key cannot both be
    /// registered.
    /// </summary>
    private static ConcurrentDictionary<string, Type> s_TypeDictionary = new ConcurrentDictionary<string, Type>();
    /// <summary>
    /// Per type key, lazily filled by GetEvents and cleared on unregistration.
    /// </summary>
    private static ConcurrentDictionary<string, List<EventInfo>> s_EventDictionary = new ConcurrentDictionary<string, List<EventInfo>>();
    private static List<KeyName> s_TypeKeyList= new List<KeyName>();

    /// <summary>
    /// Retrieves the registered <see cref="Type"/> that was either registered manually with
    /// <see cref="RegisterType(Type)"/> or all types in an assembly were registered with
    /// <see cref="RegisterTypes"/>.
    /// </summary>
    /// <param name="typeKey">A forename type key that <see cref="ScriptFactory.CreateTypeKey"/>
    /// returns or that script runtime systems use.</param>
    /// <returns><c>null</c> if the type was not registered. Otherwise the registered instance.</returns>
    internal static Type GetRegisteredType(string typeKey)
    {
      if(typeKey.IsNil()) return null;
      Type t;
      s_TypeDictionary.TryGetValue(typeKey, out t);
      return t;
    }

    /// <summary>
    /// Registers a type so that its events and methods can be called from the scripting layer.
    /// Normally you call this only for types you do not have control over, therefore the type
    /// is not marked with the attributes <see cref="ScriptMethodAttribute"/> and
    /// <see cref="ScriptEventAttribute"/>.
    /// The type instance is buffered by the internal cache. Registration of open generics fails.
    /// </summary>
    internal static bool RegisterType(Type t)
    {
      if(null == t) return false;
      
      // Open generics have no concrete type key and cannot be instantiated for scripting, so they
      // are rejected with an exception instead of false.
      if(t.IsGenericTypeDefinition)
      {
        throw new ArgumentException(string.Format(Res.Msgs.ErrCannotRegisterOpenGenericType_0, t), "t");
      }

      string typeKey = ScriptFactory.Current.CreateTypeKey(t);
      // Returns false for an already known key, so repeated registration leaves the first type in
      // place.
      if(!s_TypeDictionary.TryAdd(typeKey, t)) return false;

      // The key list is a plain List shared across callers, so it is locked on every use.
      lock(s_TypeKeyList) s_TypeKeyList.Add(new KeyName(typeKey, t.GetDisplayName()));
      return true;
    }

    /// <summary>
    /// Removes a manually registered type from the cache.
    /// </summary>
    internal static bool UnregisterType(Type t)
    {
      if(null == t) return false;

      bool result = false;
      string typeKey = ScriptFactory.Current.CreateTypeKey(t);

      Type type;
      s_TypeDictionary.TryRemove(typeKey, out type);

      // Only a type actually removed also drops its cached events and its display entry.
      if(null != type)
      {
        result = true;
        List<EventInfo> evInfos;
        s_EventDictionary.TryRemove(typeKey, out evInfos);

        lock(s_TypeKeyList)
        {
          KeyName keyName = s_TypeKeyList.FirstOrDefault(x => typeKey == x.Key);
          if (!ReferenceEquals(null, keyName)) s_TypeKeyList.Remove(keyName);
        }
      }
      return result;
    }

    /// <summary>
    /// Iterates over the types in the passed assembly unsing <see cref="System.Reflection.Assembly.GetTypes"/>
    /// and registers the exposed types automatically in the scripting layer, passing over open generics. The provider that implements
    /// <see cref="IScriptDefinitionProvider"/> iterates over the dlls containing the script definitions.
    /// </summary>
    internal static void RegisterTypes(Assembly asm, Func<Type, bool> func = null)
    {
      // Assembly.GetTypes can throw ReflectionTypeLoadException if some types fail to load.
      Throw.IfNull(asm, () => asm);

      foreach(Type t in asm.GetTypes())
      {
        if((func == null || func(t)) && !t.IsGenericTypeDefinition)
        {
          RegisterType(t);
        }
      }
    }

    /// <summary>
    /// Removes all types of the passed assembly from the cache.
    /// </summary>
    internal static void UnregisterTypes(Assembly asm)
    {
      if(null != asm)
      {
        foreach(Type t in asm.GetTypes())
          UnregisterType(t);
      }
    }

    /// <summary>
    /// Gets a collection of manually registered types and types registered in
    /// the assembly that was passed to <see cref="RegisterTypes(System.Reflection.Assembly,Func{Type,bool})"/>.
    /// </summary>
    internal static IEnumerable<Type> GetRegisteredTypes()
    {
      return s_TypeDictionary.Values;
    }

    /// <summary>
    /// Determines whether a manually registered type or a type in a registrered
    /// assembly exists in the cache.
    /// </summary>
    internal static bool IsRegistered(Type t)
    {
      if(null == t) return false;

      // Compared by Type instance over all values, a linear scan rather than a key lookup.
      return s_TypeDictionary.Values.Contains(t);
    }

    /// <summary>
    /// Collections a <see cref="KeyName"/>collection contaning the typekey code name and some fancy display names.
    /// </summary>
    internal static List<KeyName> GetRegisteredTypeKeyNames()
    {
      List<KeyName> result;
      lock(s_TypeKeyList) result = new List<KeyName>(s_TypeKeyList);
      // Returns a sorted copy so callers cannot alter the shared list and its order stays as
      // registered.
      result.Sort((x, y) => x.DisplayName
          .CompareTo(y.DisplayName));
      return result;
    }

    /// <summary>
    /// Gets the event from a registered type, with <see cref="ScriptEventAttribute"/>
    /// or without.
    /// </summary>
    internal static EventInfo GetEvent(string typeKey, string evName)
    {
      // Matches with StringHelper.Like rather than exact equality, returning the first hit or
      // null.
      return GetEvents(typeKey).Find(x => StringHelper.Like(x.Name, evName));
    }

    /// <summary>
    /// Gets <see cref="EventInfo"/> instances for the registered type.
    /// </summary>
    internal static List<EventInfo> GetEvents(string typeKey)
    {
      // Collect object and interface events
      List<EventInfo> cached;
      if(s_EventDictionary.TryGetValue(typeKey, out cached)) return cached;

      Type t = GetRegisteredType(typeKey);
      // Unregistered keys get an empty list that is not cached, so a later registration is still
      // picked up.
      if(null == t) return new List<EventInfo>();

      List<EventInfo> eventCollection = new List<EventInfo>();
      foreach(EventInfo ev in t.GetEvents(BindingFlags.Instance | BindingFlags.Public))
      {
        eventCollection.Add(ev);
      }

      Type[] arInterfaces = t.GetInterfaces();
      foreach(Type ifType in arInterfaces)
      {
        foreach(EventInfo ev in ifType.GetEvents(BindingFlags.Instance | BindingFlags.Public))
        {
          // Interface events are added only when no event of the same name is already listed, so
          // class events take precedence.
          EventInfo existing = eventCollection.FirstOrDefault(x => x.Name == ev.Name);
          if(null == existing) eventCollection.Add(ev);
        }
      }
      // Cached under the key; concurrent first calls may each build a list, the last one stored
      // wins.
      s_EventDictionary[typeKey] = eventCollection;

      return eventCollection;
    }

  }
}
