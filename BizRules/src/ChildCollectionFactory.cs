namespace BizRules
{
    using Aim;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Threading;

    /// <summary>Abstract child collection factory class.</summary>
    public abstract class ChildCollectionFactory
    {
        private static ChildCollectionFactory s_Current;
        private static readonly Locker s_Lock = new Locker();

        /// <summary>Gets or sets the current child collection factory.</summary>
        public static ChildCollectionFactory Current
        {
            [DebuggerStepThrough]
            get
            {
                // Lazily installs the default factory on first read when none is set; Locker.Lock
                // takes a condition and an action, so the default is built only while no factory
                // exists.
                s_Lock.Lock(()=>null == s_Current,   ()=> { s_Current = new DefaultChildCollectionFactory(); } );

                return s_Current;
            }
            set
            {
                // Setting null is allowed; the next read then falls back to a new default factory.
                s_Current = value;
            }
        }

        /// <summary>Create a collection.</summary>
        /// <typeparam name="T">The type of item for the collection to store.</typeparam>
        /// <returns>An ICollection instance.</returns>
        public virtual ICollection<T> CreateCollection<T>()
        {
            // The default factory always hands out a plain List; override this to supply another
            // collection type.
            return new List<T>();
        }
    }

    /// <summary>Default child collection factory class.</summary>
    internal class DefaultChildCollectionFactory : ChildCollectionFactory
    {
    }
}
