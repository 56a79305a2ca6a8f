/*
 * Conducts a set of screens with one active at a time. It also tells bindings when the set goes
 * from empty to one screen, and when closing leaves it empty again.
 */
using Caliburn.Micro;

namespace BizRules.Client.Wpf.ViewModels
{
	public class ScreenAreaViewModel : Conductor<IScreen>.Collection.OneActive
	{
		private IEventAggregator m_Events;
        
		public ScreenAreaViewModel(IEventAggregator events)
		{
            Events = events;
		}
        
        private IEventAggregator Events
		{
            get { return m_Events; }
            set { m_Events = value; }
		}
		
		
		public override void DeactivateItem(IScreen item, bool close)
		{
			base.DeactivateItem(item, close);
			// Fires only when a close removes the last screen.
			if (close && Items.Count == 0)
				NotifyOfPropertyChange(() => Items);
		}
		
		
		public override void ActivateItem(IScreen item)
		{
			base.ActivateItem(item);
			// A count of one after activation means the first screen has just been added, or the
			// only one has been activated again.
			if (Items.Count == 1)
				NotifyOfPropertyChange("Items");
		}
	}

	/// <summary>
	/// Behaves exactly like its base type.
	/// </summary>
	public class DocumentAreaViewModel : ScreenAreaViewModel
	{
		public DocumentAreaViewModel(IEventAggregator events) : base(events)
		{
		}
	}
}
