/*
 * Adds a setter by redeclaring DataValue with new; references typed as IDataBinding<T> see only
 * the getter.
 */
namespace CalbeVio.UI.DataBinding
{
	public interface IWritableDataBinding<T> : IDataBinding<T>
	{
		new T DataValue { get; set; }
	}
}
