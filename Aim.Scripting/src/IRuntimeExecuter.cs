namespace Aim.Scripting
{
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Called for any runtime executer that shoud be implemented. Provides the methods to
  /// connect and disconnect event handlers to event sources to filter and preprocess
  /// events.
  /// </summary>
  public interface IRuntimeExecuter
  {
    /// <summary>
    /// Inializes the instance with a retrieved <see cref="IScriptDefinition"/> instance.
    /// </summary>
    void Initialize(IScriptDefinition def);

    /// <summary>
    /// Gets the <see cref="IScriptDefinition"/> the runtime instance was initialized with.
    /// </summary>
    IScriptDefinition GetScriptDefinition();

    /// <summary>
    /// Gets a sequence of <see cref="IScriptDefinition"/> instances. If multiple definitions
    /// exist in the case if a class implements multiple interfaces which both are requesting
    /// event or command associatons, a runtime instance loads more definitions than one.
    /// </summary>
    IEnumerable<IScriptDefinition> GetInitializedModules();

    /// <summary>
    /// Gets the root name of the host instance used to access the scripting layer.
    /// </summary>
    string GetHostName();

    /// <summary>
    /// Connects event handlers to an object's events.
    /// </summary>
    void ConnectEvents(object obj);

    /// <summary>
    /// Disconnects event handlers from an object's events.
    /// </summary>
    void DisconnectEvents(object obj);

    /// <summary>
    /// Disconnects all event handlers.
    /// </summary>
    void DisposeAll();

    /// <summary>
    /// Executes the passed command with the function and arguments passed. The
    /// <paramref name="target"/> is usually an object instance or <c>null</c> if a
    /// static method of a type should be called.
    /// </summary>
    object ExecuteCommand(object target, string function, params object[] args);

    /// <summary>
    /// This event is fired when the initialization of the executer fails, usually because
    /// the assemblies, script languages or references could not be resolved. However, this
    /// may happen at any time of execution.
    /// </summary>
    event EventHandler<ExceptionEventArgs> InitError;

    /// <summary>
    /// An operation in the runtime layer succeeded without errors. 
    /// </summary>
    event EventHandler<ScriptSuccessEventArgs> Success;

    /// <summary>
    /// The runtime layer indicated an error.
    /// </summary>
    event EventHandler<ExceptionEventArgs> Error;

    /// <summary>
    /// Gets a colletion of connected objects.
    /// </summary>
    IEnumerable<object> GetConnectedObjects();
  }
}
