/*
 * Singleton component that answers string lookups from two LanguageDefinitions, trying the current
 * language first and the default language second. When neither yields a string, it returns the key
 * itself in the editor and an empty string elsewhere, so callers never get null. RegisterSettings
 * runs from LocalisationSettings.Init, or again on Start when settings were set earlier. It must
 * run before any lookup, because the definitions start out null.
 */
using CalbeVio.Logging;
using CalbeVio.Singleton;
using CalbeVio.Target;
using UnityEngine;

namespace CalbeVio.Localisation
{
    public class LocalisationHandler : Singleton<LocalisationHandler>
    {
        protected LocalisationSettings Settings;
        protected LanguageDefinitions DefaultDefinitions;
        protected LanguageDefinitions CurrentDefinitions;

        private void Start()
        {
            InitOnStart();
            if (Settings != null)
            {
                RegisterSettings(Settings);
            }
        }

        protected void InitOnStart()
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info(this, "InitOnStart");
            }
        }

        public void RegisterSettings(LocalisationSettings settings)
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info(this, "RegisterSettings");
            }

            Settings = settings;
            // Each definitions object is rebuilt only when its language changed, so registering
            // the same settings again does not re-read resources.
            if ((DefaultDefinitions == null) || (DefaultDefinitions.Language != this.Settings.DefaultLanguage))
            {
                DefaultDefinitions = new LanguageDefinitions(this.Settings.DefaultLanguage);
            }
            if ((CurrentDefinitions == null) || (CurrentDefinitions.Language != this.Settings.CurrentLanguage))
            {
                // Equal languages share one instance, so a current-language miss just repeats the
                // same lookup as the fallback.
                if (this.Settings.DefaultLanguage == this.Settings.CurrentLanguage)
                {
                    CurrentDefinitions = DefaultDefinitions;
                }
                else
                {
                    CurrentDefinitions = new LanguageDefinitions(this.Settings.CurrentLanguage);
                }
            }
        }

        /// <summary>
        /// Example: if current German lacks 'ok' and default English maps it to 'OK', the result is
        /// 'OK'. If neither has it, the result is 'ok' in the editor and an empty string in a
        /// build. A phrase whose formatting fails in the current language also falls back to the
        /// default one.
        /// </summary>
        public string GetString(string key, params object[] parameters)
        {
            string result = CurrentDefinitions.GetString(key, parameters);
            if (result == null)
            {
                result = DefaultDefinitions.GetString(key, parameters);
            }
            if (result == null)
            {
                if (BuildTarget.IsEditor())
                {
                    result = key;
                }
                else
                {
                    result = string.Empty;
                }
            }
            return result;
        }

        /// <summary>
        /// Same fallback chain as above, using the one-argument overload of LanguageDefinitions,
        /// which formats even when the phrase has no placeholders.
        /// </summary>
        public string GetString(string key, object parameter)
        {
            string result = CurrentDefinitions.GetString(key, parameter);
            if (result == null)
            {
                result = DefaultDefinitions.GetString(key, parameter);
            }
            if (result == null)
            {
                if (BuildTarget.IsEditor())
                {
                    result = key;
                }
                else
                {
                    result = string.Empty;
                }
            }
            return result;
        }

        public string GetString(string key, object parameter1, object parameter2)
        {
            string result = CurrentDefinitions.GetString(key, parameter1, parameter2);
            if (result == null)
            {
                result = DefaultDefinitions.GetString(key, parameter1, parameter2);
            }
            if (result == null)
            {
                if (BuildTarget.IsEditor())
                {
                    result = key;
                }
                else
                {
                    result = string.Empty;
                }
            }
            return result;
        }

        public string GetString(string key, object parameter1, object parameter2, object parameter3)
        {
            string result = CurrentDefinitions.GetString(key, parameter1, parameter2, parameter3);
            if (result == null)
            {
                result = DefaultDefinitions.GetString(key, parameter1, parameter2, parameter3);
            }
            if (result == null)
            {
                if (BuildTarget.IsEditor())
                {
                    result = key;
                }
                else
                {
                    result = string.Empty;
                }
            }
            return result;
        }

        /// <summary>
        /// Same chain without formatting, so the fallbacks apply only to missing keys.
        /// </summary>
        public string GetString(string key)
        {
            string result = CurrentDefinitions.GetString(key);
            if (result == null)
            {
                result = DefaultDefinitions.GetString(key);
            }
            if (result == null)
            {
                if (BuildTarget.IsEditor())
                {
                    result = key;
                }
                else
                {
                    result = string.Empty;
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the device language, not CurrentLanguage, and accepts any of the three Chinese
        /// values.
        /// </summary>
        public bool IsChinese()
        {
            return Application.systemLanguage == SystemLanguage.Chinese
                || Application.systemLanguage == SystemLanguage.ChineseSimplified
                || Application.systemLanguage == SystemLanguage.ChineseTraditional;
        }
    }
}
