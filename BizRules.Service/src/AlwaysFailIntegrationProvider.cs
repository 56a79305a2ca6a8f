/*
 * Supplies a shared IntegrationProvider whose Integrate hands back every input item on a task,
 * without invoking eachItemCallback or raising item events.
 */
using Aim;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BizRules.Service
{
    public sealed class AlwaysFailIntegrationProvider : IntegrationProvider
    {
        private AlwaysFailIntegrationProvider()
        {
        }

        private static IntegrationProvider s_Instance = new AlwaysFailIntegrationProvider();

        public static IntegrationProvider Instance
        {
            get { return s_Instance; }
        }

        public override Task<IEnumerable<T>> Integrate<T>(IEnumerable<T> items, Action<T, bool> eachItemCallback = null)
        {
            // The same sequence comes back, the mirror image of AlwaysSucceedIntegrationProvider's
            // empty result.
            return Task.Factory.StartNew(() => items);
        }
    }
}
