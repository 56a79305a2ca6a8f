using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.ComponentModel;

namespace BizRules.Client.Wpf.Views.Domain
{
    /// <summary>
    /// Interaction logic for BizRuleCmdsView.xaml
    /// </summary>
    public partial class BizRuleCmdsView : System.Windows.Controls.UserControl
    {
        public BizRuleCmdsView()
        {
            InitializeComponent();

            // At design time the handler stays unattached, so every column is generated.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            CmdsView.AutoGeneratingColumn += new EventHandler<DataGridAutoGeneratingColumnEventArgs>(DG_AutoGeneratingColumn);
        }


        private void DG_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            PropertyDescriptor propertyDescriptor = (PropertyDescriptor)e.PropertyDescriptor;
            // Exact, case-sensitive match on the property name; renaming Sequence makes its column
            // reappear. Function has its own column, which offers the script's functions.
            if (propertyDescriptor.Name == "Sequence" || propertyDescriptor.Name == "Function")
                e.Cancel = true;
        }
    }
}
