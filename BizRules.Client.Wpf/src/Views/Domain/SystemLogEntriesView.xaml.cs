/*
 * Loads the log-entry grid and, outside the designer, hooks its column auto-generation so the
 * handler can drop one column.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using BizRules.DataModels;

namespace BizRules.Client.Wpf.Views.Domain {
    public partial class SystemLogEntriesView : UserControl {
        /// <summary>
        /// Grid of log entries; like sale items, it hides the Sequence property.
        /// </summary>
        public SystemLogEntriesView() {
            this.InitializeComponent();
            // In design mode the handler is never attached.
            if (DesignerProperties.GetIsInDesignMode(this)) return;

            this.ItemsView.AutoGeneratingColumn += DG_AutoGeneratingColumn;
        }
        void DG_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e) {
            var pd = (PropertyDescriptor)e.PropertyDescriptor;
            // Setting Cancel skips that column; the name match is exact and case-sensitive.
            if (pd.Name == "Sequence") e.Cancel = true;
        }
    }
}
