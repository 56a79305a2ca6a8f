namespace BizRules
{
    using System;
    using Aim;

    /// <summary>Forwarded events class that manages forwarded event handlers.</summary>
    public class ForwardedEvents
    {
        private EventHandler<ItemEventArgs<object>> m_Inform;

        /// <summary>Forwarded event type of the Inform event.</summary>
        public event EventHandler<ItemEventArgs<object>> Inform
        {
            add
            {
                m_Inform += value;
            }
            remove
            {
                m_Inform -= value;
            }
        }

        /// <summary>Raise the Inform event.</summary>
        public void RaiseInform(object item, object info)
        {
            var e = new ItemEventArgs<object>(item);
            // The info is turned into a string with ToStringSafe before it is attached to the
            // event args.
            e.Info = info.ToStringSafe();
            e.FireWithScriptListeners(()=>m_Inform, this);
        }

        /// <summary>Manager based Raise the Inform event.</summary>
        public static void Raise(object item, object info)
        {
            // Each call builds a fresh instance with no handlers attached, so only script
            // listeners can see this event.
            new ForwardedEvents().RaiseInform(item, info);
        }
    }
}
