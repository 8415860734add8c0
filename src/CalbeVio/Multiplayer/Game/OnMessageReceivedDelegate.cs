/*
 * Callback for a decoded message, with its sender, an in-order flag and an online flag.
 */
using CalbeVio.Multiplayer.Message;

namespace CalbeVio.Multiplayer.Game
{
	public delegate void OnMessageReceivedDelegate(Participant sender, IMessage message, bool inOrder, bool playerOnline);
}
