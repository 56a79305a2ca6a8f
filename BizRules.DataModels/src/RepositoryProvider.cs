/*
 * Hands out repositories by object type through one static provider, which falls back to an
 * in-memory list provider when none has been assigned. The typed GetRepository goes through the
 * type-based overload, and the list provider builds one ListRepository per type on first request
 * and reuses it afterwards.
 */
using System;
using System.Collections.Concurrent;
using Aim;

namespace BizRules.DataModels
{
	public abstract class RepositoryProvider
	{
		#region Static Properties

		private static readonly Locker Lock = new Locker();
		private static RepositoryProvider s_Current;

		public static RepositoryProvider Current
		{
			get
			{
				Lock.Lock(() => null == s_Current, () =>
				{
					s_Current = new ListRepositoryProvider();
				});
				return s_Current;
			}
			set
			{
				s_Current = value;
			}
		}

		#endregion

		#region Methods

		public Repository<T> GetRepository<T>() where T : DomainBase
		{
			// The as-cast yields null if the repository registered for T is not a Repository<T>.
			return GetRepository(typeof(T)) as Repository<T>;
		}

		public abstract IRepository GetRepository(Type t);

		#endregion
	}

	public sealed class ListRepositoryProvider : RepositoryProvider
	{
		#region Fields

		ConcurrentDictionary<Type, IRepository> m_Repos = new ConcurrentDictionary<Type, IRepository>();

		#endregion

		#region Methods

		public override IRepository GetRepository(Type t)
		{
			//Maintain a singleton repository per type of object
			return m_Repos.GetOrAdd(t, (type) =>
			{
				var typeOfRepo = typeof(ListRepository<>).MakeGenericType(t);
				return (Activator.CreateInstance(typeOfRepo, true) as IRepository);
			});
		}

		#endregion

	}
}
