/*
 * Checks, against a fresh in-memory store, that a sale line item takes its product's price and its
 * customer's standard discount, that its line total follows from them, that a price set by hand is
 * kept, and that a sale adds up its items. It also checks that the system log named Application is
 * created on the first lookup and reused after that.
 */
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Aim.Scripting;

namespace BizRules.DataModels.Tests
{
	///
	/// Line item pricing, totals and the system log
	///
	[TestClass]
	public class SalesRulesTests
	{
		[TestInitialize]
		public void Setup()
		{
			// A fresh store holds no rules, so no script changes the prices here.
			RepositoryProvider.Current = new ListRepositoryProvider();
			// The script factory is initialized again with a plain ScriptProvider before every
			// test, so no executer built in an earlier test is reused.
			ScriptFactory.Current.Initialize(() => new ScriptProvider(), null);
		}

		[TestMethod]
		public void LineItemsTakePriceAndDiscountAndAddUp()
		{
			RepositoryProvider provider = RepositoryProvider.Current;
			CustomerDataModel customer = provider.GetRepository<CustomerDataModel>().Create();
			customer.StandardDiscountPct = 10;
			SaleDataModel sale = provider.GetRepository<SaleDataModel>().Create();
			sale.CustomerId = customer.Id;
			ProductDataModel product = provider.GetRepository<ProductDataModel>().Create();
			product.Price = 50;

			Repository<SaleProductDataModel> itemRepo = provider.GetRepository<SaleProductDataModel>();
			SaleProductDataModel item = itemRepo.Create();
			item.Quantity = 2;
			item.ProductId = product.Id;
			item.SaleId = sale.Id;
			Assert.AreEqual(50M, item.Price);
			Assert.AreEqual(10M, item.DiscountPct);
			// 2 units at 50 come to 100, and 10 percent off leaves 90.
			Assert.AreEqual(90M, item.LineTotal);

			SaleProductDataModel priced = itemRepo.Create();
			// The price is set before ProductId, and the assert below expects the product link to
			// leave it at 20.
			priced.Price = 20;
			priced.ProductId = product.Id;
			Assert.AreEqual(20M, priced.Price);

			sale.LineItems.Add(item);
			sale.LineItems.Add(priced);
			// 90 from the first item plus 20 from the second gives 110, even though the second
			// item has no quantity or sale set.
			Assert.AreEqual(110M, sale.TotalPrice);
		}

		[TestMethod]
		public void FindByNameCreatesTheApplicationLogOnce()
		{
			// A null name is expected to resolve to the Application log; a second lookup by name
			// returns the same instance and stores no second log.
			SystemLogDataModel log = SystemLogDataModel.FindByName(null);
			Assert.AreEqual("Application", log.Name);
			Assert.AreSame(log, SystemLogDataModel.FindByName("Application"));
			Assert.AreEqual(1, RepositoryProvider.Current.GetRepository<SystemLogDataModel>().GetAll().Count());
		}
	}
}
