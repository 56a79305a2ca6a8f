namespace Aim.Wpf.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Shapes;

    /// <summary>
    /// A button that shows the vector geometry in Data; without Data and content it shows its
    /// ToolTip, or else its name, as text.
    /// </summary>
    public class PathButton : Button
    {
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(Geometry), typeof(PathButton));

        /// <summary>
        /// The geometry the button shows.
        /// </summary>
        public Geometry Data
        {
            get { return (Geometry)GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        /// <summary>
        /// The geometry as a shape painted in the button's foreground.
        /// </summary>
        protected Path CreatePath()
        {
            var path = new Path { Data = Data, Stretch = Stretch.Uniform, Width = 16, Height = 16 };
            path.SetBinding(Shape.FillProperty, new System.Windows.Data.Binding("Foreground") { Source = this });
            return path;
        }

        /// <summary>
        /// Runs once the markup has set Data, ToolTip and Content; content or a binding given
        /// there is kept.
        /// </summary>
        protected override void OnInitialized(System.EventArgs e)
        {
            base.OnInitialized(e);
            if (ReadLocalValue(ContentProperty) == DependencyProperty.UnsetValue)
                Content = null != Data ? (object)CreatePath() : ToolTip ?? Name;
        }
    }
}
