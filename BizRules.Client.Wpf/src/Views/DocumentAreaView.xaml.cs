using System.Windows.Controls;

namespace BizRules.Client.Wpf.Views {
    public partial class DocumentAreaView : UserControl {
        /// <summary>
        /// The document area: one tab for each open list or edit screen.
        /// </summary>
        public DocumentAreaView() {
            this.InitializeComponent();
        }
    }
}
