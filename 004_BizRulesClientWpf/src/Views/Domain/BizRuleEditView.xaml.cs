using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;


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
    }
}
