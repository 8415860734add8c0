/*
 * Callback with the list of participants that disconnected.
 */
using System.Collections.Generic;

namespace CalbeVio.Multiplayer.Game
{
	public delegate void OnPeersDisconnectedDelegate(List<Participant> peers);
}
