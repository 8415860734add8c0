/*
 * Fetches native ads from the PubNative HTTP API and keeps them until they are used. A request URL
 * is built from the app token, the bundle id and device details, sent with a WWW coroutine, and
 * the JSON reply is turned into PubNativeAd objects. New ads wait in AdsInProgress until their
 * images have loaded; PubNativeAd then moves them into the Ads list that UseNativeAd serves from.
 * Every handled reply or error schedules the next fetch, either after RecacheAdsInSeconds or after
 * AdReloadWhenErrorInSeconds, so fetching keeps repeating.
 */
using System;
using System.Collections.Generic;
using CalbeVio.Infrastructure;
using CalbeVio.Logging;
using CalbeVio.Network;
using CalbeVio.Target;
using CalbeVio.Threading;
using UnityEngine;
using MiniJSON;

namespace CalbeVio.Ads.Native.PubNative
{
	using Logging = CalbeVio.Logging.Logging;

	[AddComponentMenu("CalbeVio/Ads/Native/PubNative/PubNative")]
	public class PubNative : NativeBase {
		/// <summary>
		/// One fixed wait for the advertising id before fetching anyway.
		/// </summary>
		private const int DELAY_WAITFOR_ADID_IN_SECONDS = 3;
		
		private const string REQUEST_TEMPLATE = "https://api.pubnative.net/api/partner/v2/promotions/native?app_token={0}"
			+ "&bundle_id={1}&icon_size={2}&banner_size={3}&os={4}&os_version={5}&device_model={6}&ad_count={7}{8}";
		
		private const string SEPERATOR = "&";
		private const string ICON_SIZE = "80x80";
		private const string FULLSCREEN_SIZE = "1200x627";
		private const string OS_ANDROID = "android";
		private const string OS_IOS = "ios";
		
		private const string IOS_ADID = "apple_idfa";
		private const string IOS_ADID_SHA1 = "apple_idfa_sha1";
		private const string IOS_ADID_MD5 = "apple_idfa_md5";
		private const string ANDROID_ADID = "android_advertiser_id";
		private const string ANDROID_ADID_SHA1 = "android_advertiser_id_sha1";
		private const string ANDROID_ADID_MD5 = "android_advertiser_id_md5";
		private const string ADID_TEMPLATE = "{0}={1}";
		private const string ADID_UNKNOWN = "no_user_id=1";
		
		private const string DEVICE_TABLET = "tablet";
		private const string DEVICE_PHONE = "phone";
		private const string DEVICE_TEMPLATE = "device_type={0}";
		
		private const string RESOLUTION_TEMPLATE = "device_resolution={0}x{1}";
		
		private const string LOCALE_TEMPLATE = "locale={0}";
		
		private const string RESPONSE_STATUS = "status";
		private const string RESPONSE_STATUS_OK = "ok";
		private const string RESPONSE_ADS = "ads";
		
		/// <summary>
		/// Ads that were parsed but whose images are still loading; they move to Ads through
		/// MemorizeAd, or are dropped through ForgetAd when a load gives up.
		/// </summary>
		private List<NativeAdBase> AdsInProgress = new List<NativeAdBase>();

		public PubNative() {
		}
		
		public override NativeAdBase UseNativeAd(NativeAdUseMode useMode, NativeAdType adType) {
			if (!HasNative(adType)) {
				return null;
			}
			int index = GetIndexOfFirstAd(adType);
			if (index >= 0) {
				// The entry is read before UseNativeAdInternal runs, so the caller gets the ad
				// that sat at the found index.
				NativeAdBase result = Ads[index];
				UseNativeAdInternal(useMode, index);
				return result;
			}
			return null;
		}
		
		/// <summary>
		/// Moves a ready ad from the in-progress list to the served list; the Contains check keeps
		/// a second hand-over of the same ad from adding a duplicate.
		/// </summary>
		public override void MemorizeAd(NativeAdBase ad)
		{
			AdsInProgress.Remove(ad);
			if (!Ads.Contains(ad))
			{
				Ads.Add(ad);
			}
		}
		
		protected void MemorizeAdInProgress(NativeAdBase ad)
		{
			if (!AdsInProgress.Contains(ad))
			{
				AdsInProgress.Add(ad);
			}
		}
		
		public void ForgetAd(NativeAdBase ad)
		{
			AdsInProgress.Remove(ad);
		}
		
		/// <summary>
		/// Returns an empty string when there is no app token, and CacheNativeInternal then stops
		/// without scheduling another fetch. Otherwise every optional parameter is collected in
		/// addon, each piece starting with "&amp;", and placed after ad_count. For example, without
		/// an ad id, locale "en" and a 1080 by 1920 phone, addon is
		/// "&amp;no_user_id=1&amp;locale=en&amp;device_resolution=1080x1920&amp;device_type=phone".
		/// </summary>
		private string GetRequestUrl(
			string deviceModel,
			string advertisingIdentifier,
			string advertisingIdentifierSHA1,
			string advertisingIdentifierMD5,
			string operatingSystemVersion,
			string locale,
			int screenWidth,
			int screenHeight,
			bool isTablet
		) {
			string app = Settings.PubNativeSettings.GetAppToken();
			if (string.IsNullOrEmpty(app)) {
				return string.Empty;
			}
			string bundle = NativeCodeHelper.GetBundleIdentifier();
			string os = BuildTarget.IsAnyIOS(true)
					? OS_IOS
					: OS_ANDROID;
			
			string addon = string.Empty;
			if (!string.IsNullOrEmpty(advertisingIdentifier)) {
				addon += SEPERATOR + string.Format(ADID_TEMPLATE,
					NetworkingHelper.EncodeUrl(BuildTarget.IsAnyIOS(true)
						? IOS_ADID
						: ANDROID_ADID, false),
					NetworkingHelper.EncodeUrl(advertisingIdentifier, false)
				);
				// The hashed ids are sent only alongside the plain id; without a plain id the
				// request carries only no_user_id=1.
				if (!string.IsNullOrEmpty(advertisingIdentifierSHA1)) {
					addon += SEPERATOR + string.Format(ADID_TEMPLATE,
						NetworkingHelper.EncodeUrl(BuildTarget.IsAnyIOS(true)
							? IOS_ADID_SHA1
							: ANDROID_ADID_SHA1, false),
						NetworkingHelper.EncodeUrl(advertisingIdentifierSHA1, false)
					);
				}
				if (!string.IsNullOrEmpty(advertisingIdentifierMD5)) {
					addon += SEPERATOR + string.Format(ADID_TEMPLATE,
						NetworkingHelper.EncodeUrl(BuildTarget.IsAnyIOS(true)
							? IOS_ADID_MD5
							: ANDROID_ADID_MD5, false),
						NetworkingHelper.EncodeUrl(advertisingIdentifierMD5, false)
					);
				}
			} else {
				addon += SEPERATOR + ADID_UNKNOWN;
			}
			if (!string.IsNullOrEmpty(locale)) {
				addon += SEPERATOR + string.Format(LOCALE_TEMPLATE,
					NetworkingHelper.EncodeUrl(locale, false)
				);
			}
			// Sizes of 1 or less are taken as unknown, and the resolution parameter is left out.
			if (screenWidth > 1 && screenHeight > 1)
			{
				addon += SEPERATOR + string.Format(RESOLUTION_TEMPLATE,
					screenWidth,
					screenHeight
				);
			}
			addon += SEPERATOR + string.Format(DEVICE_TEMPLATE,
				NetworkingHelper.EncodeUrl(!isTablet
					? DEVICE_PHONE
					: DEVICE_TABLET, false)
			);

			string result = string.Format(REQUEST_TEMPLATE,
				NetworkingHelper.EncodeUrl(app, false),
				NetworkingHelper.EncodeUrl(bundle, false),
				NetworkingHelper.EncodeUrl(ICON_SIZE, false),
				NetworkingHelper.EncodeUrl(FULLSCREEN_SIZE, false),
				NetworkingHelper.EncodeUrl(os, false),
				NetworkingHelper.EncodeUrl(operatingSystemVersion, false),
				NetworkingHelper.EncodeUrl(deviceModel, false),
				Settings.PubNativeSettings.AdCount,
				addon
			);
			
			return result;
		}
		
		/// <summary>
		/// Expired ads are collected first and removed afterwards, because removing from a List
		/// while a foreach runs over it throws. Only the served list is pruned, not AdsInProgress.
		/// </summary>
		private void RemoveInvalidAds()
		{
			List<NativeAdBase> removeInvalid = new List<NativeAdBase>();
			foreach (PubNativeAd ad in Ads)
			{
				if (ad.IsInvalidatedDueToTime())
				{
					removeInvalid.Add(ad);
				}
			}
			if (Logging.IsDebugging)
			{
				Logging.Info(this, "RemoveInvalidAds: " + removeInvalid.Count);
			}
			foreach (NativeAdBase ad in removeInvalid)
			{
				Ads.Remove(ad);
			}
		}
		
		/// <summary>
		/// Any exception during parsing, such as a missing "ads" key or a reply that is not a JSON
		/// object, is caught and handled like a network error, so a retry is still scheduled. The
		/// status value is only logged and does not gate parsing.
		/// </summary>
		private void HandleNativeResponse(string error, string response)
		{
			try
			{
				if (!string.IsNullOrEmpty(error))
				{
					if (Logging.IsDebugging)
					{
						Logging.Log(this, "HandleNativeResponse error: " + error);
					}
					ThreadingHandler.Instance.QueueOnMainThread(CacheNativeInternal, Settings.PubNativeSettings.AdReloadWhenErrorInSeconds);
				}
				else
				{
					Dictionary<string, object> dictionary = Json.Deserialize(response) as Dictionary<string, object>;
					string status = dictionary[RESPONSE_STATUS] as string;
					List<object> ads = dictionary[RESPONSE_ADS] as List<object>;
					if (Logging.IsDebugging)
					{
						Logging.Info(this, "HandleNativeResponse status: " + status + "/" + ads.Count + "(" + Ads.Count + ";" + AdsInProgress.Count + ")");
					}
					foreach (Dictionary<string, object> fromJSON in ads)
					{
						NativeAdBase ad = PubNativeAd.Create(Settings, fromJSON);
						// Parsed ads are not served yet; they enter Ads only after their images
						// load.
						MemorizeAdInProgress(ad);
					}
					RemoveInvalidAds();
					if (Logging.IsDebugging)
					{
						Logging.Info(this, "HandleNativeResponse: (" + Ads.Count + ";" + AdsInProgress.Count + ")");
					}
					
					ThreadingHandler.Instance.QueueOnMainThread(CacheNativeInternal, Settings.PubNativeSettings.RecacheAdsInSeconds);
				}
			}
			catch (Exception e)
			{
				if (Logging.IsDebugging)
				{
					Logging.Log(this, "HandleNativeResponse: " + e.Message);
				}
				Debug.LogException(e);
				ThreadingHandler.Instance.QueueOnMainThread(CacheNativeInternal, Settings.PubNativeSettings.AdReloadWhenErrorInSeconds);
			}
		}
		
		private void CacheNative()
		{
			// CacheNativeInternal, not CacheNative, is queued, so after the 3 second wait the
			// request goes out even if the ad id is still empty and falls back to no_user_id=1.
			if (string.IsNullOrEmpty(NativeCodeHelper.GetAdId()))
			{
				if (Logging.IsDebugging)
				{
					Logging.Log(this, "CacheNative: waiting for adid");
				}
				ThreadingHandler.Instance.QueueOnMainThread(CacheNativeInternal, DELAY_WAITFOR_ADID_IN_SECONDS);
			}
			else
			{
				CacheNativeInternal();
			}
		}
		
		private void CacheNativeInternal()
		{
			string deviceModel = NativeCodeHelper.GetDeviceModel();
			string advertisingIdentifier = NativeCodeHelper.GetAdId();
			string advertisingIdentifierSHA1 = NativeCodeHelper.GetAdIdSHA1();
			string advertisingIdentifierMD5 = NativeCodeHelper.GetAdIdMD5();
			string operatingSystemVersion = NativeCodeHelper.GetOSVersion();
			bool isTablet = NativeCodeHelper.IsTablet();
			int screenWidth = NativeCodeHelper.GetScreenWidth();
			int screenHeight = NativeCodeHelper.GetScreenHeight();
			string locale = NativeCodeHelper.GetLocale();
			
			string requestUrl = GetRequestUrl(
				deviceModel,
				advertisingIdentifier,
				advertisingIdentifierSHA1,
				advertisingIdentifierMD5,
				operatingSystemVersion,
				locale,
				screenWidth,
				screenHeight,
				isTablet
			);
			
			if (Logging.IsDebugging)
			{
				Logging.Log(this, "CacheNative: " + requestUrl);
			}
			
			// No token means no request and no follow-up fetch, which ends the fetch loop on
			// targets without a token.
			if (string.IsNullOrEmpty(requestUrl)) {
				return;
			}
			
			StartCoroutine(LoadRequestEnumerator(requestUrl, HandleNativeResponse));
		}
		
		private delegate void LoadRequestCallback(string error, string response);
		private static System.Collections.IEnumerator LoadRequestEnumerator(string url, LoadRequestCallback callback)
		{
			using (WWW www = new WWW(url)) {
				yield return www;
				// On error the response text is replaced with an empty string, so the callback
				// gets either an error or a body.
				callback(www.error, string.IsNullOrEmpty(www.error) ? www.text : string.Empty);
			}
		}
		
		protected override void InitOnStart() {
			if (Logging.IsDebugging)
			{
				Logging.Info(this, "InitOnStart");
			}
			
			if (IsSupportedPlatform()) {
				CacheNative();
			}
		}

		protected override void InitOnAwake() {
			if (Logging.IsDebugging)
			{
				Logging.Info(this, "InitOnAwake");
			}
			// The ad id is requeried at Awake so it has a chance to be available by the time
			// InitOnStart triggers the first fetch.
			NativeCodeHelper.RequeryAdId();
		}

		protected override bool IsSupportedPlatform()
		{
			// Narrower than the base check: Android counts only when BuildTarget reports Google
			// Play, which matches GetAppToken returning empty for Amazon.
			return BuildTarget.IsAndroidGooglePlay(true) || BuildTarget.IsAnyIOS(true);
		}
		
		public override void OnApplicationPauseInternal(bool pauseStatus)
		{
			base.OnApplicationPauseInternal(pauseStatus);
			// Resuming (pauseStatus false) requeries the ad id, since it can change while the app
			// is in the background.
			if (pauseStatus == false)
			{
				NativeCodeHelper.RequeryAdId();
			}
		}
	}
}
