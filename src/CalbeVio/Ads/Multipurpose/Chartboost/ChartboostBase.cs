/*
 * Attaches the Chartboost SDK component to the given behaviour's GameObject at most once per
 * scene. Before attaching it, writes the app id and secret that ChartboostSettings chooses for the
 * current build target into the SDK's settings.
 */
using CalbeVio.Logging;
using UnityEngine;

namespace CalbeVio.Ads.Multipurpose.Chartboost
{
    public class ChartboostBase
    {
        public static void InitOnStartInternal(MonoBehaviour behaviour, ChartboostSettings settings)
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info("ChartboostBase", "InitOnStart");
            }
			
            // If a Chartboost component already exists anywhere in the scene, setup is skipped, so
            // the SDK settings are not rewritten either.
            if (GameObject.FindObjectOfType(typeof(ChartboostSDK.Chartboost)) == null)
            {
                if (Logging.Logging.IsDebugging)
                {
                    Logging.Logging.Info("ChartboostBase", "InitOnStart -- instantiate plugin");
                }
				
				// The same target-selected id and secret go into both the iOS and Android slots,
				// and the settings are written before AddComponent so they are already in place
				// when the component is attached.
				ChartboostSDK.CBSettings.Instance.SetIOSAppId(settings.GetAppId());
                ChartboostSDK.CBSettings.Instance.SetAndroidAppId(settings.GetAppId());

				ChartboostSDK.CBSettings.Instance.SetIOSAppSecret(settings.GetSecret());
                ChartboostSDK.CBSettings.Instance.SetAndroidAppSecret(settings.GetSecret());

                ChartboostSDK.CBSettings.Instance.SetAndroidPlatformIndex(0);

                behaviour.gameObject.AddComponent<ChartboostSDK.Chartboost>();
            }
            else if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info("ChartboostBase", "InitOnStart -- do not instantiate plugin, as it is already attached");
            }
        }
    }
}
