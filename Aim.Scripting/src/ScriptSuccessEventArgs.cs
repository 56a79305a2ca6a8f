namespace Aim.Scripting
{
  using System;

  /// <summary>
  /// States more information about a successful script runtime execution when the
  /// <see cref="IRuntimeExecuter.Success"/> event is fired from the object inheriting
  /// from the <see cref="IRuntimeExecuter"/> interface.
  /// </summary>
  [Serializable]
  public class ScriptSuccessEventArgs : System.ComponentModel.HandledEventArgs
  {
    /// <summary>
    /// Initializes an instance with a
    /// module, type, function, event and scripting result.
    /// </summary>
    public ScriptSuccessEventArgs(string moduleName, string typeKey, string functionName, string eventName, object result)
    {
      // Null names are normalized to empty so handlers can format or compare them without null
      // checks; Result may stay null.
      ModuleName = moduleName ?? string.Empty;
      TypeKey = typeKey ?? string.Empty;
      FunctionName = functionName ?? string.Empty;
      EventName = eventName ?? string.Empty;
      Result = result;
    }

    /// <summary>
    /// The module name where the operation occured.
    /// </summary>
    public string ModuleName
    {
      get { return m_ModuleName; }
      private set { m_ModuleName = value; }
    } string m_ModuleName;

    /// <summary>
    /// The type of the connected object.
    /// </summary>
    public string TypeKey
    {
      get { return m_TypeKey; }
      private set { m_TypeKey = value; }
    } string m_TypeKey;

    /// <summary>
    /// The function that was called.
    /// </summary>
    public string FunctionName
    {
      get { return m_FunctionName; }
      private set { m_FunctionName = value; }
    } string m_FunctionName;

    /// <summary>
    /// The event name if present.
    /// </summary>
    public string EventName
    {
      get { return m_EventName; }
      private set { m_EventName = value; }
    } string m_EventName;

    /// <summary>
    /// The scripting layer result that was returned by the executed
    /// method or expression.
    /// </summary>
    public object Result
    {
      // Whatever the script returned, possibly null.
      get { return m_Result; }
      private set { m_Result = value; }
    } object m_Result;
  }
}
