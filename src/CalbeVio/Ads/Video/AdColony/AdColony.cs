/*
 * Rewarded video provider state for AdColony: handlers for video start, finish and availability
 * change keep Open and Available in step and pass events on to VideoSettings, which must be
 * registered before those handlers run.
 */
using CalbeVio.Infrastructure;
using CalbeVio.Logging;
using UnityEngine;

namespace CalbeVio.Ads.Video.AdColony {
    public class AdColony : VideoBase {
        public AdColony() {
        }

        override protected void InitOnStart() {
            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Info(this, "InitOnStart");
        }

        override protected void InitOnAwake() {
            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Info(this, "InitOnAwake");
        }

        override protected bool ShowVideoInternal() {
            return false;
        }

        override protected bool IsSupportedPlatform() {
            return false;
        }

        private void OnVideoStarted() {
            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Log(this, "OnVideoStarted");

            Settings.InvokeVideoOpened();
            Open = true;
        }

        private void OnVideoFinished(bool ad_shown) {
            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Log(this, "OnVideoFinished: " + ad_shown);

            // ad_shown is only logged; the reward callback runs directly, before the close
            // notification is queued.
            if (Settings.OnVideoRewarded != null) Settings.OnVideoRewarded();
            Settings.InvokeVideoClosed();
            Open = false;
        }

        private void OnAdAvailabilityChange(bool available, string zone) {
            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Log(this, "OnAdAvailabilityChange / " + available + "/" + zone);

            // Only changes for the zone configured for the current store count; an unmatched
            // target yields an empty zone id, and a null zone never matches.
            if (Settings.AdColonySettings.GetZoneId().Equals(zone)) Available = available;
        }

        private void OnApplicationPause(bool pauseStatus) {
            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Info(this, "OnApplicationPause: " + pauseStatus);

            if (!pauseStatus) {
                // A video still marked open when the app resumes is reported as closed once, then
                // the flag is cleared.
                if (Open) {
                    Settings.InvokeVideoClosed();
                }
                Open = false;
            }
        }
    }
}
