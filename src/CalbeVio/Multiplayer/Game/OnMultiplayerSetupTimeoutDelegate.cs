/*
 * Parameterless callback raised when multiplayer setup times out.
 */
namespace CalbeVio.Multiplayer.Game
{
	public delegate void OnMultiplayerSetupTimeoutDelegate();
}
