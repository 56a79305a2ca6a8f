/*
 * Checks two repository providers: the binary file one, which keeps items and key state under a
 * Data folder so a new provider reads what an earlier one saved, and the list one, which keeps
 * items in memory. Tests build fresh providers to see only what reached disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace BizRules.DataModels.Tests
{
	///
	/// The in-memory and the file-backed repositories
	///
	[TestClass]
	public class RepositoryTests
	{
		private static Repository<ProductTypeDataModel> FreshFileRepository()
		{
			return new BinaryFileRepositoryProvider().GetRepository<ProductTypeDataModel>();
		}

		[TestMethod]
		public void FileRepositoryKeepsItemsAndKeysInItsFiles()
		{
			// On Windows the repository writes into the Data folder, which must exist.
			Directory.CreateDirectory("Data");
			Repository<ProductTypeDataModel> repo = FreshFileRepository();
			ProductTypeDataModel type = repo.Create();
			type.Name = "Outboard";
			// Creating an item already writes its id to _keys.txt; Find returns the cached
			// instance, while a fresh repository's Get gives null because nothing is in the items
			// file before Save.
			Assert.AreEqual(File.ReadAllText(@"Data\_keys.txt"), type.Id);
			Assert.AreSame(type, repo.Find(type.Id));
			Assert.IsNull(FreshFileRepository().Get(type.Id));

			repo.Save(type);
			Repository<ProductTypeDataModel> fresh = FreshFileRepository();
			Assert.AreEqual("Outboard", fresh.Get(type.Id).Name);

			fresh.Delete(fresh.Get(type.Id));
			Assert.IsNull(FreshFileRepository().Get(type.Id));
		}

		[TestMethod]
		public void FailedFileSaveLeavesItemsNotifying()
		{
			Directory.CreateDirectory("Data");
			// A folder where the items file belongs makes the write fail.
			string itemsFile = string.Format(@"Data\{0}.bin", typeof(AccountRepDataModel).FullName);
			// A directory at the items file path makes the write throw; the finally removes it so
			// later runs can write there.
			Directory.CreateDirectory(itemsFile);
			try
			{
				Repository<AccountRepDataModel> repo = new BinaryFileRepositoryProvider().GetRepository<AccountRepDataModel>();
				AccountRepDataModel rep = repo.Create();
				Assert.Throws<Exception>(() => repo.Save(rep));

				bool notified = false;
				// Even after a failed save the item still raises PropertyChanged.
				rep.PropertyChanged += (s, e) => notified = true;
				rep.Name = "Monty";
				Assert.IsTrue(notified);
			}
			finally
			{
				Directory.Delete(itemsFile);
			}
		}

		[TestMethod]
		public void ListRepositoryCountsIdsDownAndInforms()
		{
			Repository<ProductTypeDataModel> repo = new ListRepositoryProvider().GetRepository<ProductTypeDataModel>();
			ProductTypeDataModel type = repo.Create();
			// Ids count down as negative strings: the first Create gives "-2" and the next "-3".
			Assert.AreEqual("-2", type.Id);
			Assert.AreEqual("-3", repo.Create().Id);

			List<string> notices = new List<string>();
			type.Inform += (s, e) => notices.Add(e.Info);
			repo.Save(type);
			Assert.AreSame(type, repo.GetAll().Single());
			repo.Delete(type);
			Assert.IsFalse(repo.GetAll().Any());
			// Save and Delete each raise Inform before and after, in this order.
			CollectionAssert.AreEqual(new[] { "Saving", "Saved", "Deleting", "Deleted" }, notices);
		}
	}
}
