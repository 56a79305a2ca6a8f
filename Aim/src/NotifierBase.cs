/*
 * Base for objects that report property changes, routing field assignment through Set so that veto
 * hooks, equality checks and changing and changed notifications happen in one place. While an
 * initialization window is open (BeginInit through EndInit, also reachable through
 * ISupportInitialize), Set just stores values without notifying. The three events use lock-free
 * subscription and their handler fields are excluded from serialization. The serialization
 * callbacks forward to virtual hooks and, after deserialization, raise Deserialized unless the
 * object was saved mid-initialization.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Threading;

namespace Aim
{
    [System.Serializable]
    public abstract class NotifierBase : IRaisePropertyChanged, ISaveInitializeState, ISupportInitialize, IHandleInfo
    {
        /// <summary>
        /// Flag kept as an int, 1 while initializing and 0 otherwise, because Interlocked.Exchange
        /// works on int, not bool.
        /// </summary>
        private int m_IsInitializing;
        /// <summary>
        /// Single slot used by SaveInitState and RestoreInitState; a second save overwrites the
        /// first.
        /// </summary>
        private int m_InitState;


        protected NotifierBase()
        {
            
        }

        protected bool IsInitializing()
        {
            return m_IsInitializing != 0;
        }

        /// <summary>
        /// Not counted: two BeginInit calls are undone by one EndInit.
        /// </summary>
        protected void BeginInit()
        {
            Interlocked.Exchange(ref m_IsInitializing, 1);
        }

        protected void EndInit()
        {
            Interlocked.Exchange(ref m_IsInitializing, 0);
        }

        #region NotifyPropertyChanged

        /// <summary>
        /// Subscribers stay out of the serialized graph, and the field is null after
        /// deserialization until handlers subscribe again.
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler m_PropertyChanged;

        /// <summary>
        /// Runs the full change protocol: OnChangingCore may veto or rewrite the value, then
        /// PropertyChanging fires, the field is assigned, and OnChangedCore and PropertyChanged
        /// follow. Example: field 5 set to 7 raises both events and returns true; set to 5 raises
        /// nothing and returns false; a veto leaves the field untouched and returns false.
        /// </summary>
        private bool SetPropertyInitialized<T>(ref T field, T value, string property)
        {
            bool ok = OnChangingCore(property, ref value);
            if (ok)
            {
                bool sameValue = object.Equals(field, value);
                if (!sameValue) OnPropertyChanging(new PropertyChangingEventArgs(property));
                // Assigned even when object.Equals reports the values equal, so an equal but
                // distinct instance replaces the old one without any notification.
                field = value;
                if (!sameValue)
                {
                    OnChangedCore(property, value);
                    RaisePropertyChanged(property);
                }
                return !sameValue;
            }
            return false;
        }

        /// <summary>
        /// Pass-through hook that lets a derived class intercept reads of a backing value.
        /// </summary>
        protected virtual T Get<T>(T value, string property = null)
        {
            return value;
        }

        protected bool Set<T>(ref T field, T value, string property = null)
        {
            // During initialization no veto, equality test or event applies and the result is
            // always true; OnSetDuringInitialization may still adjust the stored value through
            // ref.
            if (IsInitializing())
            {
                field = value;
                OnSetDuringInitialization(property, ref field);
                return true;
            }
            return SetPropertyInitialized(ref field, value, property);
        }

        protected virtual void OnSetDuringInitialization<T>(string property, ref T newValue)
        {

        }

        protected virtual bool OnChangingCore<T>(string property, ref T newValue)
        {
            return true;
        }

        protected virtual void OnPropertyChanging(PropertyChangingEventArgs e)
        {
         EventHelper.Fire(m_PropertyChanging, this, e);
        }

        protected virtual void OnChangedCore<T>(string property, T newValue)
        {
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            EventHelper.Fire(m_PropertyChanged, this, e);            
        }

        /// <summary>
        /// Lock-free subscription: combine with the handler last read, then CompareExchange stores
        /// the result only if the field still holds that handler; if another thread changed it,
        /// retry with the value returned. The other two events use the same loop.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler oldHandler;
                PropertyChangedEventHandler currentHandler = m_PropertyChanged;
                do
                {
                    oldHandler = currentHandler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Combine(oldHandler, value);
                    currentHandler = Interlocked.CompareExchange(ref m_PropertyChanged, newHandler, oldHandler);
                } while ((object)currentHandler != (object)oldHandler);
            }
            remove
            {
                PropertyChangedEventHandler oldHandler;
                PropertyChangedEventHandler currentHandler = m_PropertyChanged;
                do
                {
                    oldHandler = currentHandler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Remove(oldHandler, value);
                    currentHandler = Interlocked.CompareExchange(ref m_PropertyChanged, newHandler, oldHandler);
                } while ((object)currentHandler != (object)oldHandler);
            }
        }

        public virtual void RaisePropertyChanged()
        {
            // An empty property name follows the INotifyPropertyChanged convention that all
            // properties changed.
            OnPropertyChanged(new PropertyChangedEventArgs(String.Empty));
        }

        public virtual void RaisePropertyChanged(string property)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(property));
        }

        public void RaisePropertyChanged<TProperty>(Expression<Func<TProperty>> property)
        {
            // A null expression is ignored; otherwise the name of the member ExpressionHelper
            // resolves from the expression is raised.
            if (null == property) return;
            RaisePropertyChanged(ExpressionHelper.MemberInfo(property).Name);
        }

        #endregion

        #region NotifyPropertyChanging

        [NonSerialized]
        private PropertyChangingEventHandler m_PropertyChanging;

        public event PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                PropertyChangingEventHandler oldHandler;
                PropertyChangingEventHandler currentHandler = m_PropertyChanging;
                do
                {
                    oldHandler = currentHandler;
                    PropertyChangingEventHandler newHandler = (PropertyChangingEventHandler)Delegate.Combine(oldHandler, value);
                    currentHandler = Interlocked.CompareExchange(ref m_PropertyChanging, newHandler, oldHandler);
                } while ((object)currentHandler != (object)oldHandler);
            }
            remove
            {
                PropertyChangingEventHandler oldHandler;
                PropertyChangingEventHandler currentHandler = m_PropertyChanging;
                do
                {
                    oldHandler = currentHandler;
                    PropertyChangingEventHandler newHandler = (PropertyChangingEventHandler)Delegate.Remove(oldHandler, value);
                    currentHandler = Interlocked.CompareExchange(ref m_PropertyChanging, newHandler, oldHandler);
                } while ((object)currentHandler != (object)oldHandler);
            }
        }

        #endregion

        #region ISupportInitialize

        void ISupportInitialize.BeginInit()
        {
            BeginInit();
        }

        void ISupportInitialize.EndInit()
        {
            EndInit();
        }

        #endregion

        #region ISupportInitializeNotification

        /// <summary>
        /// True whenever no initialization window is open, including before BeginInit was ever
        /// called.
        /// </summary>
        public bool IsInitialized()
        {
            return !IsInitializing();
        }

        #endregion

        #region ISaveInitializeState

        void ISaveInitializeState.SaveInitState()
        {
            // The current flag is copied aside; RestoreInitState writes it back, so a caller can
            // change the initialization state temporarily and then return to it.
            Interlocked.Exchange(ref m_InitState, m_IsInitializing);
        }

        void ISaveInitializeState.RestoreInitState()
        {
            Interlocked.Exchange(ref m_IsInitializing, m_InitState);
        }

        #endregion

        #region IHandleInfo

        [NonSerialized]
        private EventHandler<InfoEventArgs> m_Inform;

        protected virtual void OnInform(InfoEventArgs e)
        {
            EventHelper.Fire(m_Inform, this, e);
        }

        public event EventHandler<InfoEventArgs> Inform
        {
            add
            {
                EventHandler<InfoEventArgs> oldHandler;
                EventHandler<InfoEventArgs> currentHandler = m_Inform;
                do
                {
                    oldHandler = currentHandler;
                    EventHandler<InfoEventArgs> newHandler = (EventHandler<InfoEventArgs>)Delegate.Combine(oldHandler, value);
                    currentHandler = Interlocked.CompareExchange(ref m_Inform, newHandler, oldHandler);
                } while ((object)currentHandler != (object)oldHandler);
            }
            remove
            {
                EventHandler<InfoEventArgs> oldHandler;
                EventHandler<InfoEventArgs> currentHandler = m_Inform;
                do
                {
                    oldHandler = currentHandler;
                    EventHandler<InfoEventArgs> newHandler = (EventHandler<InfoEventArgs>)Delegate.Remove(oldHandler, value);
                    currentHandler = Interlocked.CompareExchange(ref m_Inform, newHandler, oldHandler);
                } while ((object)currentHandler != (object)oldHandler);
            }
        }

        public void RaiseInform(object info)
        {
            // The info object is turned into text through ToStringSafe before being wrapped in the
            // event data.
            OnInform(new InfoEventArgs(info.ToStringSafe(false)));
        }
        #endregion

        #region IDeserializationCallback

        /// <summary>
        /// Raised when all child objects including collections are completely deserialized.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler Deserialized;

        /// <summary>
        /// The formatter calls these private callbacks; each forwards to a virtual hook so derived
        /// classes can react without declaring attributes of their own.
        /// </summary>
        [OnSerializing]
        private void BeginSerializing( StreamingContext c )
        {
            OnBeginSerializing(c);
        }
        protected virtual void OnBeginSerializing(StreamingContext c)
        {
        }

        [OnSerialized]
        private void AfterSerialized(StreamingContext c)
        {
            OnAfterSerialized(c);
        }

        protected virtual void OnAfterSerialized(StreamingContext c)
        {
            
        }

        [OnDeserializing]
        private void BeginDeserializing( StreamingContext c )
        {
            OnBeginDeserializing(c);
        }

        protected virtual void OnBeginDeserializing(StreamingContext c)
        {
        }

        [OnDeserialized]
        private void AfterDeserialized( StreamingContext c )
        {
            OnAfterDeserialized(c);
            // m_IsInitializing is serialized, so an object saved between BeginInit and EndInit
            // comes back still initializing and Deserialized is not raised.
            if (IsInitialized()) OnDeserialized(EventArgs.Empty);
        }
        protected virtual void OnAfterDeserialized(StreamingContext c)
        {
        }

        /// <summary>
        /// Raises the <see cref="Deserialized"/> This is automatically 
        /// called when ObjectGraph is finished with deserialization
        /// </summary>
        /// <param name="e">A <see cref="System.EventArgs"/> that contains the event data.</param>
        protected virtual void OnDeserialized(EventArgs e)
        {
            EventHelper.Fire(Deserialized, this);
        }
        #endregion
    }
}
