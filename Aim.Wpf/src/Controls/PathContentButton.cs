/*
 * Shows the Data geometry to the left of content given in markup, by giving the button a
 * horizontal template; without both, it acts as a plain PathButton.
 */
namespace Aim.Wpf.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    /// <summary>
    /// A <see cref="PathButton"/> that shows its Data geometry beside its content.
    /// </summary>
    public class PathContentButton : PathButton
    {
        protected override void OnInitialized(System.EventArgs e)
        {
            // This check runs before base.OnInitialized, because the base fills an unset Content
            // with the path, which would then pass this check and show the geometry twice.
            if (null != Data && ReadLocalValue(ContentProperty) != DependencyProperty.UnsetValue)
            {
                var panel = new FrameworkElementFactory(typeof(StackPanel));
                panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
                var path = new FrameworkElementFactory(typeof(ContentPresenter));
                path.SetValue(ContentPresenter.ContentProperty, CreatePath());
                var content = new FrameworkElementFactory(typeof(ContentPresenter));
                // An empty Binding takes the template's data context, which is the button's
                // Content.
                content.SetBinding(ContentPresenter.ContentProperty, new Binding());
                panel.AppendChild(path);
                panel.AppendChild(content);
                ContentTemplate = new DataTemplate { VisualTree = panel };
            }
            base.OnInitialized(e);
        }
    }
}
