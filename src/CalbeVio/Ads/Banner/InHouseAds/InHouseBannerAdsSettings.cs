/*
 * Holds the callbacks that show and close in-house banner ads, plus their refresh interval, so
 * banner code can call the host's handlers without knowing them. Each Invoke method does nothing
 * when its callback is null.
 */
using CalbeVio.Ads.Banner;

namespace CalbeVio.Ads.Banner.InHouseAds
{
	public class InHouseBannerAdsSettings
	{
		#region Delegates
		protected OnShowInHouseBannerAdDelegate ShowBannerAd;
		protected OnCloseInHouseBannerAdDelegate CloseBannerAd;
		#endregion

		#region Construction
		public InHouseBannerAdsSettings (OnShowInHouseBannerAdDelegate showBannerAd,
			OnCloseInHouseBannerAdDelegate closeBannerAd, int refreshRateInSeconds = 30)
		{
			this.ShowBannerAd = showBannerAd;
			this.CloseBannerAd = closeBannerAd;
			this.RefreshRateInSeconds = refreshRateInSeconds;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Set to 30 seconds by default through the constructor; only subclasses can change it
		/// afterwards.
		/// </summary>
		public int RefreshRateInSeconds { get; protected set; }
		#endregion

		#region Methods
		public void InvokeShowBannerAd (BannerPosition position)
		{
			if (ShowBannerAd != null)
			{
				ShowBannerAd (position);
			}
		}

		public void InvokeCloseBannerAd ()
		{
			if (CloseBannerAd != null)
			{
				CloseBannerAd ();
			}
		}
		#endregion
	}
}
