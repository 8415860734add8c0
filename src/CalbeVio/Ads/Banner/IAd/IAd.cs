/*
 * A banner provider whose platform check returns false, so BannerBase answers every ShowBanner
 * with a false result and every CloseBanner with false. Orientation changes still reach
 * OrientationChangeCodeWhenNotOpen, since BannerOpen never becomes true here.
 */
using UnityEngine;


using CalbeVio.Ads.Multipurpose.IAd;

using CalbeVio.Logging;

namespace CalbeVio.Ads.Banner.IAd
{
	public class IAd : BannerBase
	{
		private const int SECONDS_CHECK_BANNER_GONE = 10;

		public IAd() : base()
		{

		}

		private void InitAd()
		{


		}

		protected override void InitOnStart()
		{

		}

		protected override void InitOnAwake()
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info(this, "InitOnAwake");
			}

			ReloadOnOrientationChange = true;
		}

		protected override void ShowBannerInternal(BannerShownDelegate callbackResult)
		{
			if (callbackResult != null)
			{
				callbackResult(false, null);
			}
		}

		protected override bool CloseBannerInternal()
		{
			return false;
		}

		protected override bool IsSupportedPlatform()
		{
			return false;
		}

		public void OnLoaded()
		{

		}
	}
}
