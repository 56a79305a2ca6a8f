using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using BizRules.Client.Wpf.ViewModels.Domain;
using ICSharpCode.AvalonEdit;


namespace BizRules.Client.Wpf.Views.Domain
{
    /// <summary>
    /// Interaction logic for BizRuleEditView.xaml
    /// </summary>
    public partial class BizRuleEditView : System.Windows.Controls.UserControl
    {
        public BizRuleEditView()
        {
            // Caliburn.Micro binds by x:Name; DataModel_RunSequence binds DataModel.RunSequence,
            // and CommandsVm shows that property's view.
            InitializeComponent();
        }

        /// <summary>
        /// Shows the rule's script in the editor.
        /// </summary>
        private void ScriptsEditorLoaded(object sender, RoutedEventArgs e)
        {
            var editor = (TextEditor)sender;
            var vm = editor.DataContext as BizRuleEditViewModel;
            if (null != vm)
                editor.Text = vm.DataModel.Scripts ?? string.Empty;
        }

        /// <summary>
        /// Keeps the rule's script equal to the editor's text.
        /// </summary>
        private void ScriptsEditorTextChanged(object sender, EventArgs e)
        {
            var editor = (TextEditor)sender;
            var vm = editor.DataContext as BizRuleEditViewModel;
            if (null != vm)
                vm.DataModel.Scripts = editor.Text;
        }
    }
}
