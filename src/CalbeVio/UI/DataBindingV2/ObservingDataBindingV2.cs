/*
 * Wraps a read function as a read-only binding that refreshes itself by polling. Each poll calls
 * the function and stores the result through the change-detecting DataValue setter. It then queues
 * the next poll on ThreadingHandler's main-thread queue with PollIntervalInSeconds. Listeners fire
 * only when a polled value differs from the stored one, and UpdateNow reads once outside that
 * schedule.
 */
namespace CalbeVio.UI.DataBindingV2
{
	using CalbeVio.Singleton;
	using CalbeVio.Threading;
	using System;
	using UnityEngine;

	public class ObservingDataBindingV2<T> : IDataBindingV2<T>
	{
		private Action<T> onDataChangedAdvanced;
		private Action onDataChanged;

		private int PollIntervalInSeconds;
		private Func<T> ReadDataValue;

		private T dataValue;

		public event Action<T> OnDataChangedAdvanced
		{
			add { onDataChangedAdvanced += value; }
			remove { onDataChangedAdvanced -= value; }
		}

		public event Action OnDataChanged
		{
			add { onDataChanged += value; }
			remove { onDataChanged -= value; }
		}

		public void AddOnDataChangedUsingReflection(Action action)
		{
			onDataChanged += action;
		}

		public void RemoveOnDataChangedUsingReflection(Action action)
		{
			onDataChanged -= action;
		}

		private void PollInternal()
		{
			DataValue = ReadDataValue.Invoke();
		}

		/// <summary>
		/// Reads and then re-queues itself, so the single call from the constructor starts a chain
		/// that keeps repeating; nothing in this class ends it.
		/// </summary>
		private void Poll()
		{
			this.PollInternal();

			Singleton<ThreadingHandler>.Instance.QueueOnMainThread(this.Poll, this.PollIntervalInSeconds);
		}

		public void UpdateNow()
		{
			this.PollInternal();
		}

		public bool IsWritable
		{
			get { return false; }
		}

		public IWritableDataBindingV2<T> AsWritable()
		{
			throw new InvalidOperationException("An ObservableDataBinding is not writable");
		}

		public T DataValue
		{
			get
			{
				return dataValue;
			}

			// The protected setter keeps outside code from assigning the value. Any value that is
			// not Equals-equal replaces the stored one and raises both events, advanced first.
			protected set
			{
				if ((value == null && dataValue != null) || (value != null && value.Equals(dataValue) == false))
				{
					dataValue = value;

					InvokeDataChanged();
				}
			}
		}

		public void InvokeDataChanged()
		{
			if (onDataChangedAdvanced != null)
			{
				onDataChangedAdvanced.Invoke(dataValue);
			}

			if (onDataChanged != null)
			{
				onDataChanged.Invoke();
			}
		}

		public ObservingDataBindingV2(Func<T> readDataValue, Action onDataChanged = null, Action<T> onDataChangedAdvanced = null, int pollIntervalInSeconds = 5)
		{
			ReadDataValue = readDataValue;
			PollIntervalInSeconds = pollIntervalInSeconds;

			// Polling starts before the constructor's listeners are attached, so the first read
			// fires none of them. They are then invoked directly, once, with the value already
			// read.
			this.Poll();

			if (onDataChanged != null)
			{
				this.onDataChanged += onDataChanged;

				onDataChanged.Invoke();
			}

			if (onDataChangedAdvanced != null)
			{
				this.onDataChangedAdvanced += onDataChangedAdvanced;

				onDataChangedAdvanced.Invoke(DataValue);
			}
		}
	}
}
