/*
 * Social behaviour kinds for fish: neutral, school, aggressive or the AnemoneFish case.
 */
namespace AquariumEngine
{
    public enum SocialType
    {
		Neutral,
		School,
		Aggressive,
		AnemoneFish
	}
}
