namespace BizRules.Client.Wpf.Messages {
    using Aim.Scripting;

    /// <summary>
    /// A command has run and returned Result.
    /// </summary>
    public class CommandResultMessage {
        public PyFunction Function { get; set; }
        public object Result { get; set; }
    }
}
