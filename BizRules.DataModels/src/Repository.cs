using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Aim;
using Aim.EA;

namespace BizRules.DataModels
{
	//Repositories encapsulate a set of objects stored in the data source 
	//and operations performed on them, providing a more object-oriented 
	//view of the persistence layer. 
	//Repositories also support the objective of achieving a cleaner 
	//separation and one-way dependency between the domain and data mapping layers. 

	public abstract class Repository<T> : IRepository where T : DomainBase
	{
		#region Construction

		protected Repository()
		{
		}

		/// <summary>
		/// Passing true allows a non-public parameterless constructor, so T may hide its
		/// constructor from outside callers.
		/// </summary>
		protected virtual T CreateInstanceClean()
		{
			return (T)Activator.CreateInstance(typeof(T), true);
		}

		#endregion

		#region IRepository

		object IRepository.Create()
		{
			return Create();
		}

		object IRepository.Get(object id)
		{
			return Get(id);
		}

		object IRepository.Find(object id)
		{
			return Find(id);
		}

		IEnumerable<object> IRepository.GetAll()
		{
			return GetAll();
		}

		/// <summary>
		/// The cast throws InvalidCastException when item is not a T.
		/// </summary>
		void IRepository.Save(object item, object transaction)
		{
			Save((T)item, transaction);
		}

		void IRepository.Delete(object item, object transaction)
		{
			Delete((T)item, transaction);
		}

		#endregion

		#region Interface

		public abstract T Create();
		public abstract T Get([CanBeNull]object id);
		public abstract T Find(object id);
		public abstract IEnumerable<T> GetAll();
		public abstract void Save([NotNull]T item, object transaction = null);
		public abstract void Delete([NotNull]T item, object transaction = null);

		#endregion
	}

	public class ListRepository<T> : Repository<T> where T : DomainBase
	{
		#region Fields

		/// <summary>
		/// Ids count down from -1: the first Create gives "-2", then "-3", so new ids are negative
		/// and never clash with each other.
		/// </summary>
		private long m_NextId = -1;
		/// <summary>
		/// Not synchronized; only Id generation is atomic, so concurrent Save or Delete calls need
		/// outside locking.
		/// </summary>
		private List<T> Items = new List<T>();

		#endregion

		public override T Create()
		{
			T item = CreateInstanceClean();
			item.Id = Interlocked.Decrement(ref m_NextId).ToString();

			item.RaiseInform(RepositoryOperation.Created);

			return item;
		}

		/// <summary>
		/// A null or empty id returns null without searching; the first item with a matching Id
		/// wins.
		/// </summary>
		public override T Get(object id)
		{
			var sid = id.ToStringSafe();
			if (sid.IsNotNil())
			{
				var item = Items.FirstOrDefault(x => x.Id == sid);
				if (null != item) item.RaiseInform(RepositoryOperation.Retrieved);
				return item;
			}

			return null;
		}

		public override T Find(object id)
		{
			return Get(id);
		}

		/// <summary>
		/// Returns the live list, so saves and deletes made while enumerating it will break the
		/// enumeration.
		/// </summary>
		public override IEnumerable<T> GetAll()
		{
			return Items;
		}

		public override void Save(T item, object transaction = null)
		{
			if (null != item)
			{
				item.RaiseInform(RepositoryOperation.Saving);
				// Contains uses Id-based Equals, so an item with the same Id replaces the stored
				// one in place.
				if (!Items.Contains(item))
				{
					Items.Add(item);
				}
				else
				{
					Items[Items.IndexOf(item)] = item;
				}
				item.RaiseInform(RepositoryOperation.Saved);
				item.Refresh();
			}
		}

		public override void Delete(T item, object transaction = null)
		{
			if (null != item)
			{
				// Deleting an item that was never saved does nothing and raises no notifications.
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

	public class ForwardedEvents
	{
		#region Events

		public event EventHandler<ItemEventArgs<object>> Inform;

		/// <summary>
		/// Info is the string form of info, so enum values arrive as their names.
		/// </summary>
		public void RaiseInform(object item, object info)
		{
			var args = new ItemEventArgs<object>(item);
			//NOTE: We don't have a DomainName to add (like NotifierBase) so these are always DomainName empty.
			//Callers should make sure to either prepend the DomainName or use a new listener.
			args.Info = info.ToStringSafe();

			//This will fire both c# / VB events as well as scripts setup as event listeners/handlers
			args.FireWithScriptListeners(() => Inform, this);
		}

		#endregion
	}

	public enum RepositoryOperation
	{
		Created,
		Retrieved,
		Saving,
		Saved,
		Deleting,
		Deleted
	}
}
