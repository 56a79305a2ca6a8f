/*
 * Code-behind that only loads the XAML, adding no behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace BizRules.Client.Wpf.Views {
    public partial class EmptyView : UserControl {
        public EmptyView() {
            this.InitializeComponent();
        }
    }
}
