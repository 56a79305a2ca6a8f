/*
 * Keeps the list of script command modules that apply to the current command target, using
 * messages from the event aggregator. When an edit screen announces its target, the list is
 * rebuilt from the script definitions active for the target's type. When the target is withdrawn,
 * the list is emptied. The model subscribes in its constructor and unsubscribes only when it is
 * closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Aim;
using Aim.Scripting;
using BizRules.Client.Wpf.Messages;
using Caliburn.Micro;

namespace BizRules.Client.Wpf.ViewModels
{
	public class CommandModuleListViewModel : Conductor<CommandModuleViewModel>.Collection.AllActive, 
											  IHandle<CommandTargetActivatedMessage>,
											  IHandle<CommandTargetDeactivatedMessage>
	{
		private IEventAggregator m_Events;

		public CommandModuleListViewModel(IEventAggregator events)
		{
            Events = events;
            Events.Subscribe(this);
            
            DisplayName = "Commands";
		}
        
        private IEventAggregator Events
		{
            get { return m_Events; }
            set { m_Events = value; }
		}
        
        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            // A plain deactivation keeps the subscription, so the list still follows targets while
            // it is hidden.
            if (close)
                Events.Unsubscribe(this);
        }
        
		public void Handle(CommandTargetActivatedMessage message)
		{
			// The old modules are dropped and announced first, so nothing from the previous target
			// stays visible while the new ones are built.
			Items.Clear();
			NotifyOfPropertyChange(() => Items);

			Func<Object> getTarget = message.CommandTarget;

			// The delegate is called once here only to find the type; the delegate itself is
			// passed on, so commands read the target again when they run.
			Object target = getTarget();
			
			Type targetType = null;
			
			if (null != target)
            	targetType = target.GetType();
			
			ExecutionContext execCtx = ExecutionContext.Single;
			
			// For a collection of domain objects, definitions are looked up by
			// TypeHelper.GetFirstGenericArgument of the runtime type, and modules are built for
			// the list context rather than the single-object one.
			if (target is IEnumerable<DomainBase>)
			{
				targetType = TypeHelper.GetFirstGenericArgument(targetType);
				execCtx = ExecutionContext.List;
			}
            
            IEnumerable<IScriptDefinition> definitions = ScriptFactory.Current.GetActiveDefinitions(targetType);
				
			foreach (IScriptDefinition def in definitions)
			{
				PyModule module = ScriptFactory.Current.CreateModule(def, execCtx);
				
				// Modules that define no commands are left out, so every listed module has at
				// least one runnable command.
				if (module.Commands.Count() > 0)
					Items.Add(new CommandModuleViewModel(module, getTarget, Events));
			}
			
			NotifyOfPropertyChange(() => Items);
		}
		
		public void Handle(CommandTargetDeactivatedMessage message)
		{
			Items.Clear();
			NotifyOfPropertyChange(() => Items);
		}
	}
}
