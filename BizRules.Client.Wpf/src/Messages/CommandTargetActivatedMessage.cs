namespace BizRules.Client.Wpf.Messages {
    using System;

    /// <summary>
    /// A record or list became the target of the commands; CommandTarget reads it when called.
    /// </summary>
    public class CommandTargetActivatedMessage {
        public CommandTargetActivatedMessage(Func<object> commandTarget) {
            CommandTarget = commandTarget;
        }

        public Func<object> CommandTarget { get; private set; }
    }
}
