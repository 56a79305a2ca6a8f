/*
 * Code-behind for the shell window, whose constructor just loads its XAML through
 * InitializeComponent.
 */
using System.Windows;

namespace BizRules.Client.Wpf.Views {
    public partial class ShellView : Window {
        public ShellView() {
            InitializeComponent();
        }
    }
}
