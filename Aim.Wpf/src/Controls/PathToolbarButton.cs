namespace Aim.Wpf.Controls
{
    using System.Windows.Controls;

    /// <summary>
    /// A <see cref="PathButton"/> with the flat look of a tool bar button.
    /// </summary>
    public class PathToolbarButton : PathButton
    {
        public PathToolbarButton()
        {
            SetResourceReference(StyleProperty, ToolBar.ButtonStyleKey);
        }
    }
}
