namespace BizRules
{
    using Aim;
    using System;
    using System.ComponentModel;

    /// <summary>Abstract class representing the Domain Base pattern.</summary>
    [Serializable]
    public abstract class DomainBase : NotifierBase
    {
        private string m_Id;
        /// <summary>
        /// The field attribute keeps the handler list out of serialized data, so handlers never
        /// travel with a stored object.
        /// </summary>
        [field: NonSerialized]
        private EventHandler m_SomeEvent;

        /// <summary>Constructor.</summary>
        protected DomainBase()
        {
        }

        /// <summary>Convert this instance to a string.</summary>
        public override string ToString()
        {
            return Id;
        }

        /// <summary>Raises the Inform event.</summary>
        protected override void OnInform(InfoEventArgs e)
        {
            e.FireWithScriptListeners(base.OnInform, this);
        }

        /// <summary>Raises the PropertyChanging event.</summary>
        protected override void OnPropertyChanging(PropertyChangingEventArgs e)
        {
            e.FireWithScriptListeners(base.OnPropertyChanging, this);
        }

        /// <summary>raises the PropertyChanged event.</summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            e.FireWithScriptListeners(base.OnPropertyChanged, this);
        }

        /// <summary>Raises the Deserialized event.</summary>
        protected override void OnDeserialized(EventArgs e)
        {
            e.FireWithScriptListeners(base.OnDeserialized, this);
        }

        /// <summary>An event to represnt when the SomeEvent event happens.</summary>
        public event EventHandler SomeEvent
        {
            add
            {
                m_SomeEvent += value;
            }
            remove
            {
                m_SomeEvent -= value;
            }
        }

        /// <summary>Handler for the SomeEvent event.</summary>
        protected virtual void OnSomeEvent(EventArgs e)
        {
            // The handler is passed as a delegate, so the field is read at fire time and includes
            // handlers added after this call.
            e.FireWithScriptListeners(()=>m_SomeEvent, this);
        }

        /// <summary>Raise the SomeEvent event.</summary>
        public void RaiseSomeEvent()
        {
            OnSomeEvent(EventArgs.Empty);
        }

        /// <summary>Gets the count of handlers assigned to the SomeEvent event.</summary>
        public int GetSomeEventHandlerCount()
        {
            // A field-like event is null until its first handler is added, so no handlers means
            // zero.
            EventHandler handler = m_SomeEvent;
            if (null == handler) return 0;
            return handler.GetInvocationList().Length;
        }

        /// <summary>Determine if this object is equal to another by comparing the Id properties.</summary>
        public override bool Equals(object obj)
        {
            // Equality requires the exact runtime type as well as the Id, so a derived type and
            // its base never compare equal even when the Ids match.
            if (null == obj || obj.GetType() != GetType()) return false;
            // Two instances that both have a null Id compare equal.
            return ((DomainBase)obj).Id == Id;
        }

        /// <summary>A hash code for this object based on the Id properties.</summary>
        public override int GetHashCode()
        {
            // The hash follows Id, so changing Id while the object sits in a hashed collection
            // leaves it filed under its old hash.
            return FastHash.Start.Hash(Id);
        }

        /// <summary>Gets or sets the Id property of the instance.</summary>
        public string Id
        {
            get { return this.Get(m_Id, null); }
            set { Set(ref m_Id, value, "Id"); }
        }

        /// <summary>Refresh all data on the instance from the datasource.</summary>
        public virtual void Refresh()
        {
        }
    }
}
