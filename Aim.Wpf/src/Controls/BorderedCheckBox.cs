namespace Aim.Wpf.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// A check box drawn with a border.
    /// </summary>
    public class BorderedCheckBox : CheckBox
    {
        public BorderedCheckBox()
        {
            BorderBrush = SystemColors.ControlDarkBrush;
            BorderThickness = new Thickness(1);
        }
    }
}
