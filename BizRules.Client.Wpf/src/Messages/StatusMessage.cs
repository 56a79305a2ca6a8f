namespace BizRules.Client.Wpf.Messages {
    /// <summary>
    /// A text for the status bar.
    /// </summary>
    public class StatusMessage {
        public StatusMessage(string text) {
            Text = text;
        }

        public string Text { get; private set; }
    }
}
