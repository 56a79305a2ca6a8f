/*
 * Edit screen for a customer; all behaviour comes from the generic base edit view model.
 */
using Aim;
using Aim.Scripting;
using BizRules.Client.Wpf.Messages;
using BizRules.DataModels;
using Caliburn.Micro;

namespace BizRules.Client.Wpf.ViewModels.Domain
{
	public class CustomerEditViewModel : EditViewModel<CustomerDataModel>
	{
		public CustomerEditViewModel(CustomerDataModel dataModel, IEventAggregator events)
			: base(dataModel, events)
		{
		}
	}
}
