/*
 * Screen listing every T from the repository, with a toolbar that mirrors its selection. It
 * subscribes to the event aggregator on construction and unsubscribes only when closed. While
 * subscribed, it refreshes the list whenever a T is saved or deleted. Activation and deactivation
 * are announced as command-target messages, with Items handed over as a lambda so receivers read
 * the current list. The selected item is forwarded to the toolbar, and EditActiveItem publishes an
 * edit request for it.
 */
using System.Collections.Generic;
using Aim;
using BizRules.Client.Wpf.Messages;
using Caliburn.Micro;

namespace BizRules.Client.Wpf.ViewModels.Domain
{
    public class ListViewModel<T> : Screen, IHandle<DataModelSaveMessage>, IHandle<DataModelDeleteMessage>, IHaveActiveItem
        where T : DomainBase
    {
        private object m_ActiveItem;
        /// <summary>
        /// Tracks whether OnActivate ran since the last deactivation, so at most one deactivated
        /// message is sent per activation.
        /// </summary>
        private bool m_IsActive;

        private IEventAggregator _events;
        private ListToolbarViewModel<T> _toolbar;

        public ListViewModel(IEventAggregator events)
        {
            DisplayName = TypeInfoProvider.Current.GetDisplayName(typeof(T)) + " List";
            Events = events;
            Events.Subscribe(this);
            Toolbar = new ListToolbarViewModel<T>(events);
            // ConductWith ties the toolbar's activation, deactivation and closing to this
            // screen's.
            Toolbar.ConductWith(this);
        }

        protected IEventAggregator Events
        {
            get { return _events; }
            private set { _events = value; }
        }

        protected override void OnActivate()
        {
            m_IsActive = true;
            base.OnActivate();
            // The lambda defers reading Items, so each evaluation re-queries the repository
            // instead of using a snapshot taken here.
            Events.PublishOnUIThread(new CommandTargetActivatedMessage(() => Items));
        }
        protected override void OnDeactivate(bool close)
        {
            // Skipped when the screen was never activated or is already deactivated.
            if (m_IsActive)
                Events.PublishOnUIThread(new CommandTargetDeactivatedMessage());
            m_IsActive = false;
            base.OnDeactivate(close);
            if (close)
            {
                // Unsubscribing only on close keeps save and delete refreshes flowing while the
                // screen is merely inactive.
                Events.Unsubscribe(this);
            }
        }

        public ListToolbarViewModel<T> Toolbar
        {
            get
            {
                return _toolbar;
            }
            private set
            {
                _toolbar = value;
            }
        }

        public IEnumerable<T> Items
        {
            get
            {
                // Nothing is cached: every read calls GetAll, so a property change notification is
                // enough to make bound views reload.
                return RepositoryProvider.Current.GetRepository<T>().GetAll();
            }
        }
        public void EditActiveItem()
        {
            if (null != ActiveItem)
            {
                Events.PublishOnUIThread(new DataModelEditMessage(ActiveItem));
            }
        }

        public void Handle(DataModelSaveMessage message)
        {
            // Messages for other model types, or with a null model, fail the is T test and are
            // ignored.
            if (message.DataModel is T)
            {
                NotifyOfPropertyChange(() => Items);
            }
        }
        public void Handle(DataModelDeleteMessage message)
        {
            if (message.DataModel is T)
            {
                NotifyOfPropertyChange(() => Items);
            }
        }

        public object ActiveItem
        {
            get
            {
                return m_ActiveItem;
            }
            set
            {
                m_ActiveItem = value;
                // The toolbar casts the value to T, so only a T or null may be assigned here.
                Toolbar.ActiveItem = value;
                NotifyOfPropertyChange(() => ActiveItem);
            }
        }
    }
}
