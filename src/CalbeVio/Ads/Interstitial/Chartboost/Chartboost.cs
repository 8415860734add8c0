/*
 * Wraps the Chartboost SDK for two ad kinds at the default location: interstitials, tracked by
 * FullscreenAvailable and FullscreenOpen, and more-apps pages, tracked by MoreGamesAvailable and
 * MoreGamesOpen. On start it initialises through ChartboostBase, subscribes to the SDK's static
 * cache, display, close, dismiss and failure events, and schedules the first cache of each kind
 * after a delay. Show methods clear the available flag and display the ad. Display events send the
 * opened notification, while close or dismiss events send the closed notification at most once and
 * request the next cache. Network failures set a retry flag that is acted on when the app resumes.
 */
using System.Collections;
using JetBrains.Annotations;
using ChartboostSDK;

using CalbeVio.Ads.Multipurpose.Chartboost;
using CalbeVio.Logging;
using CalbeVio.Ads;
using CalbeVio.Ads.Interstitial;
using CalbeVio.Singleton;
using UnityEngine;

namespace CalbeVio.Ads.Interstitial.Chartboost
{
	public class Chartboost : InterstitialBase
	{
		#region Member variables
		/// <summary>
		/// Every SDK call uses this single location, so availability is tracked per ad kind, not
		/// per location.
		/// </summary>
		private CBLocation Location = CBLocation.Default;

		/// <summary>
		/// Set when a load failed for lack of network; OnApplicationPause consumes it on resume to
		/// schedule another cache attempt.
		/// </summary>
		private bool RetryMoreGamesLoad;
		private bool RetryInterstitialLoad;

		/// <summary>
		/// Seconds waited before each cache request started by the delayed coroutines.
		/// </summary>
		private static int DELAY_FOR_CACHE_IN_SECONDS=2;
		#endregion

		#region Methods
		protected override void InitOnStart ()
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info (this, "InitOnStart");
			}

			if (IsSupportedPlatform())
			{
				ChartboostBase.InitOnStartInternal (this, Settings.ChartboostSettings);

				// Both close and dismiss events are wired for each kind; the Open flags keep the
				// closed notification to one per display.
				ChartboostSDK.Chartboost.didCloseMoreApps += DidCloseMoreGames;
				ChartboostSDK.Chartboost.didCloseInterstitial += DidCloseInterstitial;

				ChartboostSDK.Chartboost.didCacheInterstitial += DidCacheInterstitial;
				ChartboostSDK.Chartboost.didCacheMoreApps += DidCacheMoreGames;

				ChartboostSDK.Chartboost.didDisplayInterstitial += DidDisplayInterstitial;
				ChartboostSDK.Chartboost.didDisplayMoreApps += DidDisplayMoreGames;

				ChartboostSDK.Chartboost.didFailToLoadInterstitial += DidFailToLoadInterstitial;
				ChartboostSDK.Chartboost.didFailToLoadMoreApps += DidFailToLoadMoreGames;

				ChartboostSDK.Chartboost.didDismissInterstitial += DidDismissInterstitial;
				ChartboostSDK.Chartboost.didDismissMoreApps += DidDismissMoreGames;

				// Caching is deferred by DELAY_FOR_CACHE_IN_SECONDS through coroutines rather than
				// done right after initialisation.
				StartCoroutine (CacheInterstitialDelayed ());
				StartCoroutine (CacheMoreGamesDelayed ());
			}
		}

		protected override void InitOnAwake ()
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info (this, "InitOnAwake");
			}
		}

		protected override bool ShowFullscreenInternal ()
		{
			if (Logging.Logging.IsDebugging) 
			{
				Logging.Logging.Log (this, "ShowInterstitialInternal: " + FullscreenAvailable + "/" + ChartboostSDK.Chartboost.hasInterstitial(Location));
			}				

			// Requires both the local flag and the SDK's own hasInterstitial check before showing.
			if (IsSupportedPlatform() && FullscreenAvailable && ChartboostSDK.Chartboost.hasInterstitial (Location)) 
			{
				// Clearing before display blocks a second show until a cache check or
				// DidCacheInterstitial marks an ad available again.
				FullscreenAvailable = false;

				ChartboostSDK.Chartboost.showInterstitial (Location);
				return true;
			}

			return false;
		}

		protected override bool ShowMoreGamesInternal ()
		{
			if (Logging.Logging.IsDebugging) 
			{
				Logging.Logging.Log (this, "ShowMoreGamesInternal: " + MoreGamesAvailable + "/" + ChartboostSDK.Chartboost.hasMoreApps(Location));
			}
			
			// As for interstitials, the more-games flag is cleared at show time and is refreshed
			// by close or dismiss handlers, or when the SDK reports a cached ad.
			if (IsSupportedPlatform() && MoreGamesAvailable && ChartboostSDK.Chartboost.hasMoreApps (Location)) 
			{
				MoreGamesAvailable = false;

				ChartboostSDK.Chartboost.showMoreApps (Location);
				return true;
			}

			return false;
		}

		protected override bool IsSupportedPlatform ()
		{
			return ChartboostSingleton.Instance.IsSupportedPlatformOrEditor ();
		}

		private IEnumerator CacheInterstitialDelayed()
		{
			yield return new WaitForSeconds(DELAY_FOR_CACHE_IN_SECONDS);

			CacheInterstitial ();
		}

		private void CacheInterstitial ()
		{
            if (FullscreenAvailable) {
                if (Logging.Logging.IsDebugging) {
                    Logging.Logging.Log(this, "CacheInterstitial -- not as available");
                }

                return;
            }

			// Syncs the flag with the SDK first, and only sends a new cache request when nothing
			// is cached. For example, after a show FullscreenAvailable is false; if
			// hasInterstitial already returns true, the flag becomes true and no request is made.
			FullscreenAvailable = ChartboostSDK.Chartboost.hasInterstitial (Location);

			if (FullscreenAvailable) {
				if (Logging.Logging.IsDebugging) {
					Logging.Logging.Log (this, "CacheInterstitial -- not as has and now available");
				}

				return;
			}

			if (Logging.Logging.IsDebugging) 
			{
				Logging.Logging.Log (this, "CacheInterstitial -- as not available");
			}

            ChartboostSDK.Chartboost.cacheInterstitial(Location);
        }

		private IEnumerator CacheMoreGamesDelayed()
		{
			yield return new WaitForSeconds(DELAY_FOR_CACHE_IN_SECONDS);

			CacheMoreGames ();
		}

		private void CacheMoreGames ()
		{
			if (MoreGamesAvailable)
			{
				if (Logging.Logging.IsDebugging)
				{
					Logging.Logging.Log (this, "CacheMoreGames -- not as available");
				}

				return;
			}

			// Applies the same check-then-cache steps as CacheInterstitial to the more-apps page.
			MoreGamesAvailable = ChartboostSDK.Chartboost.hasMoreApps (Location);

			if (MoreGamesAvailable)
			{
				if (Logging.Logging.IsDebugging)
				{
					Logging.Logging.Log (this, "CacheMoreGames -- not as has and now available");
				}

				return;
			}

			if (Logging.Logging.IsDebugging) 
			{
				Logging.Logging.Log (this, "CacheMoreGames -- as not available");
			}

			ChartboostSDK.Chartboost.cacheMoreApps (Location);
		}

		private void DidDismissInterstitial (CBLocation location)
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log (this, "DidDismissInterstitial: " + location);
			}

			// Closed is sent only if DidDisplayInterstitial set FullscreenOpen. The close and
			// dismiss handlers both run this logic, so clearing FullscreenOpen afterwards means
			// whichever runs second sends no further closed notification.
			if (FullscreenOpen)
			{
				Settings.InvokeInterstitialClosed ();
			}

			// The next cache is requested before FullscreenOpen is cleared; CacheInterstitial does
			// not read that flag, so the order does not change its result.
			CacheInterstitial ();
            FullscreenOpen = false;
		}

		private void DidCloseInterstitial (CBLocation location)
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log (this, "DidCloseInterstitial: " + location);
			}

			if (FullscreenOpen)
			{
				Settings.InvokeInterstitialClosed ();
			}

			CacheInterstitial ();
            FullscreenOpen = false;
        }

        private void DidCacheInterstitial (CBLocation location)
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log (this, "DidCacheInterstitial: " + location);
			}

			FullscreenAvailable = true;
		}

		private void DidDisplayInterstitial (CBLocation location)
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log (this, "DidDisplayInterstitial: " + location);
			}

			Settings.InvokeInterstitialOpened ();
            FullscreenOpen = true;
        }

		private void DidFailToLoadInterstitial (CBLocation location, CBImpressionError error)
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log (this, "DidFailToLoadInterstitial: " + location + "/" + error);
			}

			FullscreenAvailable = false;

			// Only network errors mark a retry; after other errors the ad stays unavailable until
			// something else calls CacheInterstitial.
			if (error == CBImpressionError.InternetUnavailable ||
			    error == CBImpressionError.NetworkFailure)
			{
				RetryInterstitialLoad = true;
			}
		}

		private void DidDismissMoreGames (CBLocation location)
		{
			if (Logging.Logging.IsDebugging) 
			{
				Logging.Logging.Log (this, "DidDismissMoreGames: " + location);
			}

			// More-apps pages reuse the interstitial closed notification in the shared settings.
			if (MoreGamesOpen)
			{
				Settings.InvokeInterstitialClosed ();
			}

			CacheMoreGames ();
            MoreGamesOpen = false;
        }

		private void DidCloseMoreGames (CBLocation location)
		{
			if (Logging.Logging.IsDebugging) 
			{
				Logging.Logging.Log (this, "DidCloseMoreGames: " + location);
			}

			if (MoreGamesOpen)
			{
				Settings.InvokeInterstitialClosed ();
			}

			CacheMoreGames ();
            MoreGamesOpen = false;
        }

        private void DidCacheMoreGames (CBLocation location)
		{
			if (Logging.Logging.IsDebugging) 
			{
				Logging.Logging.Log (this, "DidCacheMoreGames: " + location);
			}

            MoreGamesAvailable = true;
        }

		private void DidDisplayMoreGames (CBLocation location)
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log (this, "DidDisplayMoreGames: " + location);
			}

			// A more-apps display also reports through the interstitial opened notification.
			Settings.InvokeInterstitialOpened ();
            MoreGamesOpen = true;
        }

		private void DidFailToLoadMoreGames (CBLocation location, CBImpressionError error)
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log (this, "DidFailToLoadMoreGames: " + location + "/" + error);
			}

			MoreGamesAvailable = false;

			if (error == CBImpressionError.InternetUnavailable ||
				error == CBImpressionError.NetworkFailure)
			{
				RetryMoreGamesLoad = true;
			}
		}

		void OnApplicationPause (bool pauseStatus)
		{
			if (Logging.Logging.IsDebugging) 
			{
				Logging.Logging.Info (this, "OnApplicationPause: " + pauseStatus);
			}

			if (IsSupportedPlatform()) 
			{
				// On resume each pending retry flag is cleared and a delayed cache is started, so
				// one failure yields one retry.
				if (!pauseStatus && RetryInterstitialLoad)
				{
					RetryInterstitialLoad = false;

					StartCoroutine (CacheInterstitialDelayed ());
				}

				if (!pauseStatus && RetryMoreGamesLoad)
				{
					RetryMoreGamesLoad = false;

					StartCoroutine (CacheMoreGamesDelayed ());
				}
			}
		}
		#endregion
	}
}
