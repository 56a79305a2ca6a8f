using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Aim;
using Aim.Scripting;

namespace BizRules.DataModels.Tests
{
	///
	/// Ensure that event handlers are hooking up
	///
	[TestClass]
	public class EventTests
	{
		private const string PROMO_CODE = "JULY";

		///
		/// Called before each test
		///
		[TestInitialize]
		public void Setup()
		{
			// Must come before saving modules, as in the command tests, so event scripts resolve
			// through ScriptProvider.
			ScriptFactory.Current.Initialize(() => new ScriptProvider(), null);

			RepositoryProvider provider = RepositoryProvider.Current;		
			
			//
			// we need some products to work with...
			//
			Repository<ProductDataModel> productRepo = provider.GetRepository<ProductDataModel>();
			ProductDataModel product = productRepo.Create();
			product.Name = "Marbles";
			product.Price = 1M;
			productRepo.Save(product);
			
			product = productRepo.Create();
			product.Name = "Jacks";
			product.Price = 10M;
			productRepo.Save(product);
			
			product = productRepo.Create();
			product.Name = "Spam";
			product.Price = 5M;
			productRepo.Save(product);

			product = productRepo.Create();
			product.Name = "Eggs";
			product.Price = 4.50M;
			productRepo.Save(product);

			//
			// We'll put event handlers in two modules
			//
			Repository<BizRuleDataModel> moduleRepo = provider.GetRepository<BizRuleDataModel>();
			BizRuleDataModel module = moduleRepo.Create();
			module.Name = "Forwarded Events";
			// This module's handlers attach to ForwardedEvents, and onInform writes e.Info into
			// the forwarded e.Item.
			module.TypeKey = ScriptFactory.Current.CreateTypeKey(typeof(ForwardedEvents));
			module.Scripts =
@"

##
## Got an Inform event via ForwardedEvents. e.Item will have a reference
## to the forwarded object that we want to work with.
##
def onInform(sender, e):
	e.Item.Something = e.Info

";
			moduleRepo.Save(module);

			module = moduleRepo.Create();
			module.Name = "Sale Events";
			// The Sale Events script handles property changes, saves, deserialization and
			// SomeEvent on each SaleDataModel.
			module.TypeKey = ScriptFactory.Current.CreateTypeKey(typeof(SaleDataModel));
			module.Scripts =
@"

##
## Something happened. Set the Notes property so we know
## this was called.
##
def onSomeEvent(sender, e):
	sender.Notes = 'Hello'

##
## Give everyone the promo, we're feeling generous
##
def onPropertyChanged(sender, e):
	if e.PropertyName == 'SaleNumber':
		sender.PromoCode = 'JULY'

##
## Do the JULY promo, 10% off
##
def onInform(sender, e):
	if e.Info == 'Saving':
		if sender.PromoCode and sender.PromoCode.lower() == 'july':
			for item in sender.LineItems:
				product = item.Product
				if product:
					item.DiscountPct = 10
		else:
			for item in sender.LineItems:
				product = item.Product
				if product:
					item.DiscountPct = 0

##
## Do something that is impossible without script handlers!
##
def onDeserialized(sender, e):
	sender.PromoCode = None

";
			moduleRepo.Save(module);
		}

		///
		/// Simple test of forwarding events
		///
		[TestMethod]
		public void PocoCanHookToScriptEventsViaForwarding()
		{
			string expectedSomething = "Hello";
			
			PocoDataModel userObj = new PocoDataModel();
			ForwardedEvents fe = new ForwardedEvents();
			// The forwarded object is the POCO itself, so the script sets userObj.Something to the
			// info string.
			fe.RaiseInform(userObj, expectedSomething);
			
			Assert.IsNotNull(userObj.Something);
			Assert.AreEqual(userObj.Something, expectedSomething);
		}

		///
		/// Ensure that dynamic handlers go away properly. They can contain pointers
		/// to dynamic methods, so rembering to remove them is important. Failure to
		/// remove them results in a core dump when running Python. 
		///
		[TestMethod]
		public void DynamicHandlersAreProperlyRemoved()
		{
			Repository<SaleDataModel> repo = RepositoryProvider.Current.GetRepository<SaleDataModel>();
			SaleDataModel sale = repo.Create();
			sale.RaiseSomeEvent();
			Assert.IsNotNull(sale.Notes);
			// The handler has run (Notes got set), yet no handlers remain attached after the
			// event.
			Assert.AreEqual(sale.GetSomeEventHandlerCount(), 0);
		}

		///
		/// Sale scripts have an onPropertyChanged method defined. It should set the promo code
		/// on the sale.
		///
		[TestMethod]
		public void ScriptRecognizesPropertyChange()
		{
			Repository<SaleDataModel> repo = RepositoryProvider.Current.GetRepository<SaleDataModel>();
			SaleDataModel sale = repo.Create();
			// Setting SaleNumber fires onPropertyChanged, which sets PromoCode to JULY.
			sale.SaleNumber = "123";
			Assert.AreEqual(sale.PromoCode, PROMO_CODE);
		}

		///
		/// Again, sales scripts have an onInform method. When the sale is being saved
		/// we'll set pricing appropriately for the promotion...
		///
		[TestMethod]
		public void SavingSaleSetsPromoPricing()
		{
			Repository<SaleDataModel> repo = RepositoryProvider.Current.GetRepository<SaleDataModel>();
			SaleDataModel sale = repo.Create();
			sale.SaleNumber = "456";
			Assert.AreEqual(sale.PromoCode, PROMO_CODE);
			
			Repository<ProductDataModel> productRepo = RepositoryProvider.Current.GetRepository<ProductDataModel>();
			ProductDataModel marbles = productRepo.GetAll().FirstOrDefault(x => x.Name == "Marbles");
			ProductDataModel jacks = productRepo.GetAll().FirstOrDefault(x => x.Name == "Jacks");

			//
			// We'll add some orders. The line item saves will go to the database, but the
			// Sale is a new one so it won't get saved.
			//
			Repository<SaleProductDataModel> itemRepo = RepositoryProvider.Current.GetRepository<SaleProductDataModel>();
			SaleProductDataModel item = itemRepo.Create();
			item.SaleId = sale.Id;
			item.ProductId = marbles.Id;
			item.Sequence = 0;
			// Marbles costs 1 and Jacks costs 10; they are the products the discount is applied
			// to.
			sale.LineItems.Add(item);
			item = itemRepo.Create();
			item.SaleId = sale.Id;
			item.ProductId = jacks.Id;
			item.Sequence = 1;
			sale.LineItems.Add(item);

			//
			// Save the sale. Pricing will be done, then we'll check that the
			// total is the expected 10% off.
			//
			repo.Save(sale);
			decimal fullPrice = marbles.Price + jacks.Price;
			// (1 + 10) * 0.9 = 9.9 is the expected total.
			Assert.AreEqual(fullPrice * .9M, sale.TotalPrice);

			//
			// Ensure that if we clear the JULY promo, the total comes back
			// to normal.
			//
			sale.PromoCode = "NONE";
			repo.Save(sale);
			Assert.AreEqual(fullPrice, sale.TotalPrice);
		}

		///
		/// IDbObject types implement ISerializable. In all cases we've looked at thus 
		/// far though, the entire object is being serialized -- no special code gets
		/// invoked to do the serialization. Deserialization, on the other hand, is
		/// different. In the serialization ctoru, we created the IDbObject from info
		/// being hoisted out of the SerializationInfo structure. After the deserialization
		/// event is raised. For the Sale type, sales scripts have a method called
		/// onDeserialized. We hook that up to deserializationEvent.OnDeserialization.
		///
		/// This test isn't to verify that deserialization works okay -- the BinaryFormatter
		/// can do the job nicely. It's the ability to hook into the process with script
		/// methods that this test exercises. In this case, the discounted promo price is
		/// not what Bob expected....
		[TestMethod]
		public void SomethingImpossibleLikeDeserializationEvents()
		{
			Repository<SaleDataModel> repo = RepositoryProvider.Current.GetRepository<SaleDataModel>();
			SaleDataModel sale = repo.Create();
			sale.SaleNumber = "789";
			Assert.IsTrue(ObjectHelper.IsNotNil(sale.PromoCode));

			// The binary copy raises the deserialized event on the copy, and the script sets
			// PromoCode to None there, while the original keeps JULY.
			SaleDataModel copy = BinarySerializer.Copy(sale);
			Assert.IsTrue(ObjectHelper.IsNil(copy.PromoCode));
		}
	}
}
