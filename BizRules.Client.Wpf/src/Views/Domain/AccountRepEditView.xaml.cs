/*
 * Code-behind that only loads this view's XAML layout; no further behaviour is added here.
 */
using System.Windows.Controls;
using System.Windows;
using BizRules.DataModels;

namespace BizRules.Client.Wpf.Views.Domain {
    public partial class AccountRepEditView : UserControl {
        public AccountRepEditView() {
            this.InitializeComponent();
        }
    }
}
