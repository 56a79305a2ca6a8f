namespace Aim.Scripting
{
  /// <summary>
  /// Describes a script command in the definition object. A command is a method call
  /// with possibly an arbitrary number of input parameters in different types and a return
  /// type.
  /// </summary>
  public interface ICommandDefinition
  {
    /// <summary>
    /// The name of the method.
    /// </summary>
    string GetFunction();

    /// <summary>
    /// The name of the command
    /// </summary>
    string GetCommandName();

    /// <summary>
    /// The context that applies for the command.
    /// </summary>
    ExecutionContext GetExecutionContext();

    /// <summary>
    /// Determines whether the command is active and usable.
    /// </summary>
    bool IsActive();
  }
}
