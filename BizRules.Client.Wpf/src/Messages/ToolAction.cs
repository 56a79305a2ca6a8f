/*
 * Lists two tool actions: showing the commands panel or showing a list.
 */
namespace BizRules.Client.Wpf.Messages {
    using Caliburn.Micro;

    public enum ToolAction {
        ShowCommandsPanel,
        ShowList,
    }
}
