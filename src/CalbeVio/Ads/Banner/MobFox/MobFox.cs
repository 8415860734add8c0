/*
 * Banner implementation that reports no supported platform and answers every show request with
 * failure, so it displays nothing; its init hooks only log when debugging.
 */
using JetBrains.Annotations;

using CalbeVio.Logging;
using CalbeVio.Ads;
using CalbeVio.Ads.Banner;
using CalbeVio.Singleton;

namespace CalbeVio.Ads.Banner.MobFox
{
	public class MobFox : BannerBase
	{
		#region Members
		private bool BannerClicked;
		#endregion

		#region Methods
		protected override void InitOnStart ()
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info (this, "InitOnStart");
			}

		}

		protected override void InitOnAwake ()
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info (this, "InitOnAwake");
			}
		}

		protected override void ShowBannerInternal (BannerShownDelegate callbackResult)
		{
			if (callbackResult != null)
			{
				// The callback receives false and a null result, so callers must accept a null
				// second argument.
				callbackResult.Invoke(false, null);
			}
		}

		protected override bool CloseBannerInternal ()
		{
			// Nothing is ever shown, so closing always reports false.
			return false;
		}

		protected override bool IsSupportedPlatform ()
		{
			return false;
		}

		private void CacheBanner ()
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log (this, "CacheBanner");
			}
		}
		#endregion
	}
}
