/*
 * The transport scheme for requests, either Http or Https.
 */
namespace CalbeVio.Network
{
	public enum Protocols
	{
		Http,
		Https
	}
}
