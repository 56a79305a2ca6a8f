/*
 * Turns toolbar actions into ToolbarMessage events, published on the UI thread through the shared
 * event aggregator, so the toolbar never changes the shell's areas directly. The commands action
 * sends ToolAction.ShowCommandsPanel. Each list action sends ToolAction.ShowList with ListType set
 * to one data model type, and ShellViewModel's handler turns that type into a list screen in the
 * document area. The window manager is stored but no method here uses it.
 */
namespace BizRules.Client.Wpf.ViewModels
{
	using BizRules.Client.Wpf;
	using BizRules.Client.Wpf.Messages;
	using BizRules.Client.Wpf.ViewModels;
	using BizRules.Client.Wpf.ViewModels.Domain;
	using Caliburn.Micro;
	using System.Windows;
	using BizRules.DataModels;

	public class ShellToolbarViewModel : PropertyChangedBase
    {
        /// <summary>
        /// ShellViewModel builds this instance itself and passes in its own aggregator and window
        /// manager.
        /// </summary>
        public ShellToolbarViewModel(IEventAggregator events, IWindowManager windows)
        {
            Events = events;
            Windows = windows;
        }

        IEventAggregator Events { get; set; }
        IWindowManager Windows { get; set; }

        //Show the command module tool window
        public void ShowCommands()
        {
            Events.PublishOnUIThread(new ToolbarMessage(ToolAction.ShowCommandsPanel));
        }


        //Show the account rep list
        public void AccountRepList()
        {
            // The shell builds ListViewModel<T> from whatever type is set here, and it reuses an
            // open list of that exact type instead of opening a second one.
            Events.PublishOnUIThread(new ToolbarMessage(ToolAction.ShowList) { ListType = typeof(AccountRepDataModel) });
        }

        //Show the customer list
        public void CustomerList()
        {
            Events.PublishOnUIThread(new ToolbarMessage(ToolAction.ShowList) { ListType = typeof(CustomerDataModel) });
        }

        //Show the sale list
        public void SaleList()
        {
            Events.PublishOnUIThread(new ToolbarMessage(ToolAction.ShowList) { ListType = typeof(SaleDataModel) });
        }

        //Show the product list
        public void ProductList()
        {
            Events.PublishOnUIThread(new ToolbarMessage(ToolAction.ShowList) { ListType = typeof(ProductDataModel) });
        }

        //Show the product type list
        public void ProductTypeList()
        {
            Events.PublishOnUIThread(new ToolbarMessage(ToolAction.ShowList) { ListType = typeof(ProductTypeDataModel) });
        }

        //show the business rules list
        public void BizRuleList()
        {
            Events.PublishOnUIThread(new ToolbarMessage(ToolAction.ShowList) { ListType = typeof(BizRuleDataModel) });
        }

        //show the system log list
        public void SystemLogList()
        {
            Events.PublishOnUIThread(new ToolbarMessage(ToolAction.ShowList) { ListType = typeof(SystemLogDataModel) });
        }
    }
}
