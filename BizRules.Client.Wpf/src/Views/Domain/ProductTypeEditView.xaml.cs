/*
 * WPF user control code-behind: the constructor builds the markup's elements and nothing else
 * happens here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;


namespace BizRules.Client.Wpf.Views.Domain
{
    /// <summary>
    /// Interaction logic for ProductTypeEditView.xaml
    /// </summary>
    public partial class ProductTypeEditView : System.Windows.Controls.UserControl
    {
        public ProductTypeEditView()
        {
            // Named elements from the markup are null until this call creates them.
            InitializeComponent();
        }
    }
}
