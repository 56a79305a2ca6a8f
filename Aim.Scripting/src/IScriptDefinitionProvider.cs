using System.Collections.Generic;
namespace Aim.Scripting
{
  /// <summary>
  /// Implement to provide definitions and runtime executer instances in the scripting layer.
  /// </summary>
  public interface IScriptDefinitionProvider
  {
    /// <summary>
    /// Gets all definitions that are to appear in the scripting layer.
    /// </summary>
    IEnumerable<IScriptDefinition> GetAllDefinitions();

    /// <summary>
    /// Creates a instances of the runtime scripting executer that uses the <see cref="IScriptDefinition"/>
    /// instance from the provider.
    /// </summary>
    IRuntimeExecuter CreateRuntimeExecuter();
    
    /// <summary>
    /// Search for an existing instance for the passed <see cref="IScriptDefinition"/> instance that
    /// was created by the provider. The content of the passed definition is completely ignored,
    /// instead the instance itself is compared.
    /// </summary>
    IRuntimeExecuter FindExecuter(IScriptDefinition definition);
    
    /// <summary>
    /// Connects the executers for an object's types events.
    /// </summary>
    /// <param name="obj"></param>
    void ConnectAllEvents(object obj);

    /// <summary>
    /// Disconnects executers for an object's types events.
    /// </summary>
    /// <param name="obj"></param>
    void DisconnectAllEvents(object obj);

    /// <summary>
    /// Disopses all runtime executers.
    /// </summary>
    void DisposeExecuters();

    /// <summary>
    /// Called when connected objects were reloaded, in .NET usually after a CLR reset, so that
    /// executers can perform some cleanup and the objects reestablish their references in the
    /// new CLR.
    /// </summary>
    void RefreshExecuters();

    /// <summary>
    /// Called for internal bookkeeping whenever a script definition gets changed, removed or
    /// added.
    /// </summary>
    void Invalidate(IScriptDefinition definition);
  }
}
