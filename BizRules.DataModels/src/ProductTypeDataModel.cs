/*
 * A named product category that ProductDataModel points to through ProductTypeId. Name is read and
 * written through DomainBase's Get and Set, and ToString shows the Name, or the base text when
 * Name is null.
 */
using System;
using Aim;

namespace BizRules.DataModels {
    [Serializable]
    [Label("Product Type")]
    public class ProductTypeDataModel : DomainBase {
        #region member fields...
        private string m_Name;
        #endregion

        

        #region properties...
        public string Name {
            get { return Get(m_Name, null); }
            set { Set( ref m_Name, value, "Name" ); }
        }
        #endregion

        #region constructors...
        [Obsolete( Constants.UseFactoryOrRepository )]
        public ProductTypeDataModel() {
        }
        #endregion

        public override string ToString() {
            return Name ?? base.ToString();
        }
    }
}
