/*
 * Callback with the list of participants that connected.
 */
using System.Collections.Generic;

namespace CalbeVio.Multiplayer.Game
{
	public delegate void OnPeersConnectedDelegate(List<Participant> peers);
}
