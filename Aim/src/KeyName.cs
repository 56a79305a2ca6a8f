#region Using Directives

using System;
using System.Diagnostics.CodeAnalysis;

#endregion // Using Directives

namespace Aim
{
  /// <summary>
  /// <para>Provides a key and display name.</para>
  /// Instances of this class are often used as ComboBox.Items.
  /// </summary>
  [Serializable]
  public
  sealed class
  KeyName : IComparable, IComparable<KeyName>
  {
    #region Fields

    public string Key { get; private set; }
    public string DisplayName { get; private set; }

    #endregion // Fields

    #region ctors

    /// <summary>Initializes a new instance of the KeyName class.</summary>
    public
    KeyName(string key, string displayName)
    {
      Key = key;
      DisplayName = displayName ?? string.Empty;
    }

    #endregion // ctors

    #region Overrides

    /// <summary>Determines whether the specified object has the same key.</summary>
    public override bool
    Equals(object obj)
    {
      var keyName = obj as KeyName;

      if (null == keyName)
      {
        return false;
      }

      return object.Equals(this.Key, keyName.Key);
    }

    /// <summary>Serves as a hash function for a particular type.</summary>
    public override int
    GetHashCode()
    {
      if (null == Key)
      {
        return 0;
      }

      return Key.GetHashCode();
    }

    /// <summary>Converts to string.</summary>
    public override string
    ToString()
    {
      return DisplayName;
    }

    #endregion // Overrides

    #region IComparable<KeyName> Members

    public int
    CompareTo(KeyName other)
    {
      if (null == other)
      {
        return 1;
      }

      return this.DisplayName.CompareTo(other.DisplayName);
    }

    #endregion // IComparable<KeyName> Members

    #region IComparable Members

    int
    IComparable.CompareTo(object obj)
    {
      return this.CompareTo(obj as KeyName);
    }

    #endregion // IComparable Members
  }
}
