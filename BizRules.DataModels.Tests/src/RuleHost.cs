using Aim.Scripting;
using BizRules.DataModels.Tests.Res;

namespace BizRules.DataModels.Tests
{
	///
	/// Provide some custom stuff for testing
	///
	public class RuleHost : DefaultExecuter
	{
		///
		/// Something that is impossible to do with Python math...
		[ScriptMethod(typeof(Descriptions), "SomethingComplicated")]
		public int do_something_complicated(int x, int y)
		{
			// Adds the two arguments, so cmdDoThis(2, 2) returns 4 and cmdDoThis(3, 3) returns 6,
			// as the command tests expect.
			return x + y;
		}
	}
}
