/*
 * Writable binding that adds a setter and an explicit InvokeDataChanged.
 */
namespace CalbeVio.UI.DataBindingV2
{
	public interface IWritableDataBindingV2<T>: IDataBindingV2<T>
	{
		new T DataValue { get; set; }
		void InvokeDataChanged();
	}
}
