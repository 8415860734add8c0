/*
 * Enums for where a background texture is placed (top or bottom) and whether a background is a
 * texture or a plain color.
 */
namespace AquariumEngine
{
	public enum BackgroundTexPlacement
	{
		Top,
		Bottom
	}

	public enum BackgroundType
	{
		Texture,
		Color
	}
}
