/*
 * Stores domain objects of one type in a binary file per type under Data, taking string ids from a
 * counter file. Create gives each new object the next counter value and keeps it in a pending list
 * until it is saved or deleted. Get and Find look in that list first and then in a cached
 * collection loaded from the file; Get reloads the file on every call. Save and Delete change the
 * cached collection and then rewrite the whole file.
 */
namespace BizRules
{
    using Aim;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;

    /// <summary>Repository class that stores instances in a binary file.</summary>
    /// <typeparam name="T">The type of instance to store.</typeparam>
    public class BinaryFileRepository<T> : Repository<T> where T : DomainBase
    {
        private static readonly Locker Lock = new Locker();
        /// <summary>
        /// A relative path, so it resolves against the current working directory.
        /// </summary>
        private static readonly string KeyFileName = @"Data\_keys.txt";
        private static readonly FileInfo KeyFileInfo = new FileInfo(KeyFileName);
        /// <summary>
        /// For a type named BizRules.Customer this gives Data\BizRules.Customer.bin.
        /// </summary>
        private static readonly string ItemsFileName = string.Format(@"Data\{0}.bin", typeof(T).FullName);
        /// <summary>
        /// Stays null until GetItems first loads it from the file.
        /// </summary>
        private ObservableCollection<T> Items;
        /// <summary>
        /// Objects returned by Create that have not yet been saved or deleted in this repository
        /// instance.
        /// </summary>
        private List<T> CreatedItems = new List<T>();

        /// <summary>
        /// Seeds the counter file with "1" when it is missing, so the first NextKey call returns
        /// "2".
        /// </summary>
        static BinaryFileRepository()
        {
            Lock.Lock
            (
                ()=>!File.Exists(KeyFileInfo.FullName)        ,
                ()=>{ File.WriteAllText(KeyFileInfo.FullName, "1"); }
            );
        }

        private static string NextKey()
        {
            string nextKey = null;

            Lock.Lock
            (
                ()=>true     ,
                ()=>
                {
                    // Read, increment, write back: a file holding "5" yields "6" and then holds
                    // "6". Content that is not numeric makes Convert.ToInt32 throw.
                    int key = Convert.ToInt32(File.ReadAllText(KeyFileInfo.FullName)) + 1;
                    nextKey = key.ToString();
                    File.WriteAllText(KeyFileInfo.FullName, nextKey);
                }
            );
            return nextKey;
        }

        private ObservableCollection<T> GetItems(bool refresh)
        {
            Lock.Lock
            (
                ()=>null == Items || refresh   ,
                ()=>
                {
                    // A reload builds fresh instances, so objects returned before it are not the
                    // ones held afterwards.
                    Items = new ObservableCollection<T>();
                    var f = new FileInfo(ItemsFileName);
                    if (File.Exists(f.FullName))
                    {
                        var items = BinarySerializer.FromFile<IEnumerable<T>>(f.FullName);
                        foreach (var item in items)
                        {
                            ((ISupportInitialize)item).EndInit();
                            Items.Add(item);
                        }
                    }
                }
            );
            return Items;
        }

        private void SaveItems()
        {
            // Nothing has been loaded, so there is nothing to write.
            if (null == Items) return;
            foreach (var item in Items)
            {
                ((ISupportInitialize)item).BeginInit();
            }
            try
            {
                BinarySerializer.ToFile(Items, ItemsFileName);
            }
            finally
            {
                foreach (var item in Items)
                {
                    ((ISupportInitialize)item).EndInit();
                }
            }
        }

        private T GetInternal(object id, bool refresh)
        {
            var sid = id.ToStringSafe();

            if (sid.IsNil()) return default(T);

            // Pending objects take precedence over stored ones with the same Id.
            var exist = CreatedItems.FirstOrDefault(x=>x.Id == sid);
            if (null == exist)
            {
                exist = GetItems(refresh).FirstOrDefault(x=>x.Id == sid);
                if (null != exist) exist.RaiseInform(RepositoryOperation.Retrieved);
            }
            return exist;
        }

        /// <summary>Create a new instance.</summary>
        /// <returns>A newly created instance.</returns>
        public override T Create()
        {
            T item = CreateInstanceClean();
            item.Id = NextKey();
            CreatedItems.Add(item);
            item.RaiseInform(RepositoryOperation.Created);
            return item;
        }

        /// <summary>Get by primary key.</summary>
        /// <param name="id">The primary key.</param>
        /// <returns>An instance for the primary key.</returns>
        public override T Get(object id)
        {
            // Passes refresh as true, so the file is reread before the lookup.
            return GetInternal(id, true);
        }

        /// <summary>Find by primary key.</summary>
        /// <param name="id">The primary key.</param>
        /// <returns>An instance for the primary key.</returns>
        public override T Find(object id)
        {
            // Uses the cached collection and reads the file only if nothing is loaded yet.
            return GetInternal(id, false);
        }

        /// <summary>Get all instances</summary>
        public override IEnumerable<T> GetAll()
        {
            return GetItems(false);
        }

        /// <summary>Save an instance with an optional transaction.</summary>
        /// <param name="item">The instance to save.</param>
        /// <param name="transaction">An optional transaction.</param>
        public override void Save(T item, object transaction = null)
        {
            if (null == item) return;

            var items = GetItems(false);
            item.RaiseInform(RepositoryOperation.Saving);
            // Equals compares type and Id, so an object with a stored Id replaces the old entry in
            // the same position.
            if (items.Contains(item)) items[items.IndexOf(item)] = item;
            else items.Add(item);

            item.Refresh();

            SaveItems();

            // Reached only after the file has been written; if SaveItems throws, the item stays
            // pending and Saved is not raised.
            CreatedItems.Remove(item);
            item.RaiseInform(RepositoryOperation.Saved);
        }

        /// <summary>Delete an instance.</summary>
        /// <param name="item">An instance to delete.</param>
        /// <param name="transaction">An optional transaction.</param>
        public override void Delete(T item, object transaction = null)
        {
            if (null == item) return;

            // A pending item is dropped even if it was never saved; events and the file rewrite
            // happen only for stored items.
            CreatedItems.Remove(item);

            var items = GetItems(false);
            if (items.Contains(item))
            {
                item.RaiseInform(RepositoryOperation.Deleting);
                Items.Remove(item);

                item.Refresh();

                SaveItems();

                item.RaiseInform(RepositoryOperation.Deleted);
            }
        }
    }
}
