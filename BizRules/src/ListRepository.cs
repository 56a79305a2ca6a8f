namespace BizRules
{
    using Aim;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;

    /// <summary>Repository class that stores instances in an in-memory collection.</summary>
    /// <typeparam name="T">The type of instance to store.</typeparam>
    public class ListRepository<T> : Repository<T> where T : DomainBase
    {
        /// <summary>
        /// Starts at -1 because the first Decrement returns -2.
        /// </summary>
        private long m_NextId = -1;
        private ObservableCollection<T> Items = new ObservableCollection<T>();
        private List<T> CreatedItems = new List<T>();

        /// <summary>Create a new instance.</summary>
        /// <returns>A newly created instance.</returns>
        public override T Create()
        {
            T item = CreateInstanceClean();

            // In-memory keys count down from -2, -3 and so on, so they never clash with the
            // positive keys from the counter file.
            item.Id = Interlocked.Decrement(ref m_NextId).ToString();
            CreatedItems.Add(item);
            item.RaiseInform(RepositoryOperation.Created);
            return item;
        }

        /// <summary>Get by primary key.</summary>
        /// <param name="id">The primary key.</param>
        /// <returns>An instance for the primary key.</returns>
        public override T Get(object id)
        {
            var sid = id.ToStringSafe();

            if (sid.IsNil()) return default(T);

            var exist = CreatedItems.FirstOrDefault(x=>x.Id == sid);
            if (null == exist)
            {
                exist = Items.FirstOrDefault(x=>x.Id == sid);
                if (null != exist) exist.RaiseInform(RepositoryOperation.Retrieved);
            }
            return exist;
        }

        /// <summary>Find by primary key.</summary>
        /// <param name="id">The primary key.</param>
        /// <returns>An instance for the primary key.</returns>
        public override T Find(object id)
        {
            // Find and Get behave the same here, as there is no backing store to refresh from.
            return Get(id);
        }

        /// <summary>Get all instances</summary>
        public override IEnumerable<T> GetAll()
        {
            return Items;
        }

        /// <summary>Save an instance with an optional transaction.</summary>
        /// <param name="item">The instance to save.</param>
        /// <param name="transaction">An optional transaction.</param>
        public override void Save(T item, object transaction = null)
        {
            if (null == item) return;

            item.RaiseInform(RepositoryOperation.Saving);

            // Contains and IndexOf use Id-based Equals, so saving an equal copy replaces the
            // stored entry.
            if (Items.Contains(item)) Items[Items.IndexOf(item)] = item;
            else Items.Add(item);

            CreatedItems.Remove(item);
            // Unlike the file repository, Saved is raised before Refresh.
            item.RaiseInform(RepositoryOperation.Saved);
            item.Refresh();
        }

        /// <summary>Delete an instance.</summary>
        /// <param name="item">An instance to delete.</param>
        /// <param name="transaction">An optional transaction.</param>
        public override void Delete(T item, object transaction = null)
        {
            if (null == item) return;

            CreatedItems.Remove(item);

            // Deleting an item that was never saved only drops it from the pending list and raises
            // no events.
            if (Items.Contains(item))
            {
                item.RaiseInform(RepositoryOperation.Deleting);
                Items.Remove(item);
                item.RaiseInform(RepositoryOperation.Deleted);
                item.Refresh();
            }
        }
    }
}
