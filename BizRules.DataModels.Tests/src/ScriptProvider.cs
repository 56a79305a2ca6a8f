using System.Collections.Generic;

namespace BizRules.DataModels.Tests
{
	///
	/// Our one and only script provider
	///
	public class ScriptProvider : Aim.Scripting.ScriptProviderBase
	{
		///
		/// Find all of the script definitions and stick them in a list.
		public override IEnumerable<Aim.Scripting.IScriptDefinition> GetAllDefinitions()
		{
			// Every stored BizRuleDataModel is a script definition, so each module saved in a
			// test's Setup becomes visible to the script factory.
			return RepositoryProvider.Current.GetRepository<BizRuleDataModel>().GetAll();
		}
		
		///
		/// Every time we ask for a function, a new RuleHost is created.
		public override Aim.Scripting.IRuntimeExecuter CreateRuntimeExecuter()
		{
			// Each executer gets its own RuleHost, so host methods in scripts must not rely on
			// state kept between executers.
			return new RuleHost();
		}
	
	}

}
