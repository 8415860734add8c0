/*
 * Typed value binding with two change events, a read-only value and a writable view from
 * AsWritable.
 */
using System;

namespace CalbeVio.UI.DataBinding
{
	public interface IDataBinding<T>
	{
		event Action<T> OnDataChangedAdvanced;
		event Action OnDataChanged;
		T DataValue { get; }
		bool IsWritable();
		IWritableDataBinding<T> AsWritable();
	}
}
