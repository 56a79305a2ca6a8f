/*
 * Code-behind that only loads the toolbar's XAML; any behaviour comes from the markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace BizRules.Client.Wpf.Views {
    public partial class ShellToolbarView : UserControl {
        public ShellToolbarView() {
            this.InitializeComponent();
        }
    }
}
