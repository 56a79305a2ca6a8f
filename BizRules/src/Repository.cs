namespace BizRules
{
    using System;
    using System.Collections.Generic;

    /// <summary>Default implementation of the generic Repository pattern for a Domain Base class using a collection.</summary>
    /// <typeparam name="T">The Domain Base type to store.</typeparam>
    public abstract class Repository<T> : IRepository where T : DomainBase
    {
        /// <summary>Create a new instance.</summary>
        /// <returns>A newly created instance.</returns>
        public abstract T Create();

        /// <summary>Get by primary key.</summary>
        /// <param name="id">The primary key.</param>
        /// <returns>An instance for the primary key.</returns>
        public abstract T Get(object id);

        /// <summary>Find by primary key.</summary>
        /// <param name="id">The primary key.</param>
        /// <returns>An instance for the primary key.</returns>
        public abstract T Find(object id);

        /// <summary>Get all instances</summary>
        public abstract IEnumerable<T> GetAll();

        /// <summary>Save an instance with an optional transaction.</summary>
        /// <param name="item">The instance to save.</param>
        /// <param name="transaction">An optional transaction.</param>
        public abstract void Save(T item, object transaction = null);

        /// <summary>Delete an instance.</summary>
        /// <param name="item">An instance to delete.</param>
        /// <param name="transaction">An optional transaction.</param>
        public abstract void Delete(T item, object transaction = null);

        /// <summary>Create a fresh instance of the T type.</summary>
        protected virtual T CreateInstanceClean()
        {
            // Passing true lets T have a non-public parameterless constructor; a T without any
            // parameterless constructor fails here.
            return (T)Activator.CreateInstance(typeof(T), true);
        }

        /// <summary>
        /// The explicit interface members forward to the typed abstract methods so untyped callers
        /// reach the same logic.
        /// </summary>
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

        void IRepository.Save(object item, object transaction)
        {
            // The cast throws when the item is not a T; a null item passes through to Save.
            Save((T)item, transaction);
        }

        void IRepository.Delete(object item, object transaction)
        {
            Delete((T)item, transaction);
        }
    }
}
