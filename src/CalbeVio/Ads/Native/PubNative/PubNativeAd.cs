/*
 * One PubNative ad parsed from the API's JSON, together with its own image loading and impression
 * sending. Construction records the delivery time and immediately starts coroutines on the
 * PubNativeSingleton to load the banner and icon textures. After each successful load the ad asks
 * to be moved into the served list, which happens once IsReady is true. If a load runs out of
 * tries, the ad is dropped from the in-progress list. The impression is sent once with a one
 * second delay and retried on failure, and the ad expires after InvalidateAdsInSeconds.
 */
using System;
using System.Collections.Generic;
using CalbeVio.Logging;
using CalbeVio.Threading;
using UnityEngine;

namespace CalbeVio.Ads.Native.PubNative
{
	using Logging = CalbeVio.Logging.Logging;

	public class PubNativeAd : NativeAdBase
	{
		private const string BEACONS = "beacons";
		private const string BEACONS_TYPE = "type";
		private const string BEACONS_TYPE_IMPRESSION = "impression";
		private const string BEACONS_URL = "url";
		private const string TITLE = "title";
		private const string DESCRIPTION = "description";
		private const string CTA = "cta_text";
		private const string ICON = "icon_url";
		private const string FULLSCREEN = "banner_url";
		private const string CLICK = "click_url";
		private const string REVENUEMODEL = "revenue_model";
		private const string POINTS = "points";
		
		private const int DELAY_IMPRESSION_IN_SECONDS = 1;
		
		private delegate void ImpressionCallback(string error);
		private delegate void LoadImageCallback(string error, Texture texture);
		
		protected bool SentImpression;
		protected bool SentClick;
		/// <summary>
		/// True from the moment an impression is scheduled until it succeeds or its retries run
		/// out; it blocks duplicate scheduling in the meantime.
		/// </summary>
		private bool ImpressionPending;
		
		private NativeSettings Settings;
		
		protected int ImpressionTries;
		protected int FullscreenLoadTries;
		protected int IconLoadTries;

		protected PubNativeAd(NativeSettings settings, string title, string description, string cta, string icon, string fullscreen, string click, string impression, long points, string model)
		{
			Settings = settings;
			Title = title;
			Description = description;
			CallToActionText = cta;
			IconUrl = icon;
			FullscreenUrl = fullscreen;
			ClickUrl = click;
			ImpressionUrl = impression;
			Points = points;
			RevenueModel = model;
			// UTC is used here and in IsInvalidatedDueToTime, so clock-zone changes do not shift
			// the ad's age.
			TimeDelivered = DateTime.UtcNow;
			LoadFullscreen();
			LoadIcon();
		}
		
		protected DateTime TimeDelivered {
			get;
			set;
		}
		
		protected string IconUrl {
			get;
			set;
		}
		protected string FullscreenUrl {
			get;
			set;
		}
		protected string ClickUrl {
			get;
			set;
		}
		protected string ImpressionUrl {
			get;
			set;
		}
		protected long Points {
			get;
			set;
		}
		protected string RevenueModel {
			get;
			set;
		}
		
		public bool IsInvalidatedDueToTime()
		{
			// For example, with InvalidateAdsInSeconds at 3600, an ad delivered 3601 seconds ago
			// is invalid and is removed by the next RemoveInvalidAds pass.
			return DateTime.UtcNow.Subtract(TimeDelivered).TotalSeconds > Settings.PubNativeSettings.InvalidateAdsInSeconds;
		}

		public override bool IsReady()
		{
			return base.IsReady();
		}
		
		private PubNativeSingleton GetPubNative()
		{
			// Going through Settings.GetNative also runs Settings.Init on first use; the cast
			// expects the PubNative entry to be a PubNativeSingleton.
			return (PubNativeSingleton)Settings.GetNative(NativeTypes.PubNative);
		}

		public override void InvokeOnClick()
		{
			Application.OpenURL(ClickUrl);
		}
		
		public override void InvokeOnImpression()
		{
			if (SentImpression || ImpressionPending)
			{
				return;
			}
			ImpressionPending = true;
			// The delay gives a brief view time before the beacon URL is requested; the
			// SentImpression check in the delayed call catches a send that finished meanwhile.
			ThreadingHandler.Instance.QueueOnMainThread(InvokeOnImpressionInternal, DELAY_IMPRESSION_IN_SECONDS);
		}
		
		private void InvokeOnImpressionInternal()
		{
			if (SentImpression)
			{
				if (Logging.IsDebugging) {
					Logging.Log(this, "InvokeOnImpression: skipping as already sent");
				}
				return;
			}
			GetPubNative().StartCoroutine(ImpressionEnumerator(ImpressionUrl, (string error) =>
				{
					if (!string.IsNullOrEmpty(error))
					{
						// With ImpressionRetryTries at 3, failures one and two schedule retries
						// and failure three gives up, so there are three requests in all.
						// ImpressionTries is not reset, so a later call that fails again gives up
						// after one request.
						ImpressionTries++;
						if (ImpressionTries < Settings.PubNativeSettings.ImpressionRetryTries)
						{
							ThreadingHandler.Instance.QueueOnMainThread(InvokeOnImpressionInternal, Settings.PubNativeSettings.ImpressionRetryInSeconds);
						}
						else
						{
							ImpressionPending = false;
						}
					}
					else
					{
						SentImpression = true;
						ImpressionPending = false;
						if (Logging.IsDebugging) {
							Logging.Log(this, "InvokeOnImpression: sent");
						}
					}
				}
			));
		}
		
		private static System.Collections.IEnumerator ImpressionEnumerator(string url, ImpressionCallback callback)
		{
			using (WWW www = new WWW(url)) {
				yield return www;
				callback(www.error);
			}
		}
		
		private static System.Collections.IEnumerator LoadImageEnumerator(string url, LoadImageCallback callback)
		{
			using (WWW www = new WWW(url)) {
				yield return www;
				// The texture is read only when there was no error, so callers get either an error
				// or a texture.
				callback(www.error, string.IsNullOrEmpty(www.error) ? www.texture : null);
			}
		}
		
		protected void LoadFullscreen()
		{
			// A texture that is already present makes repeated calls, including queued retries, do
			// nothing.
			if (InterstitialTexture != null)
			{
				if (Logging.IsDebugging) {
					Logging.Info(this, "LoadFullscreen: skipping as already sent");
				}
				return;
			}
			
			if (Logging.IsDebugging) {
				Logging.Info(this, "LoadFullscreen: try loading: " + FullscreenUrl);
			}
			
			GetPubNative().StartCoroutine(LoadImageEnumerator(FullscreenUrl, (string error, Texture texture) =>
				{
					if (!string.IsNullOrEmpty(error))
					{
						FullscreenLoadTries++;
						// Same counting as impressions: with ImageReloadTries at 3 there are three
						// load attempts before the ad is dropped from the in-progress list.
						if (FullscreenLoadTries < Settings.PubNativeSettings.ImageReloadTries)
						{
							ThreadingHandler.Instance.QueueOnMainThread(LoadFullscreen, Settings.PubNativeSettings.ImageReloadInSeconds);
						}
						else
						{
							ForgetAd();
						}
					}
					else
					{
						InterstitialTexture = texture;
						if (Logging.IsDebugging) {
							Logging.Log(this, "Fullscreen loaded: " + InterstitialTexture.width);
						}
						MoveToFinishedAdsIfReady();
					}
				}
			));
		}
		
		/// <summary>
		/// Runs after each successful texture load; the hand-over to the served list waits until
		/// NativeAdBase's IsReady reports true.
		/// </summary>
		private void MoveToFinishedAdsIfReady()
		{
			if (IsReady())
			{
				GetPubNative().MemorizeAd(this);
			}
		}
		
		private void ForgetAd()
		{
			GetPubNative().ForgetAd(this);
		}
		
		protected void LoadIcon()
		{
			if (IconTexture != null)
			{
				if (Logging.IsDebugging) {
					Logging.Info(this, "LoadIcon: skipping as already sent");
				}
				return;
			}
			
			if (Logging.IsDebugging) {
				Logging.Info(this, "LoadIcon: try loading: " + IconUrl);
			}
			
			GetPubNative().StartCoroutine(LoadImageEnumerator(IconUrl, (string error, Texture texture) =>
				{
					if (!string.IsNullOrEmpty(error))
					{
						IconLoadTries++;
						if (IconLoadTries < Settings.PubNativeSettings.ImageReloadTries)
						{
							ThreadingHandler.Instance.QueueOnMainThread(LoadIcon, Settings.PubNativeSettings.ImageReloadInSeconds);
						}
						else
						{
							ForgetAd();
						}
					}
					else
					{
						IconTexture = texture;
						if (Logging.IsDebugging) {
							Logging.Log(this, "Icon loaded: " + IconTexture.width);
						}
						MoveToFinishedAdsIfReady();
					}
				}
			));
		}
		
		public override string ToString()
		{
			return "Title: " + Title 
				+ "/Description: " + Description 
				+ "/CallToActionText: " + CallToActionText 
				+ "/IconUrl: " + IconUrl 
				+ "/FullscreenUrl: " + FullscreenUrl 
				+ "/ClickUrl: " + ClickUrl 
				+ "/ImpressionUrl: " + ImpressionUrl 
				+ "/Points: " + Points 
				+ "/RevenueModel: " + RevenueModel
				+ "/ IsReady: " + IsReady();
		}
		
		/// <summary>
		/// Returns null for a null object, for an ad without an impression beacon, or when any step
		/// throws, for example on a missing key or a points value that is not a long. MiniJSON
		/// parses whole numbers as long and fractional ones as double, so a fractional points value
		/// fails the cast. When several impression beacons are present, the last one wins.
		/// </summary>
		public static PubNativeAd Create(NativeSettings settings, Dictionary<string, object> fromJSON)
		{
			if (fromJSON == null)
			{
				return null;
			}
			try
			{
				string title = fromJSON[TITLE] as string;
				string description = fromJSON[DESCRIPTION] as string;
				string cta = fromJSON[CTA] as string;
				string icon = fromJSON[ICON] as string;
				string fullscreen = fromJSON[FULLSCREEN] as string;
				string click = fromJSON[CLICK] as string;
				long points = (long)fromJSON[POINTS];
				string model = fromJSON[REVENUEMODEL] as string;
				
				string impression = string.Empty;
				List<object> beacons = fromJSON[BEACONS] as List<object>;
				foreach (Dictionary<string, object> beacon in beacons)
				{
					string type = beacon[BEACONS_TYPE] as string;
					if (BEACONS_TYPE_IMPRESSION.Equals(type)) {
						impression = beacon[BEACONS_URL] as string;
					}
				}
				
				if (string.IsNullOrEmpty(impression))
				{
					return null;
				}
				
				return new PubNativeAd(settings, title, description, cta, icon, fullscreen, click, impression, points, model);
			}
			catch (Exception e)
			{
				if (Logging.IsDebugging) {
					Logging.Log("PubNativeAd", e.Message);
				}
				Debug.LogException(e);
				return null;
			}
		}
	}
}
