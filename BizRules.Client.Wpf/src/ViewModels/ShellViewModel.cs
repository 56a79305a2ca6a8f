/*
 * Hosts the main window as a conductor whose four children are fixed screen areas, and reacts to
 * messages on the shared event aggregator. The constructor subscribes, builds the toolbar and
 * status bar, then activates a document area followed by three tool areas. After that the
 * ActivateItem override refuses further items, so Items[0] to Items[3] stay Documents, LeftTools,
 * RightTools and BottomTools. Toolbar and edit messages open or reuse screens, save and delete
 * messages go to the repository for the model's runtime type, and command results go to the bottom
 * area or the status bar.
 */
namespace BizRules.Client.Wpf.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using BizRules.Client.Wpf.Messages;
    using BizRules.Client.Wpf.ViewModels.Domain;
    using Caliburn.Micro;
    using Aim;
    using BizRules.DataModels;

    public class ShellViewModel : 
        Conductor<IScreen>.Collection.AllActive, 
        IShell,
        IHandle<ToolbarMessage>,
        IHandle<DataModelEditMessage>,
        IHandle<DataModelSaveMessage>,
        IHandle<DataModelDeleteMessage>,
        IHandle<CommandTargetActivatedMessage>,
        IHandle<CommandResultMessage>
	{
        public ShellViewModel(IEventAggregator events, IWindowManager windows)
        {
            DisplayName = "Harbor Marine Sales";
            Events = events;
            Events.Subscribe(this);

            Windows = windows;
            Toolbar = new ShellToolbarViewModel(events, windows);
            Status = new StatusBarViewModel(events);

            //set up shell areas
            Initializing = true;
            ActivateItem(new DocumentAreaViewModel(events));
            ActivateItem(new ToolAreaViewModel(events));
            ActivateItem(new ToolAreaViewModel(events));
            ActivateItem(new ToolAreaViewModel(events));
            Initializing = false;
        }

        bool Initializing { get; set; }
        IEventAggregator Events { get; set; }
        IWindowManager Windows { get; set; }
        CommandTargetActivatedMessage LastCmdTargetMessage { get; set; }

        bool IsCommandPanelShowing { get { return (null != RightTools.Items.FirstOrDefault(x => x is CommandModuleListViewModel)); } }

        /// <summary>
        /// Builds the closed type ListViewModel&lt;t&gt; and reuses an open document of exactly
        /// that type. Otherwise it creates one through a constructor that takes the aggregator and
        /// adds it before activating. For example, two CustomerList clicks yield a single
        /// ListViewModel&lt;CustomerDataModel&gt;.
        /// </summary>
        void ActivateListVM(Type t)
        {
            var listType = typeof(ViewModels.Domain.ListViewModel<>).MakeGenericType(t);
            IScreen item = Documents.Items.FirstOrDefault(x => x.GetType() == listType);
            if (null == item)
            {
                item = Activator.CreateInstance(listType, Events) as IScreen;
                Documents.Items.Add(item);
            }
            Documents.ActivateItem(item);
            NotifyOfPropertyChange(() => Documents);
        }

        /// <summary>
        /// Scans this assembly for concrete IEditViewModel types and takes the first whose
        /// TypeHelper.GetFirstGenericArgument result equals the model's exact runtime type,
        /// constructing it with the model and the aggregator. A subclass of that model type does
        /// not match, and if nothing matches the result is null.
        /// </summary>
        IScreen CreateEditVM(object dataModel)
        {
            IScreen result = null;
            Type type = typeof(ViewModels.Domain.IEditViewModel);
            var allViewModels = type.Assembly.GetTypes().Where(t => typeof(ViewModels.Domain.IEditViewModel).IsAssignableFrom(t) && !t.IsAbstract);
            foreach (var vmType in allViewModels)
            {
                var dataModelType = TypeHelper.GetFirstGenericArgument(vmType);
                if (dataModelType == dataModel.GetType())
                {
                    result = Activator.CreateInstance(vmType, dataModel, Events) as IScreen;
                    break;
                }
            }
            return result;
        }

        #region conductor overrides
        /// <summary>
        /// Calls made after construction are silently dropped, which keeps the conductor at four
        /// items. The handlers' ActivateItem calls go to the ScreenAreaViewModel instances and are
        /// not affected.
        /// </summary>
        public override void ActivateItem(IScreen item)
        {
            if (Initializing)
                base.ActivateItem(item);
        }
        #endregion

        #region Properties
        public ShellToolbarViewModel Toolbar { get; private set; }
        public ScreenAreaViewModel Documents { get { return Items[0] as ScreenAreaViewModel; } }
        public ScreenAreaViewModel LeftTools { get { return Items[1] as ScreenAreaViewModel; } }
        public ScreenAreaViewModel RightTools { get { return Items[2] as ScreenAreaViewModel; } }
        public ScreenAreaViewModel BottomTools { get { return Items[3] as ScreenAreaViewModel; } }
        public StatusBarViewModel Status { get; private set; }
        #endregion

        #region Handlers

        public void Handle(ToolbarMessage message)
        {
            if (message.Action == ToolAction.ShowCommandsPanel)
            {
                var vm = RightTools.Items.FirstOrDefault(x => x is CommandModuleListViewModel);
                if (null == vm)
                {
                    vm = new CommandModuleListViewModel(Events);
                    RightTools.Items.Add(vm);

                    // Only a newly created panel triggers the replay. The stored target is cleared
                    // and republished, and since this shell is itself subscribed, its
                    // CommandTargetActivatedMessage handler stores it again.
                    if (null != LastCmdTargetMessage)
                    {
                        var msg = LastCmdTargetMessage;
                        LastCmdTargetMessage = null;
                        Events.PublishOnUIThread(msg);
                    }
                }
                RightTools.ActivateItem(vm);
                NotifyOfPropertyChange(() => RightTools);
            }
            else if (message.Action == ToolAction.ShowList)
            {
                ActivateListVM(message.ListType);
            }
        }

        public void Handle(DataModelEditMessage message)
        {
            var dataModel = message.DataModel;
            var vm = Documents.Items.FirstOrDefault(x =>
                ((x is IEditViewModel) && ((x as IEditViewModel).DataModel.Equals(dataModel))));
            if (null == vm)
            {
                // For an existing record, the screen edits the object the repository returns for
                // its Id, which needs the model to derive from DomainBase. A new record is edited
                // as sent.
                if (!message.IsNew)
                {
                    var repository = RepositoryProvider.Current.GetRepository(dataModel.GetType());
                    dataModel = repository.Get(((DomainBase)dataModel).Id);
                }
                vm = CreateEditVM(dataModel);
            }
                
            Documents.ActivateItem(vm);
            NotifyOfPropertyChange(() => Documents);
        }

        public void Handle(DataModelSaveMessage message)
        {
            var repository = RepositoryProvider.Current.GetRepository(message.DataModel.GetType());
            // Status is published only after a successful save, and any exception is shown in a
            // message box and not rethrown.
            try
            {
                repository.Save(message.DataModel);
                PublishStatus("Saved", message.DataModel);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "Saving Error");
            }
        }

        public void Handle(DataModelDeleteMessage message)
        {
            var repository = RepositoryProvider.Current.GetRepository(message.DataModel.GetType());
            // As with saving, a failure only shows a message box and publishes no status.
            try
            {
                repository.Delete(message.DataModel);
                PublishStatus("Deleted", message.DataModel);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "Deleting Error");
            }
        }

        /// <summary>
        /// Tells the status bar what was done to which record, e.g. "Saved Sale 123".
        /// </summary>
        void PublishStatus(string done, object dataModel)
        {
            Events.PublishOnUIThread(new StatusMessage(string.Format("{0} {1} {2}", done, dataModel.GetType().GetDisplayName(), dataModel)));
        }
        #endregion

        public void Handle(CommandTargetActivatedMessage message)
        {
            LastCmdTargetMessage = message;
        }

        public void Handle(CommandResultMessage message)
        {
            var result = message.Result;
            // The result goes to a new bottom-area screen when the global setting is on, or when
            // it is an IEnumerable<object>, a DataTable or a DataSet; otherwise its text goes to
            // the status bar. With the setting off, a string (IEnumerable<char>) or a List<int>
            // lands in the status bar.
            var showResults = GlobalSettings.ShowSimpleCommandResults || (result is IEnumerable<object> || (result is System.Data.DataTable) || result is System.Data.DataSet);
            if (showResults)
                BottomTools.ActivateItem(new CommandResultViewModel(message.Function, result));
            else
                Status.CurrentStatus = result.ToStringSafe();
        }
    }
}
