using System;
using System.Diagnostics.Contracts;
using System.Diagnostics.Eventing.Reader;
using System.Runtime.Serialization;
using System.Threading;
using System.Xml.Serialization;
using Aim;
using Aim.EA;
using Aim.Scripting;

namespace BizRules.DataModels
{
	/// <summary>
	/// Base for business objects compared by Id; change, info and deserialization notifications
	/// also reach script listeners.
	/// </summary>
	[Serializable]
	public abstract class DomainBase : NotifierBase, IHandleInfo
	{
		#region Fields

		private string m_Id;

		#endregion

		#region Constructors

		protected DomainBase()
		{
		}

		#endregion

		#region Events

		/// <summary>
		/// Not serialized, so a deserialized object starts with no subscribers.
		/// </summary>
		[NonSerialized]
		private EventHandler m_SomeEvent;
		/// <summary>
		/// Add and remove retry with CompareExchange until no other thread replaced the delegate in
		/// between, so concurrent subscriptions are never lost without a lock.
		/// </summary>
		public event EventHandler SomeEvent
		{
			add
			{
				//1. Capture the value of the event field to a temporary variable
				EventHandler origEvent;
				EventHandler newEvent;
				do
				{
					origEvent = m_SomeEvent;

					//2. Calculate the new event handler
					newEvent = (EventHandler)Delegate.Combine(origEvent, value);

					//3. Update the event field and Assign the first argument (m_SomeEvent) 
					//to the value stored in the second (origEvent).
					//If the values are equal, then replace the value of the first argument (m_SomeEvent) 
					//with the third argument (newEvent).
					//The original value of the first argument is returned. 
				} while (origEvent != Interlocked.CompareExchange(ref m_SomeEvent, newEvent, origEvent));
			}
			remove
			{
				//1. Capture the value of the event field to a temporary variable
				EventHandler origEvent;
				EventHandler newEvent;
				do
				{
					origEvent = m_SomeEvent;

					//2. Calculate the new event handler
					newEvent = (EventHandler)Delegate.Remove(origEvent, value);

					//3. Update the event field and Assign the first argument (m_SomeEvent) 
					//to the value stored in the second (origEvent).
					//If the values are equal, then replace the value of the first argument (m_SomeEvent) 
					//with the third argument (newEvent).
					//The original value of the first argument is returned. 
				} while (origEvent != Interlocked.CompareExchange(ref m_SomeEvent, newEvent, origEvent));
			}
		} 

		public void RaiseSomeEvent()
		{
			OnSomeEvent(EventArgs.Empty);
		}

		/// <summary>
		/// Returns 0 when nobody is subscribed, since the field is null then.
		/// </summary>
		public int GetSomeEventHandlerCount()
		{
			EventHandler handler = m_SomeEvent;
			if (null == handler) return 0;
			return handler.GetInvocationList().Length;
		}

		#endregion

		#region IObservableObject Overrides

		protected override void OnInform([NotNull] InfoEventArgs e)
		{
			e.FireWithScriptListeners(base.OnInform, this);
		}

		protected override void OnPropertyChanging([NotNull] System.ComponentModel.PropertyChangingEventArgs e)
		{
			e.FireWithScriptListeners(base.OnPropertyChanging, this);
		}

		protected override void OnPropertyChanged([NotNull] System.ComponentModel.PropertyChangedEventArgs e)
		{
			e.FireWithScriptListeners(base.OnPropertyChanged, this);
		}

		protected override void OnDeserialized(EventArgs e)
		{
			e.FireWithScriptListeners(base.OnDeserialized, this);
		}

		#endregion

		#region Methods

		protected virtual void OnSomeEvent(EventArgs e)
		{
			// Passes a getter rather than the delegate, so handlers are read when the event fires.
			e.FireWithScriptListeners(() => m_SomeEvent, this);
		}

		/// <summary>
		/// Equality needs the exact same runtime type and the same Id; two objects of one type with
		/// null Ids compare equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null || obj.GetType() != this.GetType()) return false;

			var other = (DomainBase)obj;
			return other.Id == this.Id;
		}

		/// <summary>
		/// Hash depends only on Id, so changing Id while the object sits in a hash-based collection
		/// makes it unfindable there.
		/// </summary>
		public override int GetHashCode()
		{
			return FastHash.Start.Hash(Id);
		}

		#endregion

		#region Overridables

		/// <summary>
		/// Hook run by the repository after a save or delete; does nothing by default.
		/// </summary>
		public virtual void Refresh()
		{
		}

		#endregion

		#region Properties

		public string Id
		{
			get { return Get<string>(m_Id, null); }
			// Goes through Set so changing Id raises the property change notifications.
			set { Set(ref m_Id, value, "Id"); }
		}
		#endregion
	}

}
