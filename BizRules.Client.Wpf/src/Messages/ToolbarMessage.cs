namespace BizRules.Client.Wpf.Messages {
    using System;

    /// <summary>
    /// A toolbar request to the shell; a ShowList request names the listed type in ListType.
    /// </summary>
    public class ToolbarMessage {
        public ToolbarMessage(ToolAction action) {
            Action = action;
        }

        public ToolAction Action { get; private set; }
        public Type ListType { get; set; }
    }
}
