/*
 * Turns a notification JSON string into one of the internal notification classes. MiniJSON
 * deserializes the string into a dictionary, and its "type" field picks a per-type parser. Each
 * parser reads its own fields plus the shared title, key, predecessor, frequency and show limits
 * through small lookup helpers. These helpers return defaults for missing or unreadable values.
 * Bad JSON, an empty object or an unknown type all end in an unknown notification instead of an
 * exception or null.
 */
using System;
using System.Collections.Generic;

using MiniJSON;

using UnityEngine;

using CalbeVio.Network.Notification.Internal;
using CalbeVio.Logging;

namespace CalbeVio.Network.Notification
{
    public class NotificationFactory
    {
        /// <summary>
        /// JSON field names. Several types share the same "text", "url" and "picture" names, so a
        /// given field is read the same way whatever the type.
        /// </summary>
        private const String RESULT_TYPE = "type";

        private const String RESULT_TITLE = "title";
        private const String RESULT_FREQUENCY = "frequency";
        private const String RESULT_TOTALSHOWSPOSITIVE = "totalShowsPositive";
        private const String RESULT_TOTALSHOWSNEGATIVE = "totalShowsNegative";
        private const String RESULT_TOTALSHOWSNEUTRAL = "totalShowsNeutral";
        private const String RESULT_PREDECESSORFINISHED = "predecessorFinished";
        private const String RESULT_KEY = "key";

        private const String RESULT_TEXT_TEXT = "text";

        private const String RESULT_TEXTACTION_TEXT = "text";
        private const String RESULT_TEXTACTION_URL = "url";

        private const String RESULT_TEXTPICTUREACTION_TEXT = "text";
        private const String RESULT_TEXTPICTUREACTION_PICTURE = "picture";
        private const String RESULT_TEXTPICTUREACTION_URL = "url";

        private const String RESULT_IAPDISCOUNT_TEXT = "text";

        private const String RESULT_INSTALLAPP_TEXT = "text";
        private const String RESULT_INSTALLAPP_PICTURE = "picture";
        private const String RESULT_INSTALLAPP_APPID = "appid";
        private const String RESULT_INSTALLAPP_APPID_OR_URLSCHEME = "appidorurlscheme";
        private const String RESULT_INSTALLAPP_REWARD = "reward";

        public static InternalNotificationBase CreateFromJSON(String json)
        {
            Dictionary<String, System.Object> result = null;
            // A top-level JSON array or scalar does not cast to a dictionary and leaves result
            // null, which is handled below; only a thrown parse error reaches the catch.
            try
            {
                result = (Json.Deserialize(json) as Dictionary<String, System.Object>);
            }
            catch (Exception ex)
            {
                if (Logging.Logging.IsDebugging) Logging.Logging.Log("NotificationBase", "Exception in NotificationBase.CreateFromJSON: " + ex.Message);
                Debug.LogException(ex);
                // Unlike the other paths, this one keeps neither the original string nor a key:
                // the JSON is empty and the key null.
                return new InternalUnknownNotification(String.Empty, null);
            }
            // ParseUnknownNotification copes with a null dictionary because GetString checks for
            // it, which gives an empty key. The typed parsers are reached only with a non-empty
            // dictionary, and GetInt relies on that because it does not check for null.
            if (result == null || result.Count == 0)
            {
                return ParseUnknownNotification(json, result);
            }

            var type = GetType(result);
            switch(type)
            {
                case NotificationTypes.IAPDiscount:
                    return ParseIAPDiscountNotification(json, result);
                case NotificationTypes.InstallApp:
                    return ParseInstallAppNotification(json, result);
                case NotificationTypes.Text:
                    return ParseTextNotification(json, result);
                case NotificationTypes.TextAction:
                    return ParseTextActionNotification(json, result);
                case NotificationTypes.TextPictureAction:
                    return ParseTextPictureActionNotification(json, result);
                // Also reached for an explicit Unknown type and for numeric types outside the
                // defined members.
                default:
                    return ParseUnknownNotification(json, result);
            }
        }
        private static InternalUnknownNotification ParseUnknownNotification(String resultAsJson, Dictionary<String, System.Object> result)
        {
            return new InternalUnknownNotification(resultAsJson, GetKey(result));
        }
        private static InternalTextNotification ParseTextNotification(String resultAsJson, Dictionary<String, System.Object> result)
        {
            var text = GetString(result, RESULT_TEXT_TEXT, String.Empty);
            return new InternalTextNotification(resultAsJson, GetKey(result), text, GetTitle(result), GetPredecessorFinished(result), GetFrequency(result), GetTotalShowsPositive(result), GetTotalShowsNegative(result), GetTotalShowsNeutral(result));
        }
        private static InternalTextActionNotification ParseTextActionNotification(String resultAsJson, Dictionary<String, System.Object> result)
        {
            var text = GetString(result, RESULT_TEXTACTION_TEXT, String.Empty);
            var url = GetString(result, RESULT_TEXTACTION_URL, String.Empty);
            return new InternalTextActionNotification(resultAsJson, GetKey(result), text, url, GetTitle(result), GetPredecessorFinished(result), GetFrequency(result), GetTotalShowsPositive(result), GetTotalShowsNegative(result), GetTotalShowsNeutral(result));
        }
        private static InternalTextPictureActionNotification ParseTextPictureActionNotification(String resultAsJson, Dictionary<String, System.Object> result)
        {
            var text = GetString(result, RESULT_TEXTPICTUREACTION_TEXT, String.Empty);
            var picture = GetString(result, RESULT_TEXTPICTUREACTION_PICTURE, String.Empty);
            var url = GetString(result, RESULT_TEXTPICTUREACTION_URL, String.Empty);
            return new InternalTextPictureActionNotification(resultAsJson, GetKey(result), text, url, picture, GetTitle(result), GetPredecessorFinished(result), GetFrequency(result), GetTotalShowsPositive(result), GetTotalShowsNegative(result), GetTotalShowsNeutral(result));
        }
        private static InternalIAPDiscountNotification ParseIAPDiscountNotification(String resultAsJson, Dictionary<String, System.Object> result)
        {
            var text = GetString(result, RESULT_IAPDISCOUNT_TEXT, String.Empty);
            return new InternalIAPDiscountNotification(resultAsJson, GetKey(result), text, GetTitle(result), GetPredecessorFinished(result), GetFrequency(result), GetTotalShowsPositive(result), GetTotalShowsNegative(result), GetTotalShowsNeutral(result));
        }
        private static InternalInstallAppNotification ParseInstallAppNotification(String resultAsJson, Dictionary<String, System.Object> result)
        {
            var text = GetString(result, RESULT_INSTALLAPP_TEXT, String.Empty);
            var picture = GetString(result, RESULT_INSTALLAPP_PICTURE, String.Empty);
            var appid = GetString(result, RESULT_INSTALLAPP_APPID, String.Empty);
            var appidWhatever = GetString(result, RESULT_INSTALLAPP_APPID_OR_URLSCHEME, String.Empty);
            var reward = GetInt(result, RESULT_INSTALLAPP_REWARD, 0);

            return new InternalInstallAppNotification(resultAsJson, GetKey(result), text, picture, appid, appidWhatever, reward, GetTitle(result), GetPredecessorFinished(result), GetFrequency(result), GetTotalShowsPositive(result), GetTotalShowsNegative(result), GetTotalShowsNeutral(result));
        }

        /// <summary>
        /// Any present non-null value is converted with ToString, so a JSON number 3 becomes "3". A
        /// missing key or a JSON null gives the default.
        /// </summary>
        private static String GetString(Dictionary<String, System.Object> result, String key, String defaultValue)
        {
            System.Object value;
            var defaultResult = defaultValue;
            if (result != null && result.TryGetValue(key, out value) && value != null)
            {
                defaultResult = value.ToString();
            }
            return defaultResult;
        }
        /// <summary>
        /// Goes through ToString and Int32.TryParse. A whole number such as 5 gives 5, while 2.5,
        /// "abc" or a value beyond the Int32 range all give the default.
        /// </summary>
        private static Int32 GetInt(Dictionary<String, System.Object> result, String key, Int32 defaultValue)
        {
            System.Object value;
            Int32 intValue;
            if (result.TryGetValue(key, out value) && value != null && Int32.TryParse(value.ToString(), out intValue))
            {
                return intValue;
            }
            return defaultValue;
        }

        private static String GetTitle(Dictionary<String, System.Object> result)
        {
            // Title and predecessor default to null when absent, whereas the text-like fields
            // default to an empty string.
            return GetString(result, RESULT_TITLE, null);
        }
        private static String GetPredecessorFinished(Dictionary<String, System.Object> result)
        {
            return GetString(result, RESULT_PREDECESSORFINISHED, null);
        }
        private static String GetKey(Dictionary<String, System.Object> result)
        {
            return GetString(result, RESULT_KEY, String.Empty);
        }
        /// <summary>
        /// An absent frequency becomes -1.
        /// </summary>
        private static Int32 GetFrequency(Dictionary<String, System.Object> result)
        {
            return GetInt(result, RESULT_FREQUENCY, -1);
        }
        /// <summary>
        /// Each show limit defaults to 1 when absent or unreadable.
        /// </summary>
        private static Int32 GetTotalShowsPositive(Dictionary<String, System.Object> result)
        {
            return GetInt(result, RESULT_TOTALSHOWSPOSITIVE, 1);
        }
        private static Int32 GetTotalShowsNegative(Dictionary<String, System.Object> result)
        {
            return GetInt(result, RESULT_TOTALSHOWSNEGATIVE, 1);
        }
        private static Int32 GetTotalShowsNeutral(Dictionary<String, System.Object> result)
        {
            return GetInt(result, RESULT_TOTALSHOWSNEUTRAL, 1);
        }

        /// <summary>
        /// Enum.Parse is case-sensitive and accepts member names or numeric text, so "TextAction"
        /// and "1" both give TextAction, while "text" fails. An undefined number such as "7" parses
        /// without error but matches no case in CreateFromJSON. Other text, or a JSON null, throws;
        /// the exception is logged and the result is Unknown.
        /// </summary>
        private static NotificationTypes GetType(Dictionary<String, System.Object> result)
        {
            System.Object value;
            if (result.TryGetValue(RESULT_TYPE, out value) == false)
            {
                return NotificationTypes.Unknown;
            }
            try
            {
                return (NotificationTypes)Enum.Parse(typeof(NotificationTypes), value.ToString());
            }
            catch(Exception ex)
            {
                Debug.LogException(ex);
                return NotificationTypes.Unknown;
            }
        }
    }
}
