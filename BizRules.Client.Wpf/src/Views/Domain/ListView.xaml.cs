using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using BizRules.DataModels;

namespace BizRules.Client.Wpf.Views.Domain {
    public partial class ListView : UserControl {
        public ListView() {
            this.InitializeComponent();
        }
        protected override void OnInitialized(EventArgs e) {
            base.OnInitialized(e);
            // In design mode no handler is attached, so every column is generated there.
            if (DesignerProperties.GetIsInDesignMode(this)) return;

            this.DataView.AutoGeneratingColumn += DG_AutoGeneratingColumn;
        }
        void DG_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e) {
            var pd = (PropertyDescriptor)e.PropertyDescriptor;
            // Scripts is hidden by exact, case-sensitive name whatever its type.
            if (pd.Name == "Scripts") e.Cancel = true;
            // Hides any collection of DomainBase items; covariance means an IEnumerable of a
            // derived type matches as well.
            if (typeof(System.Collections.Generic.IEnumerable<DomainBase>).IsAssignableFrom(pd.PropertyType)) e.Cancel = true;
        }
    }
}
