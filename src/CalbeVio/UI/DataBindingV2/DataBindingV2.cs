using System;
using UnityEngine;

namespace CalbeVio.UI.DataBindingV2
{
	// Strongly typed data binding.  For now we duplicate internally for observable databindings.  We may introduce a generic interface for the data
	// value in the future.  But for now it is not worth the cost.  The important thing is that these classes are exposed to the programmer the same way
	// as the non typed bindings.
	public class DataBindingV2<T> : IWritableDataBindingV2<T>
	{
		private Action<T> onDataChangedAdvanced;
		private Action onDataChanged;

		private bool _IsWritable;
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

		public bool IsWritable
		{
			get { return _IsWritable; }

			protected set { _IsWritable = value; }
		}

		public IWritableDataBindingV2<T> AsWritable()
		{
			if (!IsWritable)
			{
				throw new InvalidOperationException("The DataBinding is not writable");
			}

			return this;
		}

		public T DataValue
		{
			get
			{
				return dataValue;
			}

			set
			{
				if (!IsWritable)
				{
					throw new InvalidOperationException("The DataBinding is not writable");
				}

				// Uses Equals, so equal values, including null written over null, raise no event.
				// For a reference type that changes in place, the change goes unnoticed unless
				// InvokeDataChanged is called.
				if ((value == null && dataValue != null) || (value != null && value.Equals(dataValue) == false))
				{
					dataValue = value;

					InvokeDataChanged();
				}
			}
		}

		// For now this is a non-virtual method.
		public void InvokeDataChanged()
		{
			// The advanced listeners always run before the plain ones.
			if (onDataChangedAdvanced != null)
			{
				onDataChangedAdvanced.Invoke(dataValue);
			}

			if (onDataChanged != null)
			{
				onDataChanged.Invoke();
			}
		}

		public DataBindingV2(T val, Action onDataChanged = null, Action<T> onDataChangedAdvanced = null, bool writeable = true)
		{
			// The constructor invokes the listeners it is given, even though the value has not
			// changed.
			IsWritable = writeable;

			dataValue = val;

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
