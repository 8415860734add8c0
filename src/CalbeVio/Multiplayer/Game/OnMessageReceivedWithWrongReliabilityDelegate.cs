/*
 * Callback for a message that arrived with unexpected reliability.
 */
using CalbeVio.Multiplayer.Message;

namespace CalbeVio.Multiplayer.Game
{
	public delegate void OnMessageReceivedWithWrongReliabilityDelegate(Participant sender, IMessage message);
}
