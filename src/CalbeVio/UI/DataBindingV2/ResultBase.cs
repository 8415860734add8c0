/*
 * A result that can report whether it succeeded.
 */
namespace CalbeVio.UI.DataBindingV2
{
	public interface ResultBase
	{
		bool IsSuccess();
	}
}
