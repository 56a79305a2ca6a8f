/*
 * Product record with a name, a description, a price, a MustBeSerialized flag and a product type
 * stored as ProductTypeId. The type is fetched through the current repository provider whenever
 * ProductType is read. SaleProductDataModel copies Price into a line item when that line's
 * ProductId is set while its own Price is still zero.
 */
using System;
using System.ComponentModel;
using Aim;

namespace BizRules.DataModels {

    [Serializable]
    [Label("Product")]
    public class ProductDataModel : DomainBase {
        #region member fields...
        private string m_Name;
        private string m_Description;
        private decimal m_Price;
        private string m_ProductTypeId;
        private bool m_MustBeSerialized;
        #endregion



        #region properties...
        public string Name {
            get { return Get(m_Name, null); }
            set { Set( ref m_Name, value, "Name" ); }
        }

        public string Description {
            get { return Get(m_Description, null); }
            set { Set( ref m_Description, value, "Description" ); }
        }

        /// <summary>
        /// Copied into a sale line only while that line's Price is zero, so changing this value
        /// later leaves existing lines untouched.
        /// </summary>
        public decimal Price {
            get { return Get(m_Price, null); }
            set { Set( ref m_Price, value, "Price" ); }
        }

        public string ProductTypeId {
            get { return Get(m_ProductTypeId, null); }
            set { Set( ref m_ProductTypeId, value, "ProductTypeId" ); }
        }

        public ProductTypeDataModel ProductType {
            get { return RepositoryProvider.Current.GetRepository<ProductTypeDataModel>().Find(ProductTypeId); }
        }
        
        public bool MustBeSerialized {
            get { return Get(m_MustBeSerialized, null); }
            set { Set( ref m_MustBeSerialized, value, "MustBeSerialized" ); }
        }
        #endregion

        #region constructors...
        [Obsolete( Constants.UseFactoryOrRepository )]
        public ProductDataModel() {
        }
        #endregion

        public override string ToString() {
            return Name ?? base.ToString();
        }
    }
}
