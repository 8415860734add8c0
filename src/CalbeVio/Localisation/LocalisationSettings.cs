/*
 * Holds the default and current language for localisation, and registers itself once through Init
 * with the LocalisationHandler singleton.
 */
using CalbeVio.Logging;
using CalbeVio.Singleton;
using UnityEngine;

namespace CalbeVio.Localisation
{
    public class LocalisationSettings
    {
        protected bool Initialized;

        public LocalisationSettings(SystemLanguage defaultLanguage = SystemLanguage.English, SystemLanguage? currentLanguage = null)
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info(this, "ctor");
            }

            this.DefaultLanguage = defaultLanguage;
            // Without an explicit current language, the device language is used; for example, new
            // LocalisationSettings() on a French device gives default English and current French.
            this.CurrentLanguage = (!currentLanguage.HasValue) ? Application.systemLanguage : currentLanguage.Value;
        }

        public SystemLanguage DefaultLanguage { get; private set; }

        public SystemLanguage CurrentLanguage { get; private set; }

        public void Init()
        {
            if (!Initialized)
            {
                Initialized = true;
                GetLocalisation().RegisterSettings(this);
            }
        }

        public LocalisationHandler GetLocalisation()
        {
            return Singleton<LocalisationHandler>.Instance;
        }
    }
}
