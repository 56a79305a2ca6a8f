namespace BizRules.Client.Wpf
{
    using Aim.Scripting;
    using BizRules.DataModels;

    /// <summary>
    /// The client's script host: the executer of every business rule, reached in scripts as host.
    /// </summary>
    public class AppRuleHost : DefaultExecuter
    {
        /// <summary>
        /// A rule that does not catch its errors lets them reach the code that ran it, such as
        /// a save that a forwarded PossiblyDisallowEdits handler vetoes.
        /// </summary>
        protected override bool CatchErrors()
        {
            var rule = GetDefinition() as BizRuleDataModel;
            return null == rule || rule.CatchErrors;
        }
    }
}
