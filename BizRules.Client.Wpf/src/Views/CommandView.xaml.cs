/*
 * Code-behind for the command view that only loads its XAML markup.
 */
namespace BizRules.Client.Wpf.Views
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class CommandView : UserControl
    {
        public CommandView()
        {
            InitializeComponent();
        }
    }
}
