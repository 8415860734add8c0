/*
 * A request that can be stopped with Cancel.
 */
namespace CalbeVio.Network.Request
{
	public interface ICancellableRequest
	{
		void Cancel();
	}
}
