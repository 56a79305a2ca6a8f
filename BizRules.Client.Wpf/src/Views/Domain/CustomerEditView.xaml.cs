/*
 * WPF user control code-behind with no logic of its own beyond loading its markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace BizRules.Client.Wpf.Views.Domain
{
    /// <summary>
    /// Interaction logic for CustomerEditView.xaml
    /// </summary>
    public partial class CustomerEditView : System.Windows.Controls.UserControl
    {
        public CustomerEditView()
        {
            // Creates the elements declared in the markup; any code using named elements must run
            // after this.
            InitializeComponent();
        }
    }
}
