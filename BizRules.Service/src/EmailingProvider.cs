/*
 * Keeps one process-wide EmailingProvider behind the Current property. When nothing has been
 * assigned, Current lazily falls back to a PlaceholderEmailingProvider whose SendEmail does
 * nothing.
 */
using Aim;
using System;
using System.Collections;
using System.Collections.Generic;

namespace BizRules.Service
{
    public abstract class EmailingProvider
    {
        private static readonly Locker s_Lock = new Locker();
        
        private static EmailingProvider s_Current;

        public static EmailingProvider Current
        {
            get
            {
                // Creates the placeholder only while the field is null, so an assigned provider is
                // left as it is.
                s_Lock.Lock(() => null == s_Current, () =>
                {
                    s_Current = new PlaceholderEmailingProvider();
                });

                return s_Current;
            }

            // The setter takes no lock, and assigning null makes the next read install a fresh
            // placeholder.
            set { s_Current = value; }
        }

        public abstract void SendEmail(string sender, IEnumerable<string> recipients, string subject, string body);
    }

    public sealed class PlaceholderEmailingProvider : EmailingProvider
    {
        public override void SendEmail(string sender, IEnumerable<string> recipients, string subject, string body)
        {
            // no-op...
        }
    }
}
