using System;

namespace CalbeVio.UI.DataBinding
{
	// Base class for a databinding utility
	public interface IDataBinding<T>
    {
         T DataValue { get; }

         event Action<T> OnDataChangedAdvanced;
          event Action OnDataChanged;

         /// <summary>
         /// Check this before AsWritable; ObservingDataBinding always throws from AsWritable.
         /// </summary>
         bool IsWritable();
        IWritableDataBinding<T> AsWritable();
    }
}
