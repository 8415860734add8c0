/*
 * Setup progress callback with a message text and a float progress value.
 */
namespace CalbeVio.Multiplayer.Game
{
	public delegate void OnMultiplayerSetupProgressDelegate (string message, float progress);
}
