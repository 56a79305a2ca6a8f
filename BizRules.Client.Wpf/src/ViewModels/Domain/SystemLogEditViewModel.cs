using System;
using System.Collections.Generic;
using Aim;
using Aim.Scripting;
using BizRules.Client.Wpf.Messages;
using BizRules.DataModels;
using Caliburn.Micro;

namespace BizRules.Client.Wpf.ViewModels.Domain
{
	public class SystemLogEditViewModel : EditViewModel<SystemLogDataModel>, IHandle<DataModelSavingMessage>
	{
		private SystemLogEntriesViewModel m_EntriesVm;


		public SystemLogEditViewModel(SystemLogDataModel dataModel, IEventAggregator events)
			: base(dataModel, events)
		{
			EntriesVm = new SystemLogEntriesViewModel(dataModel, events);
			EntriesVm.ConductWith(this);
		}
        
		public SystemLogEntriesViewModel EntriesVm
		{
            get { return m_EntriesVm; }
			private set { m_EntriesVm = value; }
		}

		/// <summary>
		/// Every edit screen receives every saving message, so only the one holding the model being
		/// saved acts on it.
		/// </summary>
		public void Handle(DataModelSavingMessage message)
		{
			// if the datamodel being saved is this instance, notify it that we are saving it, 
			// in case it needs to block the save.
			if (DataModel.Equals(message.DataModel))
			{
				// Any exception from the forwarded event, whatever its type, cancels the save; a
				// handler that returns normally allows it.
				try
				{
					// Forward the raising of the 'PossiblyDisallowEdits' event onto the data model 
					// being saved.
					// If the subscribed method indicates that we shouldn't save
					// (by throwing an exception) then cancel the save operation.
					ForwardedEvents.Raise(message.DataModel, AppMessageType.PossiblyDisallowEdits);
				}
				catch
				{
					message.IsCanceled = true;
				}
			}
		}
	}

	
	/// <summary>
	/// ViewModel for the child collection of system log entries.
	/// </summary>
	public class SystemLogEntriesViewModel : Screen, IHaveActiveItem
	{
		private object m_ActiveItem;
		private SystemLogDataModel m_DataModel;
        private IEventAggregator m_Events;

		
		public SystemLogEntriesViewModel(SystemLogDataModel dataModel,
									 IEventAggregator events)
		{
			// Inputs
			DataModel = dataModel;
			Events = events;
		}
        
        private SystemLogDataModel DataModel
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

		
		public ICollection<SystemLogEntryDataModel> Entries
		{
			get { return DataModel.LogEntries; }
		}

		
		/// <summary>
		/// Creates a log entry through the repository, links it to this log by id, adds it and
		/// selects it.
		/// </summary>
		public void New()
		{
			var item = RepositoryProvider.Current.GetRepository<SystemLogEntryDataModel>().Create();
			item.SystemLogId = DataModel.Id;
			DataModel.LogEntries.Add(item);
			ActiveItem = item;
		}
		
		
		/// <summary>
		/// Does nothing unless the selection is a log entry; only removes it from the log's
		/// entries.
		/// </summary>
		public void Delete()
		{
			var item = ActiveItem as SystemLogEntryDataModel;
			if (null != item)
			{
				DataModel.LogEntries.Remove(item);
				ActiveItem = null;
			}
		}
        
        
		public object ActiveItem
		{
			get { return m_ActiveItem; }
			set {
				m_ActiveItem = value;
				NotifyOfPropertyChange(() => Entries);
				NotifyOfPropertyChange(() => ActiveItem);
				NotifyOfPropertyChange(() => HasActiveItem);
			}
		}
	}
}
