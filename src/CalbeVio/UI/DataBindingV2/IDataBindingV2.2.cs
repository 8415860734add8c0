/*
 * Typed binding with two change events and reflection-based adding and removing of change
 * handlers. It also exposes a read-only value, an IsWritable property and AsWritable for the
 * writable view.
 */
using System;

namespace CalbeVio.UI.DataBindingV2
{
	public interface IDataBindingV2<T>
	{
		event Action<T> OnDataChangedAdvanced;
		event Action OnDataChanged;
		void AddOnDataChangedUsingReflection(Action action);
		void RemoveOnDataChangedUsingReflection(Action action);

		T DataValue { get; }
		bool IsWritable { get; }
		IWritableDataBindingV2<T> AsWritable();
	}
}
