/*
 * Customer record with a name, an email, a standard discount percentage and a link to an account
 * rep, stored as AccountRepId. The rep itself is fetched from the current repository provider each
 * time AccountRep is read. SaleProductDataModel copies StandardDiscountPct into a line item's
 * DiscountPct when the line's SaleId is set to a sale for this customer and the line's discount is
 * still zero.
 */
using System;
using Aim;

namespace BizRules.DataModels {
    [Serializable]
    [Label("Customer")]
    public class CustomerDataModel : DomainBase {
        #region member fields...
        private string m_Name;
        private string m_Email;
        private string m_AccountRepId;
        private decimal m_StandardDiscountPct;
        #endregion



        #region properties...
        public string Name {
            get { return Get(m_Name, null); }
            set { Set( ref m_Name, value, "Name" ); }
        }

        public string Email {
            get { return Get(m_Email, null); }
            set { Set( ref m_Email, value, "Email" ); }
        }

        public string AccountRepId {
            get { return Get(m_AccountRepId, null); }
            set { Set( ref m_AccountRepId, value, "AccountRepId" ); }
        }

        public AccountRepDataModel AccountRep {
            get { return RepositoryProvider.Current.GetRepository<AccountRepDataModel>().Find(AccountRepId); }
        }
        
        /// <summary>
        /// Given in percent, not as a fraction: 15 means fifteen percent off, because LineTotal
        /// divides by 100.
        /// </summary>
        public decimal StandardDiscountPct {
            get { return Get(m_StandardDiscountPct, null); }
            set { Set( ref m_StandardDiscountPct, value, "StandardDiscountPct" ); }
        }
        #endregion

        #region constructors...
        [Obsolete( Constants.UseFactoryOrRepository )]
        public CustomerDataModel() {
        }
        #endregion

        public override string ToString() {
            return Name ?? base.ToString();
        }
    }
}
