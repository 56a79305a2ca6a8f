using System.Windows;
using System.Windows.Controls;

namespace BizRules.Client.Wpf.Views {
    public partial class CommandModuleListView : UserControl {
        /// <summary>
        /// Placeholder view with an empty grid; it has no content of its own.
        /// </summary>
        public CommandModuleListView() {
            this.InitializeComponent();
        }
    }
}
