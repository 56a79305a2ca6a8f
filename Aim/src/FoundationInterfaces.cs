/*
 * Declares shared contracts with no implementation: untyped getter and setter delegates, a
 * property-change raiser built on INotifyPropertyChanged, and single-purpose interfaces for
 * clearing, locking, sequenced values, info events, label and help text, and saved initialization
 * state.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Security.Principal;

#endregion // Using Directives

namespace Aim
{
  #region Delegates

  public delegate object GenericGetter(object target);
  public delegate void GenericSetter(object target, object value);

  #endregion // Delegates

  /// <summary>
  /// Provides functionality for raising the PropertyChanged event.
  /// </summary>
  public interface IRaisePropertyChanged : INotifyPropertyChanged
  {
    void RaisePropertyChanged();
    void RaisePropertyChanged(string property);
    /// <summary>
    /// Takes the property as an expression tree rather than as a string.
    /// </summary>
    void RaisePropertyChanged<TProperty>(Expression<Func<TProperty>> property);
  }

  public interface IClearable
  {
    void Clear();
  }

  public interface ILockable
  {
    object GetLockObject();
  }

  public interface ISequencedValueGenerator
  {
    object GetNextValue();
  }

  public interface IInfoEventArgs
  {
    string Info { get; set; }
  }

  public interface ILabelAttribute
  {
    string LabelText { get; set; }
  }

  public interface IHelpAttribute
  {
    string HelpText { get; set; }
  }

  public interface IHandleInfo
  {
    event EventHandler<InfoEventArgs> Inform;
    void RaiseInform(object info);
  }

  /// <summary>
  /// Adds to the BeginInit/EndInit bracket of ISupportInitialize a state query and a save and
  /// restore of the initialization state.
  /// </summary>
  public interface ISaveInitializeState : ISupportInitialize
  {
    bool IsInitialized();
    void SaveInitState();
    void RestoreInitState();
  }
}
