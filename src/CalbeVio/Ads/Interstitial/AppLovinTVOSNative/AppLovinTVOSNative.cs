/*
 * Interstitial stub that reports no supported platform and refuses every show request. It exposes
 * two public methods that a native layer can call by name to report that its own display opened or
 * closed. HasFullscreen and HasMoreGames only add debug logging around the base results.
 */
using JetBrains.Annotations;

using CalbeVio.Logging;
using CalbeVio.Ads;
using CalbeVio.Ads.Interstitial;
using CalbeVio.Singleton;

namespace CalbeVio.Ads.Interstitial.AppLovinTVOSNative
{
	public class AppLovinTVOSNative : InterstitialBase
	{
		#region Native Methods
		/// <summary>
		/// Hold the names of the callback methods below so they can be referenced by name; renaming
		/// a method means updating its constant too.
		/// </summary>
		protected const string nativeWasDisplayedInName = "nativeWasDisplayedIn";
		protected const string nativeWasHiddenInName = "nativeWasHiddenIn";
		#endregion

		#region Methods
		public void nativeWasDisplayedIn (string dummy)
		{
			Settings.InvokeInterstitialOpened ();
		}

		public void nativeWasHiddenIn (string dummy)
		{
			Settings.InvokeInterstitialClosed ();
			// Clears both open flags, because the hide event does not say which kind of ad was
			// shown.
			FullscreenOpen = false;
			MoreGamesOpen = false;
		}

		protected override void InitOnStart ()
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log (this, "InitOnStart");
			}
		}

		protected override void InitOnAwake ()
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log (this, "InitOnAwake");
			}
		}

		protected override bool ShowMoreGamesInternal ()
		{
			return false;
		}

		public override bool HasFullscreen ()
		{
			if (Logging.Logging.IsDebugging) 
			{
				Logging.Logging.Log (this, "HasFullscreen");
			}

			return base.HasFullscreen ();
		}

		public override bool HasMoreGames ()
		{
			if (Logging.Logging.IsDebugging) 
			{
				Logging.Logging.Log (this, "HasMoreGames");
			}

			return base.HasMoreGames ();
		}

		protected override bool ShowFullscreenInternal ()
		{
			return false;
		}

		protected override bool IsSupportedPlatform ()
		{
			return false;
		}
		#endregion
	}
}
