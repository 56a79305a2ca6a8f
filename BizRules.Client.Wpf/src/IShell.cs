using BizRules.Client.Wpf.ViewModels;

namespace BizRules.Client.Wpf {
    /// <summary>
    /// The shell exposes fixed areas, each hosted in ShellView.xaml by the control of its name.
    /// </summary>
    public interface IShell {
        ShellToolbarViewModel Toolbar { get; }
        ScreenAreaViewModel Documents { get; }
        ScreenAreaViewModel LeftTools { get; }
        ScreenAreaViewModel RightTools { get; }
        ScreenAreaViewModel BottomTools { get; }
        StatusBarViewModel Status { get; }
    }
}
