namespace BizRules.Client.Wpf
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Gives the data models observable child collections, so that the grids bound to a sale's
    /// line items, a log's entries or a rule's commands show what New and Delete change.
    /// </summary>
    public class ObservableChildCollectionFactory : ChildCollectionFactory
    {
        public override ICollection<T> CreateCollection<T>()
        {
            return new ObservableCollection<T>();
        }
    }
}
