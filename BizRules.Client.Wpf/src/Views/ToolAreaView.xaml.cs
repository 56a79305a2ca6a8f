using System.Windows.Controls;

namespace BizRules.Client.Wpf.Views {
    public partial class ToolAreaView : UserControl {
        /// <summary>
        /// A tool area: one tab for each tool panel, such as the commands or the command results.
        /// </summary>
        public ToolAreaView() {
            this.InitializeComponent();
        }
    }
}
