using System.Windows;
using System.Windows.Controls;

namespace BizRules.Client.Wpf.Views {
    public partial class CommandModuleListView : UserControl {
        /// <summary>
        /// Only loads the XAML: the command modules bind by x:Name to Items.
        /// </summary>
        public CommandModuleListView() {
            this.InitializeComponent();
        }
    }
}
