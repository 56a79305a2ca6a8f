/*
 * Domain object holding an account rep's name and email. Both values are read and written through
 * DomainBase's Get and Set, each under its property name. ToString shows the Name, or the base
 * text when Name is null.
 */
using System;
using Aim;

namespace BizRules.DataModels {
    [Serializable]
    [Label("Account Rep")]
    public class AccountRepDataModel : DomainBase {
        #region member fields...
        private string m_Name;
        private string m_Email;
        #endregion

        

        #region properties...
        public string Name {
            get { return Get( m_Name, null ); }
            set { Set( ref m_Name, value, "Name" ); }
        }

        public string Email {
            get { return Get(m_Email, null); }
            set { Set( ref m_Email, value, "Email" ); }
        }
        #endregion

        #region constructors...
        [Obsolete( Constants.UseFactoryOrRepository )]
        public AccountRepDataModel() {
        }
        #endregion

        public override string ToString() {
            return Name ?? base.ToString();
        }
    }
}
