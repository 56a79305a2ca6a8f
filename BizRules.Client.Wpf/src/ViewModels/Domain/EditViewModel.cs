/*
 * Base edit screen for one domain object. It keeps the object, a toolbar for it, and a display
 * name that follows the object's ToString text. On activation it announces the object as the
 * current command target, and on deactivation it withdraws it. Closing unsubscribes from the event
 * aggregator and unhooks the model's change event.
 */
using System;
using Aim;
using BizRules.Client.Wpf.Messages;
using Caliburn.Micro;

namespace BizRules.Client.Wpf.ViewModels.Domain
{
	/// <summary>
	/// Base class for all <see cref="DomainBase"/> specific edit view models.
	/// </summary>
	public abstract class EditViewModel<T> : Screen, IEditViewModel
		where T : DomainBase
	{
		private T m_DataModel;
		private bool m_IsActive;
        private IEventAggregator m_Events;
        private EditToolbarViewModel<T> m_Toolbar;
        
        
        protected EditViewModel(T dataModel, IEventAggregator events)
		{
			// The null check comes first, because the display name and the toolbar below both read
			// the model.
			Throw.IfNull(dataModel, "dataModel");
            
			Events = events;
            Events.Subscribe(this);
            
            DisplayName = dataModel.ToString();

			Toolbar = new EditToolbarViewModel<T>(dataModel, events);
            Toolbar.ConductWith(this);
			
			DataModel = dataModel;
		}
        
        protected IEventAggregator Events
		{
            get { return m_Events; }
            private set { m_Events = value; }
		}

        protected override void OnActivate()
        {
            // The flag is set before the activation message is published, so the matching
            // deactivation message can later be paired with it.
            m_IsActive = true;
            base.OnActivate();
            // The message carries a delegate rather than the object, so receivers read DataModel
            // whenever they call it.
            Events.PublishOnUIThread(new CommandTargetActivatedMessage(() => DataModel));
        }

        protected override void OnDeactivate(bool close)
        {
			// A deactivated message is sent only after an activated one, so a screen that was
			// never active withdraws nothing.
			if (m_IsActive)
                Events.PublishOnUIThread(new CommandTargetDeactivatedMessage());

            m_IsActive = false;
            
            base.OnDeactivate(close);
            
            if (close)
            {
                Events.Unsubscribe(this);
                DataModel.PropertyChanged -= DataModelPropertyChanged;
            }
        }
        
        public EditToolbarViewModel<T> Toolbar
		{
            get { return m_Toolbar; }
			private set { m_Toolbar = value; }
		}
        
		public T DataModel
		{
			get { return m_DataModel; }
			private set {
				m_DataModel = value;

				// Removing the handler before adding it keeps it attached at most once, even if
				// the same model is assigned again.
				m_DataModel.PropertyChanged -= DataModelPropertyChanged;
				m_DataModel.PropertyChanged += DataModelPropertyChanged;
				
				NotifyOfPropertyChange(() => DataModel);
			}
		}

		/// <summary>
		/// Any property change on the model may change its ToString text, so the display name is
		/// read again; its setter announces it.
		/// </summary>
		private void DataModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			DisplayName = DataModel.ToString();
		}

		object IEditViewModel.DataModel
		{
			get { return DataModel; }
		}
	}
}
