/*
 * Edits the line items of one sale. It creates new items through the repository, removes the
 * selected item, and tracks which item is selected.
 */
using System.Collections.Generic;
using Aim.Scripting;
using BizRules.DataModels;
using Caliburn.Micro;

namespace BizRules.Client.Wpf.ViewModels.Domain
{
	/// <summary>
	/// ViewModel for the child collection of sale items.
	/// </summary>
	public class SaleItemsViewModel : Screen, IHaveActiveItem
	{
		private object m_ActiveItem;
		private SaleDataModel m_DataModel;
        private IEventAggregator m_Events;

		
		public SaleItemsViewModel(SaleDataModel dataModel,
									 IEventAggregator events)
		{
			// Inputs
			DataModel = dataModel;
			Events = events;
		}
        
        private SaleDataModel DataModel
		{
            get { return m_DataModel; }
            set { m_DataModel = value; }
		}
        
        private IEventAggregator Events
		{
            get { return m_Events; }
            set { m_Events = value; }
		}

		
		public bool HasActiveItem
		{
			get { return null != ActiveItem; }
		}

		
		public ICollection<SaleProductDataModel> Items
		{
			get { return DataModel.LineItems; }
		}

				
		public void New()
		{
			// The new item is given the sale's Id before it is added, then selected so it can be
			// edited at once.
			var item = RepositoryProvider.Current.GetRepository<SaleProductDataModel>().Create();
			item.SaleId = DataModel.Id;
			DataModel.LineItems.Add(item);
			ActiveItem = item;
		}
		
		
		public void Delete()
		{
			// Nothing happens unless the selection is a line item.
			var item = ActiveItem as SaleProductDataModel;
			if (null != item)
			{
				DataModel.LineItems.Remove(item);
				ActiveItem = null;
			}
		}
		
        
		public object ActiveItem
		{
			get { return m_ActiveItem; }
			set {
				m_ActiveItem = value;
				// Items is announced only here, so the bound list shows additions and removals
				// through the selection change that New and Delete make.
				NotifyOfPropertyChange(() => Items);
				NotifyOfPropertyChange(() => ActiveItem);
				NotifyOfPropertyChange(() => HasActiveItem);
			}
		}
	}
}
