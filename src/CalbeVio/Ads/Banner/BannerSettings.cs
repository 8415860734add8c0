/*
 * Holds the per-provider settings, the banner position, the opened/closed callbacks and the
 * ordered list of banner types to try. ShowNextAvailableBanner walks that list until one provider
 * reports success. Init and RecomputePrioritiesBanner pass this object to the provider singletons.
 * The list comes from ComputePrioritiesBanner, which is called once at construction and again at
 * most once per interval when RecomputePrioritiesBanner runs.
 */
using System.Collections.Generic;
using System.Collections;

using System;


using CalbeVio.Ads.Multipurpose.AdMob;
using CalbeVio.Ads.Multipurpose.AmazonAds;
using CalbeVio.Ads.Multipurpose.IAd;
using CalbeVio.Ads.Multipurpose.MobFox;

using CalbeVio.Ads.Banner.InHouseAds;

using CalbeVio.Logging;
using CalbeVio.Singleton;
using CalbeVio.Threading;

namespace CalbeVio.Ads.Banner
{
	public class BannerSettings
	{
		/// <summary>
		/// Minimum age of the priority list, in minutes, before RecomputePrioritiesBanner asks for
		/// a new one.
		/// </summary>
		private const int MINUTES_RECOMPUTE = 60;

		protected bool Initialized;

		public AmazonAdsSettings AmazonAdsSettings { get; protected set; }

		public IAdSettings IAdSettings { get; protected set; }

		public AdMobSettings AdMobSettings { get; protected set; }

		public MobFoxSettings MobFoxSettings { get; protected set; }

		public InHouseBannerAdsSettings InHouseAdsSettings { get; protected set; }

		private OnBannerOpenedDelegate OnBannerOpened;

		private OnBannerClosedDelegate OnBannerClosed;

		private DateTime LastRecompute;

		private IList<BannerTypes> PrioritiesBanner { get; set; }

		public Func<IList<BannerTypes>> ComputePrioritiesBanner { get; protected set; }

		public BannerPosition BannerPosition { get; protected set; }

		public BannerSettings(Func<IList<BannerTypes>> computePrioritiesBanner,
			AdMobSettings admobSettings = null,
			AmazonAdsSettings amazonAdsSettings = null,
			IAdSettings iAdSettings = null,
			MobFoxSettings mobFoxSettings = null,
			InHouseBannerAdsSettings inHouseAdsSettings = null,
			OnBannerOpenedDelegate callbackOpened = null,
			OnBannerClosedDelegate callbackClosed = null,
			BannerPosition position = BannerPosition.TopCenter)
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info(this, "ctor");
			}

			AdMobSettings = admobSettings;
			AmazonAdsSettings = amazonAdsSettings;
			IAdSettings = iAdSettings;
			MobFoxSettings = mobFoxSettings;

			InHouseAdsSettings = inHouseAdsSettings;

			ComputePrioritiesBanner = computePrioritiesBanner;

			OnBannerOpened = callbackOpened;

			OnBannerClosed = callbackClosed;

			BannerPosition = position;

			// Called at once, so computePrioritiesBanner must not be null. LastRecompute is set
			// here, so the first recompute waits a full interval.
			PrioritiesBanner = ComputePrioritiesBanner();

			LastRecompute = DateTime.UtcNow;
		}

		public void InvokeBannerOpened()
		{
			if (OnBannerOpened != null)
			{
				// The callback runs later on the main thread, not inside this call.
				ThreadingHandler.Instance.QueueOnMainThread(
					() =>
					{
						if (OnBannerOpened != null)
						{
							OnBannerOpened();
						}
					}
				);
			}
		}

		public void InvokeBannerClosed()
		{
			if (OnBannerClosed != null)
			{
				ThreadingHandler.Instance.QueueOnMainThread(
					() =>
					{
						if (OnBannerClosed != null)
						{
							OnBannerClosed();
						}
					}
				);
			}
		}

		public void RecomputePrioritiesBanner()
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info(this, "RecomputePrioritiesBanner");
			}

			if (DateTime.UtcNow.Subtract(LastRecompute).TotalMinutes <= MINUTES_RECOMPUTE)
			{
				return;
			}

			LastRecompute = DateTime.UtcNow;

			IList<BannerTypes> list = ComputePrioritiesBanner();

			// remove ends up holding the types in the new list but not in the old one. For
			// example, old [AdMob, InHouse] and new [AmazonAds, AdMob] leave [AmazonAds], and only
			// that provider gets RegisterSettings. List.Remove drops one occurrence per old entry,
			// so a duplicated type can remain.
			IList<BannerTypes> remove = (list == null) ? new List<BannerTypes>(0) : new List<BannerTypes>(list);

			IList<BannerTypes> remain = (PrioritiesBanner == null) ? new List<BannerTypes>(0) : new List<BannerTypes>(PrioritiesBanner);

			foreach (BannerTypes type in remain)
			{
				remove.Remove(type);
			}

			IBannerSingleton banner;

			foreach (BannerTypes type in remove)
			{
				banner = GetBanner(type);

				if (banner != null)
				{
					banner.RegisterSettings(this);
				}
			}

			// A null result is stored as an empty list, so ShowNextAvailableBanner can still copy
			// it.
			PrioritiesBanner = list ?? new List<BannerTypes>(0);
		}

		public void Init()
		{
			if (!Initialized)
			{
				// Set before the loop because GetBanner calls Init again; the flag stops that call
				// from recursing.
				Initialized = true;

				IBannerSingleton banner;

				foreach (BannerTypes type in PrioritiesBanner)
				{
					banner = GetBanner(type);

					if (banner != null)
					{
						banner.RegisterSettings(this);
					}
				}
			}
		}

		public void ShowNextAvailableBanner(BannerShownDelegate callbackResult)
		{
			List<BannerTypes> prioritiesBanner = new List<BannerTypes>(PrioritiesBanner);

			// Holds the callback itself, so the lambda can pass itself to each provider as the
			// result callback.
			List<BannerShownDelegate> helper = new List<BannerShownDelegate>();

			// Example with priorities [AdMob, InHouse]: the first call pops AdMob and asks it. If
			// AdMob reports false, the next call pops InHouse. The first true result goes to
			// callbackResult, and an empty list ends with false. Types with no singleton count as
			// failures.
			BannerShownDelegate cb = (bool res, BannerTypes? type) =>
				{
					if (res)
					{
						if (callbackResult != null)
						{
							callbackResult(res, type);
						}
					} else
					{
						if (prioritiesBanner.Count == 0)
						{
							if (callbackResult != null)
							{
								callbackResult(false, null);
							}
						} else
						{
							BannerTypes next = prioritiesBanner[0];
							prioritiesBanner.RemoveAt(0);

							IBannerSingleton banner = GetBanner(next);

							if (banner != null)
							{
								banner.ShowBanner(helper[0]);
							} else
							{
								helper[0](false, null);
							}
						}
					}
				};

			helper.Add(cb);

			cb(false, null);
		}

		public IBannerSingleton GetBanner(BannerTypes bannerType)
		{
			Init();

			return bannerType.GetBanner();
		}

		public int CloseAllBanners()
		{
			int count = 0;

			// Only providers whose singleton already exists are asked, and count is how many
			// CloseBanner calls returned true.
			foreach (BannerTypes bannerType in System.Enum.GetValues(typeof(BannerTypes)))
			{
				if (bannerType.IsInstantiated() &&
					bannerType.GetBanner().CloseBanner())
				{
					count++;
				}
			}

			return count;
		}
	}
}
