/*
 * Parameterless callback raised when every player is offline.
 */
namespace CalbeVio.Multiplayer.Game
{
	public delegate void OnAllPlayersOfflineDelegate();
}
