/*
 * Holds the phrases of one language as a key-to-phrase map read from text resources, and looks
 * them up with optional String.Format arguments. Every lookup returns null when the key is missing
 * or formatting throws. That null lets LocalisationHandler fall back to another language.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace CalbeVio.Localisation
{
    public class LanguageDefinitions
    {
        /// <summary>
        /// Resource path prefixes; Load appends the SystemLanguage name, giving for example
        /// strings/strings_German for German.
        /// </summary>
        private const string FOLDER_STRINGS = "strings/strings_";
        private const string FOLDER_STRINGS_TEST = "stringstest/strings_";
        /// <summary>
        /// Filled by Load through AddEntry and never cleared, so later loads only add or overwrite
        /// keys.
        /// </summary>
        private IDictionary<string, string> Mappings;

        public LanguageDefinitions(SystemLanguage language)
        {
            Language = language;
            Mappings = new Dictionary<string, string>();
            // Regular strings load first. A key repeated in the test file replaces the regular
            // phrase.
            Load(false);
            Load(true);
        }

        public SystemLanguage Language { get; private set; }

        protected void AddEntry(string key, string phrase)
        {
            // A duplicate key replaces the earlier phrase.
            Mappings[key] = phrase;
        }

        /// <summary>
        /// A null or empty argument list returns the raw phrase without formatting, so braces in it
        /// stay literal. Otherwise the phrase is formatted: 'Score: {0}' with 5 gives 'Score: 5'. A
        /// phrase of '{1}' with one argument throws FormatException and yields null, the same as a
        /// missing key.
        /// </summary>
        public string GetString(string key, params object[] parameters)
        {
            string result;
            if (Mappings.TryGetValue(key, out result))
            {
                if ((parameters == null) || (parameters.Length == 0))
                {
                    return result;
                }
                try
                {
                    return String.Format(result, parameters);
                }
                catch (FormatException)
                {
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike the params overload, this one always formats, so a phrase with stray braces
        /// returns null here even though the key exists.
        /// </summary>
        public string GetString(string key, object parameter)
        {
            string result;
            if (Mappings.TryGetValue(key, out result))
            {
                try
                {
                    return String.Format(result, parameter);
                }
                catch (FormatException)
                {
                    return null;
                }
            }
            return null;
        }

        public string GetString(string key, object parameter1, object parameter2)
        {
            string result;
            if (Mappings.TryGetValue(key, out result))
            {
                try
                {
                    return String.Format(result, parameter1, parameter2);
                }
                catch (FormatException)
                {
                    return null;
                }
            }
            return null;
        }

        public string GetString(string key, object parameter1, object parameter2, object parameter3)
        {
            string result;
            if (Mappings.TryGetValue(key, out result))
            {
                try
                {
                    return String.Format(result, parameter1, parameter2, parameter3);
                }
                catch (FormatException)
                {
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// No formatting is done, so null means only that the key is missing.
        /// </summary>
        public string GetString(string key)
        {
            string result;
            if (Mappings.TryGetValue(key, out result))
            {
                return result;
            }
            return null;
        }

        protected void Load(bool testStrings)
        {
            // Resources.Load returns null when no such asset exists, and the method then only
            // logs. A language without a test file therefore keeps just its regular strings.
            TextAsset txtAsset = (TextAsset) Resources.Load((testStrings ? FOLDER_STRINGS_TEST : FOLDER_STRINGS) + Language.ToString(), typeof(TextAsset));

            if (txtAsset == null)
            {
                if (CalbeVio.Logging.Logging.IsDebugging)
                {
                    CalbeVio.Logging.Logging.Log(this, "LanguageDefinitions.Load(): Could not open: " + Language.ToString() + '/' + testStrings);
                }
                return;
            }

            var all = txtAsset.text;
            using (var reader = new StringReader(all))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length == 0)
                    {
                        continue;
                    }

                    // The separator is exactly space, equals sign, space. 'title = Hello' gives
                    // key 'title' and phrase 'Hello'. 'title=Hello' yields one part and 'a = b =
                    // c' yields three, and both are skipped, so a phrase cannot contain ' = '.
                    // Other spaces stay part of the key and phrase.
                    string[] lineParts = line.Split(new string[] { " = " }, StringSplitOptions.None);
                    if (lineParts.Length == 0)
                    {
                        if (CalbeVio.Logging.Logging.IsDebugging)
                        {
                            CalbeVio.Logging.Logging.Log(this, "LanguageDefinitions.Load(): Skip due nothing: " + lineParts);
                        }
                        continue;
                    }
                    if (lineParts.Length == 1)
                    {
                        if (CalbeVio.Logging.Logging.IsDebugging)
                        {
                            CalbeVio.Logging.Logging.Log(this, "LanguageDefinitions.Load(): Skip due to no seperator: " + lineParts);
                        }
                        continue;
                    }

                    if (lineParts.Length == 2)
                    {
                        var key = lineParts[0];
                        var phrase = lineParts[1];
                        AddEntry(key, phrase);
                        continue;
                    }

                    if (CalbeVio.Logging.Logging.IsDebugging)
                    {
                        CalbeVio.Logging.Logging.Log(this, "LanguageDefinitions.Load(): Skip due to several seperators");
                    }
                }
            }
        }
    }
}
