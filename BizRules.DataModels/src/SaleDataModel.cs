/*
 * A sale header: number, date, customer, promo code, notes and an owned list of line items. The
 * customer is stored only as CustomerId and fetched from the current repository provider whenever
 * Customer is read. TotalPrice is not stored. It sums LineTotal over LineItems at each read, so it
 * reflects the current price, quantity and discount of every line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Aim;

namespace BizRules.DataModels {
    [Serializable]
    [Label("Sale")]
    public class SaleDataModel : DomainBase {
        #region member fields...
        private string m_SaleNumber;
        /// <summary>
        /// Set to local DateTime.Now when the object is constructed.
        /// </summary>
        private DateTime m_DateOfSale = DateTime.Now;
        private string m_CustomerId;
        private string m_PromoCode;
        private string m_Notes;
        /// <summary>
        /// Created by the current ChildCollectionFactory at construction.
        /// </summary>
        private ICollection<SaleProductDataModel> m_LineItems = ChildCollectionFactory.Current.CreateCollection<SaleProductDataModel>();
        #endregion



        #region properties...
        public string SaleNumber {
            get { return Get(m_SaleNumber, null); }
            set { Set( ref m_SaleNumber, value, "SaleNumber" ); }
        }

        public DateTime DateOfSale {
            get { return Get(m_DateOfSale, null); }
            set { Set( ref m_DateOfSale, value, "DateOfSale" ); }
        }
        
        public string CustomerId {
            get { return Get(m_CustomerId, null); }
            set { Set( ref m_CustomerId, value, "CustomerId" ); }
        }

        public CustomerDataModel Customer {
            get { return RepositoryProvider.Current.GetRepository<CustomerDataModel>().Find(CustomerId); }
        }

        public string PromoCode {
            get { return Get(m_PromoCode, null); }
            set { Set( ref m_PromoCode, value, "PromoCode" ); }
        }
        
        public string Notes {
            get { return Get(m_Notes, null); }
            set { Set( ref m_Notes, value, "Notes" ); }
        }

        public ICollection<SaleProductDataModel> LineItems {
            get { return Get(m_LineItems, null); }
            set { Set( ref m_LineItems, value, "LineItems" ); }
        }

        /// <summary>
        /// An empty LineItems gives 0; two lines of 25.5 and 10 give 35.5.
        /// </summary>
        public decimal TotalPrice {
            get { return LineItems.Sum(x => x.LineTotal); }
        }
        #endregion
        
        #region constructors...
        [Obsolete( Constants.UseFactoryOrRepository )]
        public SaleDataModel() {
        }
        #endregion

        public override string ToString() {
            // Uses SaleNumber, so a sale without a number shows the base text.
            return SaleNumber ?? base.ToString();
        }
    }
}
