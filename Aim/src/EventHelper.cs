/*
 * Extension helpers that raise events only when a handler is attached and that detach every
 * subscriber from a delegate field. Each Fire overload receives the delegate by value, so the null
 * test and the call act on the same snapshot even if the event field changes in between.
 * UnsubscribeAll takes the field by reference so that the caller's own field is emptied.
 */
namespace Aim
{
    using System;
    using System.ComponentModel;

    public static class EventHelper
    {
        public static void Fire(this EventHandler handler, object sender)
        {
            if (null != handler)
            {
                handler(sender, EventArgs.Empty);
            }
        }

        public static void Fire(this PropertyChangedEventHandler handler, object sender, PropertyChangedEventArgs eventArgs)
        {
            if (null != handler)
            {
                handler(sender, eventArgs);
            }
        }

        public static void Fire(this PropertyChangingEventHandler handler, object sender, PropertyChangingEventArgs eventArgs)
        {
            if (null != handler)
            {
                handler(sender, eventArgs);
            }
        }

        public static void Fire<TEventArgs>(this EventHandler<TEventArgs> handler, object sender, TEventArgs eventArgs)
            where TEventArgs : EventArgs
        {
            if (null != handler)
            {
                handler(sender, eventArgs);
            }
        }

        /// <summary>
        /// Removes the entries from the last to the first; once all are gone the delegate becomes
        /// null, and that null is written back to the caller's field.
        /// </summary>
        public static void UnsubscribeAll(ref EventHandler handler)
        {
            if (null != handler)
            {
                var invocationList = handler.GetInvocationList();
                if (null != invocationList)
                {
                    for (int i = invocationList.Length - 1; i >= 0; i--)
                        handler -= (EventHandler)invocationList[i];
                }
            }
        }

        /// <summary>
        /// Same as the non-generic overload, for EventHandler&lt;TEventArgs&gt; fields.
        /// </summary>
        public static void UnsubscribeAll<TEventArgs>(ref EventHandler<TEventArgs> handler)
            where TEventArgs : EventArgs
        {
            if (null != handler)
            {
                var invocationList = handler.GetInvocationList();
                if (null != invocationList)
                {
                    for (int i = invocationList.Length - 1; i >= 0; i--)
                        handler -= (EventHandler<TEventArgs>)invocationList[i];
                }
            }
        }


    }
}
