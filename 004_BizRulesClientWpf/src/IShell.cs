using BizRules.Client.Wpf.ViewModels;

namespace BizRules.Client.Wpf {
    /// <summary>
    /// The shell exposes fixed areas; ShellView.xaml names only Toolbar and Status, so other areas
    /// have no view host.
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
