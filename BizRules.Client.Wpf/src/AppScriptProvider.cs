namespace BizRules.Client.Wpf
{
    using System.Collections.Generic;
    using Aim.Scripting;
    using BizRules.DataModels;

    /// <summary>
    /// The client's script provider: every stored business rule is a script definition, run by
    /// an <see cref="AppRuleHost"/>.
    /// </summary>
    public class AppScriptProvider : ScriptProviderBase
    {
        public override IEnumerable<IScriptDefinition> GetAllDefinitions()
        {
            return RepositoryProvider.Current.GetRepository<BizRuleDataModel>().GetAll();
        }

        public override IRuntimeExecuter CreateRuntimeExecuter()
        {
            return new AppRuleHost();
        }
    }
}
