/*
 * Edit screen for a product; all behaviour comes from the generic base edit view model.
 */
using Aim;
using Aim.Scripting;
using BizRules.Client.Wpf.Messages;
using BizRules.DataModels;
using Caliburn.Micro;

namespace BizRules.Client.Wpf.ViewModels.Domain
{
	public class ProductEditViewModel : EditViewModel<ProductDataModel>
	{
		public ProductEditViewModel(ProductDataModel dataModel, IEventAggregator events)
			: base(dataModel, events)
		{
		}
	}
}
