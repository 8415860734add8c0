/*
 * InitOnStartInternal only writes a debug log line when debugging is enabled and configures
 * nothing else.
 */
using CalbeVio.Logging;
using UnityEngine;

namespace CalbeVio.Ads.Multipurpose.MobFox
{
    public class MobFoxBase
    {
        public static void InitOnStartInternal(MonoBehaviour behaviour, MobFoxSettings settings)
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info("MobFoxBase", "InitOnStart");
            }
        }
    }
}
