/*
 * Swim styles: Default, FreeSwimmer or Ground.
 */
namespace AquariumEngine
{
	public enum SwimType
	{
		Default,
		FreeSwimmer,
		Ground
	}
}
