/*
 * Code-behind that only loads the toolbar's XAML; any behaviour comes from the markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace BizRules.Client.Wpf.Views.Domain {
    public partial class EditToolbarView : UserControl {
        public EditToolbarView() {
            this.InitializeComponent();
        }
    }
}
