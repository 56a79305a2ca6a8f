/*
 * Exercises the Aim helper library with one test per area: binary copies and files, string and
 * file encryption, password hashes, hierarchy ids, display names, resource messages, the login
 * facade, property sorting, event unsubscription and shared strings. Every test builds its own
 * inputs, so no test depends on another's state; they touch only temporary files, a fresh
 * temporary folder and one file in the working folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Principal;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Aim;
using Aim.Security;

namespace BizRules.DataModels.Tests
{
	///
	/// The Aim helpers
	///
	[TestClass]
	public class AimTests
	{
		[TestMethod]
		public void BinarySerializerCopiesAndFiles()
		{
			KeyName key = new KeyName("k1", "Outboard");
			// Copy must give a distinct instance that keeps the data, so a change to the copy
			// cannot reach key.
			KeyName copy = BinarySerializer.Copy(key);
			Assert.AreNotSame(key, copy);
			Assert.AreEqual("Outboard", copy.DisplayName);

			// ToFile returns the path it wrote, and that returned path, not the temp name, is what
			// FromFile reads back.
			string file = BinarySerializer.ToFile(key, Path.GetTempFileName());
			Assert.AreEqual("Outboard", BinarySerializer.FromFile<KeyName>(file).DisplayName);
		}

		[TestMethod]
		public void EncryptionRoundTrips()
		{
			const string salt = "c2FsdHk=";
			string secret = EncryptionHelper.Encrypt("Harbor Marine", salt, "pass");
			Assert.AreNotEqual("Harbor Marine", secret);
			Assert.AreEqual("Harbor Marine", EncryptionHelper.Decrypt(secret, salt, "pass"));
			// A wrong password gives an empty string here rather than an exception, unlike the
			// in-place unprotect below, which throws.
			Assert.AreEqual(string.Empty, EncryptionHelper.Decrypt(secret, salt, "wrong"));

			string clear = Path.GetTempFileName();
			File.WriteAllText(clear, "Harbor Marine");
			// The encrypted file goes beside the clear one under ENCRYPTED_EXT and decrypts into a
			// third file, ".back", so the clear original is never overwritten and can be compared.
			EncryptionHelper.EncryptFile(clear, clear + EncryptionHelper.ENCRYPTED_EXT, "pass");
			Assert.AreNotEqual("Harbor Marine", File.ReadAllText(clear + EncryptionHelper.ENCRYPTED_EXT));
			EncryptionHelper.DecryptFile(clear + EncryptionHelper.ENCRYPTED_EXT, clear + ".back", "pass");
			Assert.AreEqual("Harbor Marine", File.ReadAllText(clear + ".back"));

			// In place: a file of an earlier run in the working folder is left alone, and a wrong
			// password leaves nothing beside the file
			File.WriteAllText(Guid.Empty + ".txt", "kept");
			// A new GUID-named folder means Directory.GetFiles later sees only files this test
			// made.
			string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
			string sale = Path.Combine(folder, "sale.txt");
			File.WriteAllText(sale, "Harbor Marine");
			EncryptionHelper.ProtectFileInPlace(sale, "pass");
			Assert.AreEqual("kept", File.ReadAllText(Guid.Empty + ".txt"));
			// After the failed unprotect the folder must hold sale.txt alone, so a failure leaves
			// no temporary or partial file behind.
			Assert.Throws<CryptographicException>(() => EncryptionHelper.UnProtectFileInPlace(sale, "wrong"));
			CollectionAssert.AreEqual(new[] { sale }, Directory.GetFiles(folder));
			EncryptionHelper.UnProtectFileInPlace(sale, "pass");
			Assert.AreEqual("Harbor Marine", File.ReadAllText(sale));
		}

		[TestMethod]
		public void PasswordHashMatchesOnlyThePassword()
		{
			string salt = PasswordHelper.GenerateSalt();
			// The same salt must be passed to HashMatch; the match is case-sensitive, and a null
			// hash gives false rather than throwing.
			string hash = PasswordHelper.EncryptString("secret", salt);
			Assert.IsTrue(PasswordHelper.HashMatch(hash, salt, "secret"));
			Assert.IsFalse(PasswordHelper.HashMatch(hash, salt, "Secret"));
			Assert.IsFalse(PasswordHelper.HashMatch(null, salt, "secret"));
		}

		[TestMethod]
		public void HierarchyIdsJoinAndStartWith()
		{
			// Adding a string appends one dotted segment, From with several parts joins them with
			// dots, and a string on the left prepends, so both sides give Sales.Boats.Outboard.
			HierarchyId id = HierarchyId.From("Sales.Boats") + "Outboard";
			Assert.AreEqual("Sales.Boats.Outboard", id.ToString());
			Assert.AreEqual(id, "Sales" + HierarchyId.From("Boats", "Outboard"));
			Assert.IsTrue(id.StartsWith(HierarchyId.From("Sales.Boats")));
			Assert.IsFalse(id.StartsWith(HierarchyId.From("Sales.Parts")));
			Assert.IsFalse(HierarchyId.From("Sales").StartsWith(id));
		}

		[TestMethod]
		public void DisplayNamesComeFromLabelsOrNames()
		{
			// The first name comes from a label, since the class name differs; the others split
			// the name into words, show a generic argument in parentheses and drop an interface's
			// leading I.
			Assert.AreEqual("Sale Line Item", typeof(SaleProductDataModel).GetDisplayName());
			Assert.AreEqual("Poco Data Model", typeof(PocoDataModel).GetDisplayName());
			Assert.AreEqual("Repository (SaleDataModel)", typeof(Repository<SaleDataModel>).GetDisplayName());
			Assert.AreEqual("Repository", typeof(IRepository).GetDisplayName());
			Assert.AreEqual("Standard Discount Pct", typeof(CustomerDataModel).GetProperty("StandardDiscountPct").GetDisplayName());
		}

		[TestMethod]
		public void MessagesComeFromTheResources()
		{
			Assert.AreEqual("The object is not initialized.", new NotInitializedException().Message);
			// With a name and a method the message names both; without them a generic text is
			// used.
			Assert.AreEqual("ScriptFactory is not initialized. Initialize it with Initialize.",
				new NotInitializedException("ScriptFactory", "Initialize").Message);
			Assert.AreEqual("(None)", new EmptyItem().ToString());
		}

		[TestMethod]
		public void LoginFacadeStandsForItsPrincipal()
		{
			LoginFacade login = new LoginFacade(new GenericPrincipal(new GenericIdentity("monty"), new[] { "Sales" }));
			Assert.AreEqual("monty", login.ToString());
			Assert.IsTrue(login.IsInRole("Sales"));
			// ThrowsExactly fails on a derived exception type; ParamName is "value", the setter's
			// implicit parameter.
			Assert.AreEqual("value", Assert.ThrowsExactly<ArgumentNullException>(() => login.RealPrincipal = null).ParamName);
		}

		[TestMethod]
		public void PropertyComparerSortsNullsFirstAscending()
		{
			// The null Key checks null handling: ascending puts null first, and descending
			// reverses the whole order, so null ends last.
			List<KeyName> names = new List<KeyName> { new KeyName("b", "B"), new KeyName(null, "-"), new KeyName("a", "A") };
			names.Sort(new PropertyComparer<KeyName>(typeof(KeyName).GetProperty("Key"), ListSortDirection.Ascending));
			CollectionAssert.AreEqual(new[] { null, "a", "b" }, names.Select(x => x.Key).ToArray());
			names.Sort(new PropertyComparer<KeyName>(typeof(KeyName).GetProperty("Key"), ListSortDirection.Descending));
			CollectionAssert.AreEqual(new[] { "b", "a", null }, names.Select(x => x.Key).ToArray());
		}

		[TestMethod]
		public void UnsubscribeAllEmptiesTheCallersEvent()
		{
			EventHandler handler = (s, e) => { };
			handler += (s, e) => { };
			EventHandler<InfoEventArgs> inform = (s, e) => { };
			// Passing by ref lets UnsubscribeAll set the caller's variable itself to null, for the
			// two-subscriber plain handler and the generic one alike.
			EventHelper.UnsubscribeAll(ref handler);
			EventHelper.UnsubscribeAll(ref inform);
			Assert.IsNull(handler);
			Assert.IsNull(inform);
		}

		[TestMethod]
		public void StringReferenceSharesEqualStrings()
		{
			string first = new string('x', 3);
			// new string builds two distinct instances with equal content, and GetReference must
			// return one shared instance for both.
			Assert.AreSame(StringReference.GetReference(first), StringReference.GetReference(new string('x', 3)));
		}
	}
}
