namespace BizRules.Client.Wpf.Views
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class CommandModuleView : UserControl
    {
        /// <summary>
        /// Only loads the XAML. The view is an empty grid with no named parts to bind.
        /// </summary>
        public CommandModuleView()
        {
            InitializeComponent();
        }
	}
}
