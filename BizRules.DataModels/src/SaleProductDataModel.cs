/*
 * One line of a sale: it links a product to a sale by their ids and carries a price, quantity,
 * discount and optional serial number. OnPropertyChanged fills in defaults. Setting ProductId
 * copies the product's price, and setting SaleId copies the customer's standard discount, each
 * only while the target value is still zero. LineTotal works out the line amount from price,
 * quantity and the percentage discount, and SaleDataModel.TotalPrice adds these up.
 */
using System;
using System.ComponentModel;
using Aim;

namespace BizRules.DataModels {

    [Serializable]
    [Label("Sale Line Item")]
    public class SaleProductDataModel : DomainBase {
        #region member fields...
        private string m_SaleId;
        private string m_ProductId;
        private decimal m_Price;
        /// <summary>
        /// Quantity starts at 1, so a new line counts as one unit.
        /// </summary>
        private decimal m_Quantity = 1;
        private decimal m_DiscountPct;
        private string m_SerialNumber;
        private string m_Description;
        private Int32 m_Sequence;
        #endregion

        #region con/destructors...
        [Obsolete( Constants.UseFactoryOrRepository )]
        public SaleProductDataModel() {
        }
        #endregion

        #region parent overrides...
        protected override void OnPropertyChanged(PropertyChangedEventArgs e) {
            // Only a zero Price is replaced, so a price entered by hand survives a later product
            // change. When Product comes back null, Price stays zero.
            if ( e.PropertyName == "ProductId" && this.Price == 0 ) {
                ProductDataModel   product = this.Product;

                if ( null != product )
                    this.Price = product.Price;
            }
            // Same rule for the discount: a nonzero DiscountPct is kept, and both Sale and its
            // Customer have to resolve. Sale is read up to three times here, and each read is a
            // separate repository lookup.
            if ( e.PropertyName == "SaleId" && this.DiscountPct == 0 ) {
                if ( this.Sale != null && null != this.Sale.Customer )
                    this.DiscountPct = this.Sale.Customer.StandardDiscountPct;
            }
            // The base handler runs after the defaults have been applied.
            base.OnPropertyChanged(e);
        }
        #endregion
        
        #region properties...
        public string SaleId {
            get {
                return Get( m_SaleId, null );
            }
            set {
                Set( ref m_SaleId, value, "SaleId" );
            }
        }

        public SaleDataModel Sale {
            get {
                return RepositoryProvider.Current.GetRepository<SaleDataModel>().Find( SaleId );
            }
        }

        public string ProductId {
            get {
                return Get( m_ProductId, null );
            }
            set {
                Set( ref m_ProductId, value, "ProductId" );
            }
        }

        public ProductDataModel Product {
            get {
                return RepositoryProvider.Current.GetRepository<ProductDataModel>().Find( ProductId );
            }
        }

        public decimal Price {
            get {
                return Get( m_Price, null );
            }
            set {
                Set( ref m_Price, value, "Price" );
            }
        }

        public decimal DiscountPct {
            get {
                return Get( m_DiscountPct, null );
            }
            set {
                Set( ref m_DiscountPct, value, "DiscountPct" );
            }
        }
        
        public decimal Quantity {
            get {
                return Get( m_Quantity, null );
            }
            set {
                Set( ref m_Quantity, value, "Quantity" );
            }
        }

        public string SerialNumber {
            get {
                return Get( m_SerialNumber, null );
            }
            set {
                Set( ref m_SerialNumber, value, "SerialNumber" );
            }
        }

        public string Description {
            get {
                return Get( m_Description, null );
            }
            set {
                Set( ref m_Description, value, "Description" );
            }
        }

        public Int32 Sequence {
            get {
                return Get( m_Sequence, null );
            }
            set {
                Set( ref m_Sequence, value, "Sequence" );
            }
        }

        /// <summary>
        /// DiscountPct is in percent. With Price 10, Quantity 3 and DiscountPct 15, the result is
        /// 10 * 3 * (85 / 100) = 25.5, computed in decimal.
        /// </summary>
        public decimal LineTotal {
            get {
                return Price * Quantity * ((100 - DiscountPct) / 100);
            }
        }
        #endregion

    }
}
