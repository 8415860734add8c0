/*
 * Callback for a message whose sending raised an exception.
 */
namespace CalbeVio.Multiplayer.Game
{
	public delegate void OnMessageSentWithExceptionDelegate (Message.IMessage message, System.Exception exception);
}
