/*
 * Callback that reports whether multiplayer setup succeeded.
 */
namespace CalbeVio.Multiplayer.Game
{
	public delegate void OnMultiplayerSetupResultDelegate(bool success);
}
