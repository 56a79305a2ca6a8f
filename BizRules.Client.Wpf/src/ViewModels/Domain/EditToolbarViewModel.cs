/*
 * Toolbar for an edit screen. It holds the model being edited and the event aggregator, and shows
 * the model type's display name. Save is a two-step publish: a saving notice goes out first, and
 * any handler of it can veto the actual save.
 */
using Aim;
using BizRules.Client.Wpf.Messages;
using Caliburn.Micro;

namespace BizRules.Client.Wpf.ViewModels.Domain
{
    public class EditToolbarViewModel<T> : Screen
        where T : DomainBase
    {
        private T _dataModel;
        private IEventAggregator _events;

        public EditToolbarViewModel(T dataModel, IEventAggregator events)
        {
            DataModel = dataModel;
            Events = events;
        }

        private T DataModel
        {
            get { return _dataModel; }
            set { _dataModel = value; }
        }
        private IEventAggregator Events
        {
            get { return _events; }
            set { _events = value; }
        }

        public string TypeName
        {
            get
            {
                return ReflectionHelper.GetDisplayName(typeof(T));
            }
        }

        public void Save()
        {
            // IsCanceled is read right after this publish returns, so a handler's veto only counts
            // if it is set during dispatch.
            var message = new DataModelSavingMessage(DataModel);
            Events.PublishOnUIThread(message);
            if (!message.IsCanceled)
                Events.PublishOnUIThread(new DataModelSaveMessage(DataModel));
        }
    }
}
