/*
 * Nine kinds of fish targets, from plain moves to food, schooling, escape and staying.
 */
namespace AquariumEngine
{
	public enum TargetType
	{
		DefaultMove,
		PreciseMove,
		LookAt,
		Nibble,
		Food,
		Path,
		School,
		Escape,
		Stay
	}
}
