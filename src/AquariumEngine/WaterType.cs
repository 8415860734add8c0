/*
 * Water kinds: fresh, salt, or Universal for both.
 */
namespace AquariumEngine
{
	public enum WaterType
	{
		Fresh,
		Salt,
		Universal
	}
}
