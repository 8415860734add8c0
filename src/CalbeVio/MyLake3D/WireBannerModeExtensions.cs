/*
 * Maps each banner mode to a delay: 1 for NearlyImmediate, 5 for InitialStart and 10 for any other
 * mode.
 */
using UnityEngine;

namespace CalbeVio.MyLake3D {
	public static class WireBannerModeExtensions {

		public static int GetDelay(this WireBannerMode mode)
		{
			switch (mode) {
				case WireBannerMode.NearlyImmediate:
					return 1;
				case WireBannerMode.InitialStart:
					return 5;
                default:
					return 10;
			}
		}

	}
}
