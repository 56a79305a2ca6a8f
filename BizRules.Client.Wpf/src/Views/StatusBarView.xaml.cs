/*
 * Code-behind for the status bar user control, which loads its XAML markup when constructed.
 */
using System.Windows.Controls;

namespace BizRules.Client.Wpf.Views {
    public partial class StatusBarView : UserControl {
        public StatusBarView() {
            InitializeComponent();
        }
    }
}
