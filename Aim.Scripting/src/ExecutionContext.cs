namespace Aim.Scripting
{
  /// <summary>
  /// The scripting layer can investigate the current text selection and decide
  /// if single or multiline text was selected. The method that was called from
  /// scripting code must support this context.
  /// </summary>
  public enum ExecutionContext
  {
    /// <summary>
    /// No selection context support from a method called from scripting code.
    /// </summary>
    Any,
    /// <summary>
    /// Single line text.
    /// </summary>
    Single,
    /// <summary>
    /// Multiline text was selected.
    /// </summary>
    List
  }
}
