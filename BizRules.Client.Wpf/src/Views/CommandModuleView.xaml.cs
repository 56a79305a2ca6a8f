namespace BizRules.Client.Wpf.Views
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class CommandModuleView : UserControl
    {
        /// <summary>
        /// Only loads the XAML: the module name and its commands bind by x:Name.
        /// </summary>
        public CommandModuleView()
        {
            InitializeComponent();
        }
	}
}
