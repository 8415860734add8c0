/*
 * Callback for raw bytes that match no known message type.
 */
namespace CalbeVio.Multiplayer.Game
{
	public delegate void OnUnknownMessageReceivedDelegate(Participant sender, byte[] message);
}
