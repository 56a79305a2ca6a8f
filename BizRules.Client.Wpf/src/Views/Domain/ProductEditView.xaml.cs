/*
 * Code-behind for a WPF user control whose only work is building its view from markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;


namespace BizRules.Client.Wpf.Views.Domain
{
    /// <summary>
    /// Interaction logic for ProductEditView.xaml
    /// </summary>
    public partial class ProductEditView : System.Windows.Controls.UserControl
    {
        public ProductEditView()
        {
            // Loads the markup's elements, so any code added to this constructor belongs after the
            // call.
            InitializeComponent();
        }
    }
}
