/*
 * Unity Ads video provider with a bounded retry of availability checks: HasVideo starts a retry
 * round when no video is available, and each round schedules DetermineAvailability through
 * MonoBehaviour.Invoke.
 */
using CalbeVio.Infrastructure;
using CalbeVio.Logging;
using UnityEngine;

namespace CalbeVio.Ads.Video.UnityAds {
    public class UnityAds : VideoBase {
        private bool RetryingAvailability = false;
        private int AvailabilityTries;

        public UnityAds() {
        }

        private void DetermineAvailabilityDelayed() {
            // Invoke finds the method by name, so renaming DetermineAvailability breaks it without
            // a compile error; the post-increment compares the old count, so with
            // MaxAvailabilityTries 10 counts 0 through 10 pass, allowing up to 11 scheduled
            // checks.
            if (AvailabilityTries++ <= Settings.UnityAdsSettings.MaxAvailabilityTries) Invoke("DetermineAvailability", Settings.UnityAdsSettings.AvailabilityTryIntervalInSeconds);
        }

        override protected void InitOnStart() {
            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Info(this, "InitOnStart");

            AvailabilityTries = 0;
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

        private void RetryAvailability() {
            // Once set, further calls return here without resetting the count.
            if (RetryingAvailability) return;

            RetryingAvailability = true;
            AvailabilityTries = 0;
            DetermineAvailabilityDelayed();
        }

        public override bool HasVideo() {
            bool availability = Available;
            if (!availability) RetryAvailability();

            return availability;
        }

        private void DetermineAvailability() {

        }
    }
}
