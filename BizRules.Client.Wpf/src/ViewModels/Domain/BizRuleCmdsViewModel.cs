/*
 * Edits the command records of one business rule. It adds them through the repository, removes the
 * selected one, and tracks the current selection. It also lists the command functions the rule's
 * script currently defines. The parent screen calls UpdateFunctions when that list may have
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Aim.Scripting;
using BizRules.DataModels;
using Caliburn.Micro;

namespace BizRules.Client.Wpf.ViewModels.Domain
{
	/// <summary>
	/// ViewModel for the child collection of rule commands.
	/// </summary>
	public class BizRuleCmdsViewModel : Screen, IHaveActiveItem
	{
		private object m_ActiveItem;
		private BizRuleDataModel m_DataModel;
        private IEventAggregator m_Events;

		
		public BizRuleCmdsViewModel(BizRuleDataModel dataModel,
									IEventAggregator events)
		{
			// Inputs
			DataModel = dataModel;
			Events = events;
		}
        
        private BizRuleDataModel DataModel
		{
            get { return m_DataModel; }
            set { m_DataModel = value; }
		}
        
        private IEventAggregator Events
		{
            get { return m_Events; }
            set { m_Events = value; }
		}

		
		public bool HasActiveItem
		{
			get { return null != ActiveItem; }
		}

		
		public ICollection<BizRuleCmdDataModel> Commands
		{
			get { return DataModel.Commands; }
		}

        public List<PyFunction> Functions
		{
			// Each read asks the data model again and returns a new list.
			get { return DataModel.GetDefinedCommandFunctions().ToList(); }
		}
			
		
		public void New()
		{
			// A new record is linked to the parent rule through its Id before it is added, then
			// selected so it can be edited at once.
			var item = RepositoryProvider.Current.GetRepository<BizRuleCmdDataModel>().Create();
			item.BizRuleId = DataModel.Id;
			DataModel.Commands.Add(item);
			ActiveItem = item;
		}
		
		
		public void Delete()
		{
			// Nothing happens when no command record is selected.
			var item = ActiveItem as BizRuleCmdDataModel;
			if (null != item)
			{
				DataModel.Commands.Remove(item);
				ActiveItem = null;
			}
		}
		
        
        /// <summary>
        /// Only raises the notification, so bindings read Functions again and pick up commands the
        /// script now defines.
        /// </summary>
        public void UpdateFunctions()
		{
            NotifyOfPropertyChange(() => Functions);
        }
        
        
		public object ActiveItem
		{
			get { return m_ActiveItem; }
			set {
				m_ActiveItem = value;
				// This is the only place Commands is announced, so the bound list sees records
				// added by New or removed by Delete through the selection change that follows each
				// of them.
				NotifyOfPropertyChange(() => Commands);
				NotifyOfPropertyChange(() => ActiveItem);
				NotifyOfPropertyChange(() => HasActiveItem);
			}
		}
	}
}
