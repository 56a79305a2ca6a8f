using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.ComponentModel;
using BizRules.DataModels;

namespace BizRules.Client.Wpf.Views.Domain {
    public partial class SaleItemsView : UserControl {
        public SaleItemsView() {
            this.InitializeComponent();
            // In design mode this returns before the handler is attached, so every generated
            // column shows there.
            if (DesignerProperties.GetIsInDesignMode(this)) return;

            this.ItemsView.AutoGeneratingColumn += DG_AutoGeneratingColumn;
        }
        void DG_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e) {
            var pd = (PropertyDescriptor)e.PropertyDescriptor;
            // Matching is by exact, case-sensitive property name.
            if (pd.Name == "Sequence") e.Cancel = true;
        }
    }
}
