/*
 * Code-behind for the command result view, whose constructor only loads the XAML markup.
 */
namespace BizRules.Client.Wpf.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using Aim;

    public partial class CommandResultView : UserControl
    {
        public CommandResultView()
        {
            InitializeComponent();
        }
    }
}
