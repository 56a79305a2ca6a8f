/*
 * Maps string keys to IntegrationProvider instances in a concurrent dictionary. Get resolves a key
 * and falls back to AlwaysFailIntegrationProvider, so callers never receive null. Subclasses
 * implement Integrate and can raise ItemStarted and ItemCompleted through the protected On
 * methods. AlwaysSucceedIntegrationProvider is the opposite fallback, returning an empty sequence.
 */
using Aim;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BizRules.Service
{
    public abstract class IntegrationProvider
    {
        private static ConcurrentDictionary<string, IntegrationProvider> s_Providers = new ConcurrentDictionary<string,IntegrationProvider>();

        public abstract Task<IEnumerable<T>> Integrate<T>(IEnumerable<T> items, Action<T, bool> eachItemCallback = null);

        public event EventHandler<ItemEventArgs<object>> ItemStarted;
        public event EventHandler<ItemEventArgs<object>> ItemCompleted;

        protected virtual void OnItemStarted(ItemEventArgs<object> e)
        {
            EventHelper.Fire(ItemStarted, this, e);
        }

        protected virtual void OnItemCompleted(ItemEventArgs<object> e)
        {
            EventHelper.Fire(ItemCompleted, this, e);
        }

        public static void Register(string key, IntegrationProvider provider)
        {
            // A nil key or a null provider is ignored silently rather than rejected.
            if (ObjectHelper.IsNotNil(key) && null != provider)
            {
                // The indexer overwrites any earlier provider under the same key, so the last
                // registration wins.
                s_Providers[key] = provider;
            }
        }

        public static IntegrationProvider Get(string key)
        {
            // This check matters because ConcurrentDictionary.TryGetValue throws on a null key.
            if (null == key)
                return AlwaysFailIntegrationProvider.Instance;

            IntegrationProvider value;
            s_Providers.TryGetValue(key, out value);
            
            // An unregistered key leaves value null, which also falls back to the failing
            // provider.
            return value ?? AlwaysFailIntegrationProvider.Instance;
        }
    }

    public sealed class AlwaysSucceedIntegrationProvider : IntegrationProvider
    {
        private AlwaysSucceedIntegrationProvider()
        {
        }

        private static IntegrationProvider s_Instance = new AlwaysSucceedIntegrationProvider();

        public static IntegrationProvider Instance
        {
            get { return s_Instance; }
        }

        public override Task<IEnumerable<T>> Integrate<T>(IEnumerable<T> items, Action<T, bool> eachItemCallback = null)
        {
            // Returns an empty sequence whatever the input, and never calls eachItemCallback.
            return Task.Factory.StartNew(() => Enumerable.Empty<T>());
        }
    }
}
