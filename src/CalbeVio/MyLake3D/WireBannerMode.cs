/*
 * Three wire banner modes: Normal, InitialStart and NearlyImmediate.
 */
namespace CalbeVio.MyLake3D
{
	public enum WireBannerMode {
		Normal,
		InitialStart,
		NearlyImmediate,
	}
}
