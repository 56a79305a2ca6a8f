/*
 * Groups the commands of one script module under that module's name, with one command view model
 * for each command function. Each child shares the target delegate and the event aggregator.
 */
using System;
using Aim.Scripting;
using Caliburn.Micro;

namespace BizRules.Client.Wpf.ViewModels
{
	public class CommandModuleViewModel : Conductor<CommandViewModel>.Collection.OneActive
	{
		private IEventAggregator m_Events;
        private string m_ModuleName;

		public CommandModuleViewModel(PyModule module, Func<Object> target, IEventAggregator events)
		{
            Events = events;

			ModuleName = module.Name;
            
            // The commands keep the order in which the module enumerates them.
            foreach (PyFunction f in module.Commands)
				Items.Add(new CommandViewModel(f, target, events));
		}

        private IEventAggregator Events
		{
            get { return m_Events; }
            set { m_Events = value; }
		}
        
        public string ModuleName
		{
            get { return m_ModuleName; }
            private set { m_ModuleName = value; }
		}
	}
}
