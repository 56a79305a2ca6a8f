/*
 * Code-behind of a WPF user control that adds no behavior of its own beyond its markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;


namespace BizRules.Client.Wpf.Views.Domain
{
    /// <summary>
    /// Interaction logic for SaleEditView.xaml
    /// </summary>
    public partial class SaleEditView : System.Windows.Controls.UserControl
    {
        public SaleEditView()
        {
            // Builds the elements declared in the markup; code using those elements must follow
            // this call.
            InitializeComponent();
        }
    }
}
