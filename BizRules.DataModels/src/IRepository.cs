/*
 * Untyped create, lookup, list, save and delete operations on stored objects; writes accept an
 * optional transaction.
 */
using System.Collections.Generic;

namespace BizRules.DataModels
{
	public interface IRepository
	{
		object Create();
		object Get(object id);
		object Find(object id);
		IEnumerable<object> GetAll();
		void Save(object item, object transaction = null);
		void Delete(object item, object transaction = null);
	}
}
