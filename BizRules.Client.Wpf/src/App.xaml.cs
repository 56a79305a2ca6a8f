using System.Windows;

namespace BizRules.Client.Wpf {
    public partial class App : Application {
    }
}
