/*
 * Checks that an unregistered key gives a provider that hands back the items it gets, and that a
 * registered provider is found by its key.
 */
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using BizRules.Service;

namespace BizRules.DataModels.Tests
{
	///
	/// Integration providers by key
	///
	[TestClass]
	public class ServiceTests
	{
		[TestMethod]
		public void IntegrationProvidersAreFoundByKey()
		{
			string[] items = { "sale 1", "sale 2" };
			CollectionAssert.AreEqual(items, IntegrationProvider.Get("not registered").Integrate(items).Result.ToArray());

			IntegrationProvider.Register("succeed", AlwaysSucceedIntegrationProvider.Instance);
			Assert.AreSame(AlwaysSucceedIntegrationProvider.Instance, IntegrationProvider.Get("succeed"));
			// The registered provider is expected to return no items.
			Assert.IsFalse(IntegrationProvider.Get("succeed").Integrate(items).Result.Any());
		}
	}
}
