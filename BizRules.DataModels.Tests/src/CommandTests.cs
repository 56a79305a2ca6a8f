/*
 * Tests that scripted commands stored in business-rule modules can be parsed into functions and
 * run through a script executer. Setup runs before each test: it initializes the script factory,
 * saves an account rep and two customers, and saves a "General Commands" module with a stored
 * command bound to cmdDoThis. It also saves a "Sale Commands" module typed to SaleDataModel whose
 * cmdSendMail emails the sale's customer. Tests find modules by name, get an executer from the
 * factory, and call script functions by name with a target object and arguments.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Aim.Scripting;
using BizRules.Service;
using System.Linq;

namespace BizRules.DataModels.Tests
{
	///
	/// Verify that commands written in scripting languages can work
	///
	[TestClass]
	public class CommandTests
	{
		/// <summary>
		/// Must equal the module.Name set in Setup, because the tests find this module with
		/// FindByModuleName.
		/// </summary>
		private const string MODULE_NAME = "General Commands";
		/// <summary>
		/// Links the stored command's CommandName to the lookups in RunStoredCommand and
		/// CorrectlyBuildsPyFunction.
		/// </summary>
		private const string CMD_NAME = "Do Something Complicated";

		///
		/// Called before each test
		///
		[TestInitialize]
		public void Setup()
		{
			// Has to run before CreateTypeKey and FindExecuter are used. ScriptProvider reads
			// module definitions from the repository and returns a new RuleHost executer each
			// time, which gives the scripts their host methods.
			ScriptFactory.Current.Initialize(() => new ScriptProvider(), null);

			RepositoryProvider provider = RepositoryProvider.Current;		
			
			//
			// We need a sales rep
			//
			Repository<AccountRepDataModel> accountRepRepo = provider.GetRepository<AccountRepDataModel>();
			AccountRepDataModel accountRep = accountRepRepo.Create();
			accountRep.Name = "Monty";
			accountRep.Email = "account.rep@company.example";
			accountRepRepo.Save(accountRep);

			//
			// Two customers associated with the rep
			//
			Repository<CustomerDataModel> customerRepo = provider.GetRepository<CustomerDataModel>();
			CustomerDataModel cust = customerRepo.Create();
			cust.Name = "Bob";
			// Only Bob is linked to the rep and given an email, so cmdSendMail can reach the rep's
			// address for his sales.
			cust.AccountRepId = accountRep.Id;
			cust.Email = "customer1@customer.example";
			customerRepo.Save(cust);
			
			// Suzy has no Email, so cmdSendMail returns False for her sales, as
			// ExternalDllIsCallable expects.
			cust = customerRepo.Create();
			cust.Name = "Suzy";
			customerRepo.Save(cust);

			//
			// We'll put two commands in a module
			//
			Repository<BizRuleDataModel> moduleRepo = provider.GetRepository<BizRuleDataModel>();
			BizRuleDataModel module = moduleRepo.Create();
			module.Name = MODULE_NAME;
			module.Scripts =
@"

##
## We didn't want to put the complex logic in our Python code, so we
## created a host method (in RuleHost) that can be called.
##
def cmdDoThis(intX, intY):
	return host.do_something_complicated(intX, intY)

##
## Just an empty method.
##
def cmdEmpty():
	pass

";
			moduleRepo.Save(module);
			
			//
			// Connect a command to cmdDoThis
			//
			Repository<BizRuleCmdDataModel> cmdRepo = provider.GetRepository<BizRuleCmdDataModel>();
			BizRuleCmdDataModel cmd = cmdRepo.Create();
			cmd.BizRuleId = module.Id;
			cmd.CommandName = CMD_NAME;
			// CreateFunction parses this declaration text, and CorrectlyBuildsPyFunction expects
			// two parameters of type int from it.
			cmd.Function = "cmdDoThis(intX, intY)";
			module.Commands.Add(cmd);
			// The module is saved a second time after the command is added to Commands, so the
			// stored module includes it.
			moduleRepo.Save(module);

			//
			// A second module -- more like how real commands should be done.
			//
			module = moduleRepo.Create();
			module.Name = "Sale Commands";
			// TypeKey binds the module to SaleDataModel, and the script reads the sale from
			// _target, the target passed to ExecuteCommand.
			module.TypeKey = ScriptFactory.Current.CreateTypeKey(typeof(SaleDataModel));
			module.Scripts =
@"

import clr
clr.AddReference('BizRules.Service')
from BizRules.Service import EmailingProvider

def cmdSendMail():
	sale = _target
	customer = sale.Customer
	if customer and customer.Email:
		sendAddr = 'sales@company.example'
		acctRep = customer.AccountRep
		if acctRep and acctRep.Email:
			sendAddr = acctRep.Email
		EmailingProvider.Current.SendEmail(
			sendAddr, [customer.Email], 'Order', 'Thank you for your order'
		)
		sale.Notes = 'Email sent from {sendAddr} to {customer}'.format(
			sendAddr = sendAddr,
			customer = customer.Name
		)
		return True

	return False

";
			moduleRepo.Save(module);
		}

		///
		/// Helper to run a given command
		private object RunStoredCommand(BizRuleDataModel module, string cmdName, object target, params object[] args)
		{
			// First throws if no command has that name, so a misspelled cmdName fails here.
			BizRuleCmdDataModel cmd = module.Commands.First(x => x.CommandName == cmdName);
			PyFunction fn = ScriptFactory.Current.CreateFunction(cmd.Function, cmd.CommandName);
			// Parameters are filled by position. args must have at least nParams entries or
			// ElementAt/args[i] throws. For example, cmdDoThis(intX, intY) with args 3, 3 sets
			// both values.
			int nParams = fn.ParameterList.Count();
			for (int i = 0; i < nParams; i++)
			{
				fn.ParameterList.ElementAt(i).Value = args[i];
			}

			IRuntimeExecuter executer = ScriptFactory.Current.FindExecuter(module);
			// The function is called by its bare name (NameOnly), and GetArgs supplies the values
			// assigned above.
			return executer.ExecuteCommand(target, fn.NameOnly, fn.GetArgs());
		}

		///
		/// Sanity check -- the command turns into a function that agrees with the params
		///
		[TestMethod]
		public void CorrectlyBuildsPyFunction()
		{
			BizRuleDataModel module = BizRuleDataModel.FindByModuleName(MODULE_NAME);
			BizRuleCmdDataModel cmd = module.Commands.First(x => x.CommandName == CMD_NAME);
			PyFunction fn = ScriptFactory.Current.CreateFunction(cmd.Function, cmd.CommandName);
			Assert.AreEqual(fn.ParameterList.Count(), 2);
			foreach (var param in fn.ParameterList)
			{
				Assert.AreEqual(param.ParameterType, typeof(int));
			}
		}

		/// 
		/// Sanity check -- convert all of the Python function declarations in the command
		/// content to a list of Python functions.
		/// 
		[TestMethod]
		public void CanExtractScriptCommandsIntoFunctions()
		{
			BizRuleDataModel module = BizRuleDataModel.FindByModuleName(MODULE_NAME);
			IEnumerable<PyFunction> fnList = module.GetDefinedCommandFunctions();
			PyFunction cmdWithTwoParams = fnList.FirstOrDefault(x => x.Declaration == "cmdDoThis(intX, intY)");
			Assert.IsNotNull(cmdWithTwoParams);
			Assert.AreEqual(cmdWithTwoParams.NameOnly, "cmdDoThis");
			Assert.IsTrue(cmdWithTwoParams.HasParameterList);
			foreach (var param in cmdWithTwoParams.ParameterList)
			{
				Assert.AreEqual(param.ParameterType, typeof(int));
			}

			PyFunction cmdWithNoParams = fnList.FirstOrDefault(x => x.Declaration == "cmdEmpty()");
			Assert.IsNotNull(cmdWithNoParams);
			Assert.AreEqual(cmdWithNoParams.NameOnly, "cmdEmpty");
			Assert.IsFalse(cmdWithNoParams.HasParameterList);
		}

		///
		/// Ensure that I can call the method defined in my RuleHost instance.
		[TestMethod]
		public void CallingHostObjectMethod()
		{
			BizRuleDataModel module = BizRuleDataModel.FindByModuleName(MODULE_NAME);
			IRuntimeExecuter executer = ScriptFactory.Current.FindExecuter(module);
			// No target is needed. The 2 and 2 go to host.do_something_complicated on RuleHost,
			// which adds them to give 4.
			object result = executer.ExecuteCommand(null, "cmdDoThis", 2, 2);
			Assert.AreEqual(Convert.ToInt32(result), 4);
		}

		[TestMethod]
		public void WillRunStoredCommand()
		{
			BizRuleDataModel module = BizRuleDataModel.FindByModuleName(MODULE_NAME);
			// Goes through the stored command: 3 and 3 are set on the parsed parameters and summed
			// by the host, giving 6.
			object result = RunStoredCommand(module, CMD_NAME, null, 3, 3);
			Assert.AreEqual(Convert.ToInt32(result), 6);
		}
		
		[TestMethod]
		public void ExternalDllIsCallable()
		{
			const string SEND_MAIL = "cmdSendMail";
			Repository<SaleDataModel> saleRepo = RepositoryProvider.Current.GetRepository<SaleDataModel>();
			SaleDataModel sale = saleRepo.Create();
			Repository<CustomerDataModel> custRepo = RepositoryProvider.Current.GetRepository<CustomerDataModel>();
			// Bob has an email, so the script sends mail and returns True.
			CustomerDataModel cust = custRepo.GetAll().FirstOrDefault(x => x.Name == "Bob");
			sale.CustomerId = cust.Id;

			BizRuleDataModel module = BizRuleDataModel.FindByModuleName("Sale Commands");
			IRuntimeExecuter executer = ScriptFactory.Current.FindExecuter(module);
			// NoParams is passed because cmdSendMail takes no arguments and reads the sale from
			// _target.
			object result = executer.ExecuteCommand(sale, SEND_MAIL, DefaultExecuter.NoParams);
			Assert.IsTrue(Convert.ToBoolean(result));
			
			// Suzy has no Email, so the script skips sending and returns False.
			cust = custRepo.GetAll().FirstOrDefault(x => x.Name == "Suzy");
			sale.CustomerId = cust.Id;
			result = executer.ExecuteCommand(sale, SEND_MAIL, DefaultExecuter.NoParams);
			Assert.IsFalse(Convert.ToBoolean(result));
		}

		///
		/// The script's mail reaches the current emailing provider
		///
		[TestMethod]
		public void SendMailReachesTheEmailingProvider()
		{
			RecordingEmailingProvider mail = new RecordingEmailingProvider();
			// Replaces the shared provider that cmdSendMail uses through EmailingProvider.Current.
			EmailingProvider.Current = mail;
			try
			{
				SaleDataModel sale = RepositoryProvider.Current.GetRepository<SaleDataModel>().Create();
				sale.CustomerId = RepositoryProvider.Current.GetRepository<CustomerDataModel>().GetAll().First(x => x.Name == "Bob").Id;
				BizRuleDataModel module = BizRuleDataModel.FindByModuleName("Sale Commands");
				ScriptFactory.Current.FindExecuter(module).ExecuteCommand(sale, "cmdSendMail");

				// The record reads sender|recipients|subject. The sender is the rep's address
				// because Bob's rep has an email.
				Assert.AreEqual("account.rep@company.example|customer1@customer.example|Order", mail.Sent.Single());
				// The script writes Notes by formatting the sender address and the customer name.
				Assert.AreEqual("Email sent from account.rep@company.example to Bob", sale.Notes);
			}
			finally
			{
				// Cleared in finally so the recording provider is not left in place for other
				// tests, even when an assertion fails.
				EmailingProvider.Current = null;
			}
		}

		private class RecordingEmailingProvider : EmailingProvider
		{
			public readonly List<string> Sent = new List<string>();

			public override void SendEmail(string sender, IEnumerable<string> recipients, string subject, string body)
			{
				// Records the sender, the recipients joined with commas and the subject. The body
				// is left out of the record.
				Sent.Add(string.Join("|", sender, string.Join(",", recipients), subject));
			}
		}
	}
}
