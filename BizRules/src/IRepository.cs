namespace BizRules
{
    using System.Collections.Generic;

    /// <summary>Interface representing a generic Repository pattern.</summary>
    public interface IRepository
    {
        /// <summary>Create a new instance.</summary>
        /// <returns>A newly created instance.</returns>
        object Create();

        /// <summary>Get by primary key.</summary>
        /// <param name="id">The primary key.</param>
        /// <returns>An instance for the primary key.</returns>
        object Get(object id);

        /// <summary>Find by primary key.</summary>
        /// <param name="id">The primary key.</param>
        /// <returns>An instance for the primary key.</returns>
        object Find(object id);

        /// <summary>Get all instances</summary>
        IEnumerable<object> GetAll();

        /// <summary>Save an instance with an optional transaction.</summary>
        /// <param name="item">The instance to save.</param>
        /// <param name="transaction">An optional transaction.</param>
        void Save(object item, object transaction = null);

        /// <summary>Delete an instance.</summary>
        /// <param name="item">An instance to delete.</param>
        /// <param name="transaction">An optional transaction.</param>
        void Delete(object item, object transaction = null);
    }
}
