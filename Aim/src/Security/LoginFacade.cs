#region Using Directives

using System;
using System.Security.Principal;

#endregion // Using Directives

namespace Aim.Security
{
  /// <summary>
  /// Interface ILoginFacade.
  /// </summary>
  public interface ILoginFacade : IPrincipal
  {
    IPrincipal RealPrincipal { get; set; }
  }

  /// <summary>
  /// Class LoginFacade.
  /// </summary>
  [Serializable]
  public class LoginFacade : MarshalByRefObject, ILoginFacade
  {
    #region Fields

    private IPrincipal m_RealPrincipal;

    #endregion // Fields

    #region ctors

    /// <summary>
    /// Initializes a new instance of the <see cref="LoginFacade" /> class.
    /// </summary>
    /// <param name="realPrincipal">The real principal.</param>
    public
    LoginFacade(IPrincipal realPrincipal)
    {
      Throw.IfNull(realPrincipal, () => realPrincipal);

      m_RealPrincipal = realPrincipal;
    }

    #endregion // ctors

    #region Overrides

    /// <summary>
    /// Converts to string.
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      return null == this.RealPrincipal.Identity ? base.ToString() : this.RealPrincipal.Identity.Name;
    }

    #endregion // Overrides

    #region ILoginFacade Members

    #region Properties

    /// <summary>
    /// Interface implementation
    /// </summary>
    public IPrincipal RealPrincipal
    {
      get
      {
        return m_RealPrincipal;
      }
      set
      {
        Throw.IfNull(value, () => value);

        m_RealPrincipal = value;
      }
    }

    #endregion // Properties

    #region Methods

    /// <summary>
    /// Interface implementation
    /// </summary>
    public IIdentity Identity
    {
      get { return this.RealPrincipal.Identity; }
    }

    /// <summary>
    /// Interface implementation
    /// </summary>
    public bool IsInRole(string role)
    {
      return this.RealPrincipal.IsInRole(role);
    }

    #endregion // Methods

    #endregion // ILoginFacade Members
  }
}
