/*
 * Holds one always-writable value and raises both change events only when a new value differs from
 * the current one.
 */
using System;

namespace CalbeVio.UI.DataBinding
{
	public class DataBinding<T> : IWritableDataBinding<T>
	{
		/// <summary>
		/// The value is set before anyone can subscribe, so no event fires for it.
		/// </summary>
		public DataBinding(T val)
		{
			DataValue = val;
		}
		
		public event Action<T> OnDataChangedAdvanced;
		
		public event Action OnDataChanged;

		private T dataValue;

		public bool IsWritable()
		{
			return true;
		}
		
		public IWritableDataBinding<T> AsWritable()
		{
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
				// object.Equals copes with null on either side, so writing the current value again
				// notifies nobody. The typed event fires before the untyped one.
				if(!object.Equals(value, dataValue))
				{
					dataValue = value;
					
					if(OnDataChangedAdvanced != null)
					{
						OnDataChangedAdvanced(dataValue);
					}

					if(OnDataChanged != null)
					{
						OnDataChanged();
					}
				}
			}
		}
	}
}
