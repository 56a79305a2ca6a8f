/*
 * Edit screen for a sale, with a child model for its line items that is activated and closed
 * together with this screen.
 */
using Aim;
using Aim.Scripting;
using BizRules.Client.Wpf.Messages;
using BizRules.DataModels;
using Caliburn.Micro;

namespace BizRules.Client.Wpf.ViewModels.Domain
{
	public class SaleEditViewModel : EditViewModel<SaleDataModel>
	{
		private SaleItemsViewModel m_ItemsVm;

		
		public SaleEditViewModel(SaleDataModel dataModel, IEventAggregator events)
			: base(dataModel, events)
		{
			ItemsVm = new SaleItemsViewModel(dataModel, events);
			// The child follows this screen's activation and closing.
			ItemsVm.ConductWith(this);
		}
        
		public SaleItemsViewModel ItemsVm
		{
            get { return m_ItemsVm; }
			private set { m_ItemsVm = value; }
		}
	}
}
