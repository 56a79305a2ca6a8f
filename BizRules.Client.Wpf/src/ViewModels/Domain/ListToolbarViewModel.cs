/*
 * Toolbar for a list of T. New, Edit and Delete are turned into messages on the event aggregator,
 * and Edit and Delete are enabled only while an item is selected. The owning list pushes its
 * selection into ActiveItem, whose setter refreshes the Can guards so Caliburn re-enables or
 * disables the buttons. Delete follows the same veto pattern as saving: first a deleting notice
 * that a handler may cancel, then the delete itself.
 */
using Aim;
using BizRules.Client.Wpf.Messages;
using Caliburn.Micro;

namespace BizRules.Client.Wpf.ViewModels.Domain
{
    public class ListToolbarViewModel<T> : Screen, IHaveActiveItem
        where T : DomainBase
    {
        private T m_ActiveItem;
        private IEventAggregator _events;

        public ListToolbarViewModel(IEventAggregator events)
        {
            Events = events;
        }

        private IEventAggregator Events
        {
            get { return _events; }
            set { _events = value; }
        }

        public string TypeName
        {
            get { return ReflectionHelper.GetDisplayName(typeof(T)); }
        }

        public void New()
        {
            // A fresh instance comes from the T repository's Create and is flagged IsNew, unlike
            // items sent by Edit.
            var repository = RepositoryProvider.Current.GetRepository<T>();
            Events.PublishOnUIThread(
                new DataModelEditMessage(repository.Create())
                    {
                        IsNew = true
                    });
        }

        public bool CanEdit
        {
            get
            {
                return null != ActiveItem;
            }
        }
        public void Edit()
        {
            Events.PublishOnUIThread(
                new DataModelEditMessage(ActiveItem));
        }

        public bool CanDelete
        {
            get
            {
                return null != ActiveItem;
            }
        }
        public void Delete()
        {
            var message = new DataModelDeletingMessage(ActiveItem);
            Events.PublishOnUIThread(message);
            // Any handler of the deleting message can set IsCanceled during dispatch and so stop
            // the delete message.
            if (!message.IsCanceled)
                Events.PublishOnUIThread(new DataModelDeleteMessage(ActiveItem));
        }

        public object ActiveItem
        {
            get
            {
                return m_ActiveItem;
            }
            set
            {
                // Null clears the selection; a non-null value that is not a T throws
                // InvalidCastException here.
                m_ActiveItem = (T)value;
                NotifyOfPropertyChange(() => ActiveItem);
                // Raised so the CanEdit and CanDelete guards re-read the new selection.
                NotifyOfPropertyChange(() => CanEdit);
                NotifyOfPropertyChange(() => CanDelete);
            }
        }
    }
}
