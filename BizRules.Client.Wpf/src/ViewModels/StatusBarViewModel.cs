namespace BizRules.Client.Wpf.ViewModels
{
    using System;
    using System.Threading;
    using BizRules.Client.Wpf.Messages;
    using BizRules.Client.Wpf.Res;
    using Caliburn.Micro;

	public class StatusBarViewModel : Screen, IHandle<StatusMessage>
    {
        public StatusBarViewModel(IEventAggregator events)
        {
            Events = events;
            Events.Subscribe(this);

            // The ready text comes from resources until the first status message arrives.
            CurrentStatus = Msgs.MsgReady;
        }

        IEventAggregator Events { get; set; }

        /// <summary>
        /// Read from the thread principal on each get. Nothing raises a change for it except a
        /// status message.
        /// </summary>
        public string CurrentUser
		{
            get { return Thread.CurrentPrincipal.Identity.Name; }
		}

		string m_CurrentStatus;
		/// <summary>
		/// Raises the change on every set, even when the text is the same.
		/// </summary>
		public string CurrentStatus
		{
			get { return m_CurrentStatus; }
			set
			{
				m_CurrentStatus = value;
				NotifyOfPropertyChange(() => CurrentStatus);
			}
		}

        //data envent fired, show status in status bar
        public void Handle(StatusMessage message)
        {
            //since the current user isn't really model driven it doesnt fire the notification so corect that here.
            CurrentStatus = message.Text;
            NotifyOfPropertyChange(() => CurrentUser);
        }
	}
}
