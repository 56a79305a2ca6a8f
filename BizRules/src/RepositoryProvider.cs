namespace BizRules
{
    using Aim;
    using System;
    using System.Collections.Concurrent;
    using System.Diagnostics;

    /// <summary>Abstract base class to provide a repository.</summary>
    public abstract class RepositoryProvider
    {
        private static RepositoryProvider s_Current;
        private static readonly Locker Lock = new Locker();

        /// <summary>Gets the current provider or sets a custom provider instance.</summary>
        public static RepositoryProvider Current
        {
            [DebuggerStepThrough]
            get
            {
                // The first read installs the in-memory provider when no provider was set.
                Lock.Lock(()=>null == s_Current,   ()=> { s_Current = new ListRepositoryProvider(); } );
                return s_Current;
            }
            set
            {
                s_Current = value;
            }
        }

        /// <summary>Create a repository for a certain type.</summary>
        /// <param name="t">The type to create.</param>
        /// <returns>A repository instance.</returns>
        protected abstract IRepository CreateRepository(Type t);

        /// <summary>Get a repository for a certain type.</summary>
        /// <param name="t">The type to create.</param>
        /// <returns>A repository instance.</returns>
        public abstract IRepository GetRepository(Type t);

        /// <summary>Typed method to craete a repository for a certain type.</summary>
        /// <typeparam name="T">The type to create.</typeparam>
        /// <returns>A Repository of the given type.</returns>
        public Repository<T> GetRepository<T>() where T : DomainBase
        {
            // Returns null when the stored repository for the type is not a Repository<T>.
            return GetRepository(typeof(T)) as Repository<T>;
        }
    }

    /// <summary>Abstract base class to provide a repository with default behavior.</summary>
    public abstract class DefaultRepositoryProvider : RepositoryProvider
    {
        /// <summary>
        /// One cache per provider instance, so replacing Current also discards every repository
        /// created before.
        /// </summary>
        private ConcurrentDictionary<Type, IRepository> m_Repos = new ConcurrentDictionary<Type, IRepository>();

        /// <summary>Get a repository for a certain type.</summary>
        /// <param name="t">The type to create.</param>
        /// <returns>A repository instance.</returns>
        public sealed override IRepository GetRepository(Type t)
        {
            // GetOrAdd can run the factory more than once under a race, but only one result is
            // stored and returned to all callers.
            return m_Repos.GetOrAdd(t,
                (Type type)=>
                {
                    return CreateRepository(type);
                }
            );
        }
    }

    /// <summary>Class to provide a repository with behavior for a ListRepository.</summary>
    public class ListRepositoryProvider : DefaultRepositoryProvider
    {
        /// <summary>Create a repository for a certain type.</summary>
        /// <param name="t">The type to create.</param>
        /// <returns>A repository instance.</returns>
        protected override IRepository CreateRepository(Type t)
        {
            var type = typeof(ListRepository<>).MakeGenericType(t);
            // The as-cast yields null when the built type does not implement IRepository.
            return Activator.CreateInstance(type, true) as IRepository;
        }
    }

    /// <summary>Class to provide a repository with behavior for a BinaryFileRepository.</summary>
    public class BinaryFileRepositoryProvider : DefaultRepositoryProvider
    {
        /// <summary>Create a repository for a certain type.</summary>
        /// <param name="t">The type to create.</param>
        /// <returns>A repository instance.</returns>
        protected override IRepository CreateRepository(Type t)
        {
            var type = typeof(BinaryFileRepository<>).MakeGenericType(t);
            return Activator.CreateInstance(type, true) as IRepository;
        }
    }
}
