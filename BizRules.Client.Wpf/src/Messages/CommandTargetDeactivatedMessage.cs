namespace BizRules.Client.Wpf.Messages {
    /// <summary>
    /// The commands have no target any more.
    /// </summary>
    public class CommandTargetDeactivatedMessage {
    }
}
