/*
 * Exercises the script layer over an in-memory store: a module of script functions is saved with
 * commands bound to execution contexts. The tests then check which commands each context sees, how
 * parameters get their types and defaults, how host methods are described, how types are
 * registered, how executers are built while another thread is initializing, and how script errors
 * are reported or thrown. Setup resets the store and the global script factory before each test
 * and saves a new module. A test that switches the factory to a strict provider is therefore
 * undone before the next test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Aim.Scripting;

namespace BizRules.DataModels.Tests
{
	///
	/// Commands by context, typed parameters, the host method catalogue, the type registry and
	/// script errors
	///
	[TestClass]
	public class ScriptingTests
	{
		/// <summary>
		/// The module saved by Setup. AddCommand attaches commands to it, so it must be assigned
		/// before the first AddCommand call.
		/// </summary>
		private BizRuleDataModel m_Module;

		///
		/// A type with an event, registered by the registry test only
		///
		public class Pinger
		{
			/// <summary>
			/// Never raised; the registry test only reads this event back from the registered type.
			/// </summary>
			public event EventHandler Ping;
		}

		///
		/// An executer that lets script errors reach the caller
		///
		private class StrictHost : DefaultExecuter
		{
			protected override bool CatchErrors()
			{
				// Returning false lets script exceptions reach the caller instead of only going to
				// the Error event, as ScriptErrorsAreReportedOrThrown checks.
				return false;
			}
		}

		///
		/// Hands out executers that let script errors reach the caller
		///
		private class StrictProvider : ScriptProvider
		{
			public override IRuntimeExecuter CreateRuntimeExecuter()
			{
				return new StrictHost();
			}
		}

		///
		/// Runs a hook before it hands out the definitions, and another before it builds an executer
		///
		private class HookedProvider : ScriptProvider
		{
			/// <summary>
			/// Both hooks default to no-ops; the tests replace them to throw or to block.
			/// </summary>
			public Action Hook = () => { }, Building = () => { };

			public override IEnumerable<IScriptDefinition> GetAllDefinitions()
			{
				// Runs before the base read, so a throwing hook fails the lookup before any
				// definition is read.
				Hook();
				return base.GetAllDefinitions();
			}

			public override IRuntimeExecuter CreateRuntimeExecuter()
			{
				Building();
				return base.CreateRuntimeExecuter();
			}
		}

		///
		/// Two marked overloads with one header
		///
		public class Overloads
		{
			/// <summary>
			/// Both overloads share one header, and the catalogue test expects a single signature
			/// for them.
			/// </summary>
			[ScriptMethod("rounds")]
			public void Round(int x) { }

			[ScriptMethod("rounds")]
			public void Round(double x) { }
		}

		[TestInitialize]
		public void Setup()
		{
			RepositoryProvider.Current = new ListRepositoryProvider();
			ScriptFactory.Current.Initialize(() => new ScriptProvider(), null);

			Repository<BizRuleDataModel> moduleRepo = RepositoryProvider.Current.GetRepository<BizRuleDataModel>();
			m_Module = moduleRepo.Create();
			m_Module.Name = "Context Commands";
			// The param comment gives intCount a default of 5. In cmdDynamic, _target is expected
			// to be the object passed to ExecuteCommand.
			m_Module.Scripts =
@"
# <param name=""intCount"" value=""5"" />

def cmdAny():
	return 'any'

def cmdSingle():
	return 'single'

def cmdList():
	return 'list'

def cmdOld():
	return 'old'

def cmdCount(intCount):
	return intCount + 1

def cmdFail():
	raise Exception('boom')

def cmdDynamic():
	p = host.dynamic(_target)
	p.Price = 3
	return '{0} {1}'.format(p.Price, p.GetSomeEventHandlerCount())
";
			AddCommand("cmdAny()", ExecutionContext.Any);
			AddCommand("cmdSingle()", ExecutionContext.Single);
			AddCommand("cmdList()", ExecutionContext.List);
			// An ActiveThru in the past keeps this command out of the Single list.
			AddCommand("cmdOld()", ExecutionContext.Single).ActiveThru = DateTime.Now.AddDays(-1);
			// The intCount argument takes its default value from the param line in the script
			// header.
			AddCommand("cmdCount(intCount)", ExecutionContext.List);
			moduleRepo.Save(m_Module);
		}

		private BizRuleCmdDataModel AddCommand(string function, ExecutionContext context)
		{
			BizRuleCmdDataModel cmd = RepositoryProvider.Current.GetRepository<BizRuleCmdDataModel>().Create();
			cmd.BizRuleId = m_Module.Id;
			// The full call text serves as both the name and the function; NameOnly is expected to
			// drop the argument list.
			cmd.CommandName = function;
			cmd.Function = function;
			cmd.Context = context;
			m_Module.Commands.Add(cmd);
			return cmd;
		}

		private string[] CommandNames(ExecutionContext context)
		{
			// Builds a new module view on each call, so changes made to m_Module after Setup, such
			// as ActiveThru, show at the next call.
			return ScriptFactory.Current.CreateModule(m_Module, context).Commands.Select(x => x.NameOnly).ToArray();
		}

		[TestMethod]
		public void ModuleListsTheActiveCommandsOfItsContext()
		{
			// Commands for Any appear in both lists and the expired cmdOld appears in neither;
			// each list keeps the order in which the commands were added.
			CollectionAssert.AreEqual(new[] { "cmdAny", "cmdSingle" }, CommandNames(ExecutionContext.Single));
			CollectionAssert.AreEqual(new[] { "cmdAny", "cmdList", "cmdCount" }, CommandNames(ExecutionContext.List));
			CollectionAssert.Contains(ScriptFactory.Current.GetActiveDefinitions(typeof(SaleDataModel)).ToList(), m_Module);

			// Expiring the module itself hides all of its commands and drops it from the active
			// definitions.
			m_Module.ActiveThru = DateTime.Now.AddDays(-1);
			Assert.AreEqual(0, CommandNames(ExecutionContext.Single).Length);
			Assert.AreEqual(0, ScriptFactory.Current.GetActiveDefinitions(typeof(SaleDataModel)).Count());
		}

		[TestMethod]
		public void CommandRunsWithItsDefaultParameterValue()
		{
			PyFunction count = ScriptFactory.Current.CreateModule(m_Module, ExecutionContext.List).Commands.Single(x => x.NameOnly == "cmdCount");
			Assert.AreEqual(5, count.ParameterList.Single().Value);
			// The default of 5 plus 1 gives 6; the command runs with a null target.
			Assert.AreEqual(6, count.Run(null));
		}

		[TestMethod]
		public void ParametersTakeTheirTypesFromTheirPrefixes()
		{
			// The str, num, bool and date prefixes pick string, double, bool and DateTime, and a
			// name with no known prefix stays object. Display names drop the prefix and split the
			// rest at capitals, so numUnitPrice shows as Unit Price.
			PyFunction fn = ScriptFactory.Current.CreateFunction("cmdTyped(strName, numUnitPrice, boolFlag, dateDay, other)");
			List<PyParameter> pars = fn.ParameterList.ToList();
			CollectionAssert.AreEqual(new[] { typeof(string), typeof(double), typeof(bool), typeof(DateTime), typeof(object) },
				pars.Select(x => x.ParameterType).ToArray());
			CollectionAssert.AreEqual(new[] { "Name", "Unit Price", "Flag", "Day", "other" },
				pars.Select(x => x.ParameterDisplayName).ToArray());
			Assert.IsTrue(pars[3].IsDateOnly);

			// Values are assigned as strings and converted to the parameter's type. strName is
			// never set, so its argument is null, and the untyped other keeps the string "5".
			pars[1].Value = "2.5";
			pars[2].Value = "true";
			pars[3].Value = "2024-01-31";
			pars[4].Value = "5";
			CollectionAssert.AreEqual(new object[] { null, 2.5, true, new DateTime(2024, 1, 31), "5" }, fn.GetArgs());

			// Text that does not parse as a double throws as soon as it is assigned.
			Assert.ThrowsExactly<FormatException>(() => pars[1].Value = "cheap");
		}

		[TestMethod]
		public void HostMethodsAreListedWithTheirDescriptions()
		{
			MethodDescription sig = ScriptMethodAttribute.GetMethodSignatures("host", typeof(RuleHost))
				.Single(x => x.Signature.StartsWith("host.do_something_complicated"));
			// The call text is padded to 40 characters before the return type.
			Assert.AreEqual("host.do_something_complicated( x, y )".PadRight(40) + " returns Int32", sig.Signature);
			Assert.AreEqual("(someValue + 42) * 10", sig.Description);

			CollectionAssert.IsSubsetOf(new[] { "host.do_something_complicated", "host.user", "host.dynamic" },
				ScriptMethodAttribute.GetMethodNames("host", typeof(RuleHost)).Select(x => x.Signature).ToList());
			Assert.AreEqual(1, ScriptMethodAttribute.GetMethodSignatures("host", typeof(Overloads)).Length);
		}

		[TestMethod]
		public void TypesAreRegisteredOnceByTheirKeys()
		{
			// Open generic types are rejected. A closed generic gets a key made of its full name
			// and its type arguments.
			ArgumentException err = Assert.ThrowsExactly<ArgumentException>(() => ScriptFactory.Current.RegisterType(typeof(List<>)));
			StringAssert.StartsWith(err.Message, "Cannot register open generic type: System.Collections.Generic.List`1[T]");
			Assert.AreEqual("System.Collections.Generic.List`1[System.Int32]", ScriptFactory.Current.CreateTypeKey(typeof(List<int>)));

			ScriptFactory.Current.RegisterTypes(typeof(Pinger).Assembly, t => t == typeof(Pinger));
			// The filtered assembly pass already registered Pinger, so registering it again
			// returns false.
			Assert.IsFalse(ScriptFactory.Current.RegisterType(typeof(Pinger)));
			string key = ScriptFactory.Current.CreateTypeKey(typeof(Pinger));
			Assert.AreEqual(typeof(Pinger), ScriptFactory.Current.GetRegisteredType(key));
			Assert.AreEqual("Ping", ScriptFactory.Current.GetEvents(key).Single().Name);

			// A whole assembly passes over its open generics
			ScriptFactory.Current.RegisterTypes(typeof(RepositoryProvider).Assembly);
			// The assembly pass meets open generics without throwing and still registers this
			// non-generic provider type.
			Assert.IsTrue(ScriptFactory.Current.IsRegistered(typeof(BinaryFileRepositoryProvider)));
		}

		[TestMethod]
		public void ExecutersAreBuiltOnceTheDefinitionsCanBeRead()
		{
			HookedProvider provider = new HookedProvider { Hook = () => throw new IOException("offline") };
			// The failed read is not remembered; once the hook stops throwing, the next call
			// builds an executer.
			Assert.ThrowsExactly<IOException>(() => provider.FindExecuter(m_Module));
			provider.Hook = () => { };
			Assert.IsNotNull(provider.FindExecuter(m_Module));
		}

		///
		/// Another thread waits while the definitions are read and while their executers are built
		///
		[TestMethod]
		[DataRow(false)]
		[DataRow(true)]
		public void FindingWaitsForAnotherThreadsInitialization(bool whileBuilding)
		{
			System.Threading.ManualResetEventSlim entered = new System.Threading.ManualResetEventSlim(), release = new System.Threading.ManualResetEventSlim();
			Action hold = () => { entered.Set(); release.Wait(); };
			// Each data row blocks the first caller at a different step: while it reads the
			// definitions or while it builds the executer.
			HookedProvider provider = whileBuilding ? new HookedProvider { Building = hold } : new HookedProvider { Hook = hold };
			Task first = Task.Run(() => provider.FindExecuter(m_Module));
			// Waits until the first call is inside the hook, so the second call starts while
			// initialization is still in progress.
			entered.Wait();
			// Its own thread, so a busy thread pool cannot delay its start past the wait below
			Task<IRuntimeExecuter> second = Task.Factory.StartNew(() => provider.FindExecuter(m_Module), TaskCreationOptions.LongRunning);
			// The second call is expected to stay blocked for 300 ms, then to return an executer
			// once the hook is released.
			Assert.IsFalse(second.Wait(300));
			release.Set();
			Assert.IsNotNull(second.Result);
			first.Wait();
		}

		[TestMethod]
		public void ScriptErrorsAreReportedOrThrown()
		{
			// The default executer catches the script error, returns null and hands the message to
			// Error subscribers.
			DefaultExecuter executer = (DefaultExecuter)ScriptFactory.Current.FindExecuter(m_Module);
			string info = null;
			executer.Error += (s, e) => info = e.Info;
			Assert.IsNull(executer.ExecuteCommand(null, "cmdFail"));
			StringAssert.Contains(info, "boom");

			StrictHost strict = new StrictHost();
			// A strict host made by hand must be initialized with the module before it can run
			// commands.
			strict.Initialize(m_Module);
			StringAssert.Contains(Assert.Throws<Exception>(() => strict.ExecuteCommand(null, "cmdFail")).Message, "boom");

			strict.DisposeAll();
			// After DisposeAll, even a working command throws InvalidOperationException.
			Assert.ThrowsExactly<InvalidOperationException>(() => strict.ExecuteCommand(null, "cmdAny"));
		}

		[TestMethod]
		public void HostDynamicReachesTheTargetsMembers()
		{
			ProductDataModel product = RepositoryProvider.Current.GetRepository<ProductDataModel>().Create();
			// Setting Price through the dynamic wrapper changes the product itself, and the
			// product has no SomeEvent handlers, which gives "3 0".
			Assert.AreEqual("3 0", ScriptFactory.Current.FindExecuter(m_Module).ExecuteCommand(product, "cmdDynamic"));
			Assert.AreEqual(3M, product.Price);
		}

		///
		/// A forwarded event handler that raises vetoes what raised the event only when its
		/// executer does not catch errors, as a save is vetoed in the client
		///
		[TestMethod]
		public void ForwardedHandlerErrorsReachTheRaiserWhenNotCaught()
		{
			Repository<BizRuleDataModel> moduleRepo = RepositoryProvider.Current.GetRepository<BizRuleDataModel>();
			BizRuleDataModel veto = moduleRepo.Create();
			veto.Name = "Veto";
			// The TypeKey ties the module's onInform function to ForwardedEvents, which Raise
			// feeds with the object and the info text.
			veto.TypeKey = ScriptFactory.Current.CreateTypeKey(typeof(ForwardedEvents));
			veto.Scripts = "def onInform(sender, e):\n\tif e.Info == 'PossiblyDisallowEdits':\n\t\traise Exception('read only')\n";
			moduleRepo.Save(veto);
			PocoDataModel poco = new PocoDataModel();
			// Under the default provider the handler's exception is caught, so this raise returns
			// normally.
			ForwardedEvents.Raise(poco, "PossiblyDisallowEdits");

			// Switching the global factory to strict executers lets the same handler's exception
			// reach the code that raised the event.
			ScriptFactory.Current.Initialize(() => new StrictProvider(), null);
			StringAssert.Contains(Assert.Throws<Exception>(() => ForwardedEvents.Raise(poco, "PossiblyDisallowEdits")).Message, "read only");
			// The handler raises only for PossiblyDisallowEdits, so this call passes even under
			// the strict provider.
			ForwardedEvents.Raise(poco, "Saved");
		}
	}
}
