/*
 * Parameterless callback raised after the room is left.
 */
namespace CalbeVio.Multiplayer.Game
{
	public delegate void OnRoomLeftDelegate();
}
