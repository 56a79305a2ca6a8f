namespace Aim.Scripting
{
  using System.Collections;
  using System.Collections.Generic;

  /// <summary>
  /// Holds the scripting information, namely the scripting code, commands, execution context,
  /// module which the script code belongs to, sequence of event handler execution,
  /// etc.
  /// </summary>
  public interface IScriptDefinition
  {
    /// <summary>
    /// Gets the module name. If multiple definitions belong together by some logic, they should
    /// be placed in the same script module, so that a class that implements multiple interfaces
    /// can load multiple modules instead of initializing multiple modules.
    /// </summary>
    string GetModuleName();

    /// <summary>
    /// Gets the typename, namespace and name of type, for example <c>Aim.ScriptTest.MyScriptHost</c>
    /// or generic types <c>System.Collections.Generic.List`1[System.Int32]</c>.
    /// This is also referred as the forename type key.
    /// </summary>
    string GetTypeKey();

    /// <summary>
    /// Gets the scritpting code.
    /// </summary>
    string GetScripts();
    
    /// <summary>
    /// Gets a collection of <see cref="ICommandDefinition"/> associated with the definition.
    /// </summary>
    IEnumerable<ICommandDefinition> GetCommands();

    /// <summary>
    /// Gets whether the definition is active. An inactive state causes that no instances of
    /// the associated <see cref="IRuntimeExecuter"/> type are created.
    /// </summary>
    bool IsActive();

    /// <summary>
    /// Gets the script module execution order. When several modules are defined for the same type
    /// key, that is for .NET events, this sequence determines the execution sequence of the
    /// added scripting modules.
    /// </summary>
    int GetRunSequence();
  }
}
