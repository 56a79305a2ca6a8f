namespace Aim.Scripting
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Reflection;

  /// <summary>
  /// Allows to mark methods of .NET types as exposed to the scripting layer.
  /// </summary>
  [Serializable]
  [AttributeUsage(AttributeTargets.Method)]
  public class ScriptMethodAttribute : Attribute
  {
    /// <summary>
    /// Inits the attribute without a description.
    /// </summary>
    public ScriptMethodAttribute()
    : this(null)
    {
    }

    /// <summary>
    /// Inits the attribute with text.
    /// </summary>
    public ScriptMethodAttribute(string description)
    {
      // A null description is stored as empty so callers never need a null check.
      Description = description ?? string.Empty;
    }

    /// <summary>
    /// Initializes the attribute using the <see cref="ResourceHelper.GetResourceLookup{T}(Type,string)"/>,
    /// specifying the resource in the target resource type and object name.
    /// </summary>
    public ScriptMethodAttribute(Type resType, string resName)
    {
      Description = ResourceHelper.GetResourceLookup<string>(resType, resName);
    }

    /// <summary>
    /// Gets the text description in the attribute.
    /// </summary>
    public string Description
    {
      get { return m_Description; }
      private set { m_Description = value; }
    } string m_Description;

    /// <summary>
    /// Builds a display header per marked method, keyed by MethodDescription so the sorted
    /// dictionary yields them ordered; returns an empty map for a null type.
    /// </summary>
    private static SortedDictionary<MethodDescription, MethodInfo> GetMethodsWithSigs(string hostName, Type t)
    {
      SortedDictionary<MethodDescription, MethodInfo> result = new SortedDictionary<MethodDescription, MethodInfo>();
      if(null == t) return result;

      MethodInfo[] methods = t.GetMethods();
      foreach(MethodInfo mthd in methods)
      {
        // Only methods carrying ScriptMethodAttribute, including inherited marks, are described;
        // all public methods are scanned.
        ScriptMethodAttribute ainfo = mthd.GetAtt<ScriptMethodAttribute>(true);
        if(null != ainfo)
        {
          ParameterInfo[] pinfos = mthd.GetParameters();
          Type retType = mthd.ReturnType;
          string ret = string.Empty;
          if(retType != typeof(void)) ret = retType.Name;

          string pars = string.Empty;
          foreach(ParameterInfo pinfo in pinfos)
          {
            string tmpPar = pinfo.Name;
            // String parameters are shown quoted so script authors see where text is expected,
            // e.g. Find( 'text', count ).
            if(pinfo.ParameterType == typeof(string)) tmpPar = string.Format("'{0}'", tmpPar);
            tmpPar = string.Format("{0}, ", tmpPar);
            pars += tmpPar;
          }
          // Drops the trailing ", " left by the loop; with no parameters pars stays empty and the
          // header reads Name(  ).
          if(pars.Length > 2) pars = pars.Substring(0, pars.Length - 2);

          string name = mthd.Name;
          if (hostName.IsNotNil())
          {
            name = string.Format("{0}.{1}", hostName, name);
          }
          string nameWithPars = string.Format("{0}( {1} )", name, pars);
          // The name part is padded to 40 characters so return types line up in a column; void
          // methods get no " returns " suffix.
          string header = string.Format("{0}{1}{2}", nameWithPars.PadRight(40, ' '), ret.IsNil() ? string.Empty : " returns ", ret);
          // Overloads can give an equal header; as in GetMethods only the first one found is kept.
          MethodDescription mthdDesc = new MethodDescription(header, ainfo.Description);
          if (!result.ContainsKey(mthdDesc)) result.Add(mthdDesc, mthd);

        }
      }
      return result;
    }

    private static Dictionary<MethodDescription, MethodInfo> GetMethods(string hostName, Type t)
    {
      Dictionary<MethodDescription, MethodInfo> result = new Dictionary<MethodDescription, MethodInfo>();
      if(null == t) return result;

      MethodInfo[] methods = t.GetMethods();
      foreach(MethodInfo mthd in methods)
      {
        ScriptMethodAttribute ainfo = mthd.GetAtt<ScriptMethodAttribute>(true);
        if(null != ainfo)
        {
          string name = mthd.Name;
          // The host prefix gives the name scripts use to reach the method, e.g. host "app" and
          // method Run give app.Run.
          if(hostName.IsNotNil()) name = string.Format("{0}.{1}", hostName, name);
          MethodDescription mthdDesc = new MethodDescription(name, ainfo.Description);
          // Overloads share a name and description, so only the first one found is kept.
          if (!result.ContainsKey(mthdDesc)) result.Add(mthdDesc, mthd);

        }
      }
      return result;
    }

    /// <summary>
    /// Gets the marked method signatures including parameter names and possibly types
    /// for the passed host type name and its type. Sorted.
    /// </summary>
    public static MethodDescription[] GetMethodSignatures(string hostName, Type t)
    {
      SortedDictionary<MethodDescription, MethodInfo> methodsWithSigs = GetMethodsWithSigs(hostName, t);
      List<MethodDescription> result = new List<MethodDescription>();

      foreach(MethodDescription s in methodsWithSigs.Keys) result.Add(s);

      return result.ToArray();
    }

    /// <summary>
    /// Gets the marked method names for the passed host name and its type.
    /// </summary>
    public static MethodDescription[] GetMethodNames(string hostName, Type t)
    {
      Dictionary<MethodDescription, MethodInfo> methods = GetMethods(hostName, t);
      List<MethodDescription> result = new List<MethodDescription>();

      foreach(MethodDescription s in methods.Keys) result.Add(s);

      return result.ToArray();
    }
  }
}
