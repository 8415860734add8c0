/*
 * Callback for received raw bytes that raised an exception.
 */
namespace CalbeVio.Multiplayer.Game
{
	public delegate void OnMessageReceivedWithExceptionDelegate(Participant sender, byte[] message, System.Exception exception);
}
