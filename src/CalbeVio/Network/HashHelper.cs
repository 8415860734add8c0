/*
 * Builds an MD5 digest over a JSON document's values so a message can be checked against a shared
 * secret. GetHashValue parses the JSON with MiniJSON and walks it depth first. It visits object
 * keys in sorted order and list items in their stored order, collecting the text of each leaf
 * value. The secret is appended last, and the joined string goes through ComputeMd5Sum. Keys
 * themselves never enter the input; only values count, and nesting matters only through the order
 * it sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using MiniJSON;

namespace CalbeVio.Network
{
    public static class HashHelper
    {
        /// <summary>
        /// Returns the digest of the UTF-8 bytes as 32 lowercase hex characters. MD5 always yields
        /// 16 bytes, so the final PadLeft never adds anything.
        /// </summary>
        public static string ComputeMd5Sum(string strToEncrypt)
        {
            UTF8Encoding ue = new UTF8Encoding();
            byte[] bytes = ue.GetBytes(strToEncrypt);

            // hash bytes
            byte[] hashBytes;
            using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
            {
                hashBytes = md5.ComputeHash(bytes);
            }

            // Convert the hash bytes to a string (base 16)
            string hashString = string.Empty;

            for (int i = 0; i < hashBytes.Length; i++)
            {
                // Convert.ToString with base 16 drops leading zeros, so byte 0x0A gives "a" and
                // PadLeft turns it into "0a". This keeps every byte at exactly two characters.
                hashString += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
            }
            return hashString.PadLeft(32, '0');
        }

        /// <summary>
        /// Example: {"b":2,"a":"x","hash":"h"} with secret "s" sorts the keys to a, b, hash. It
        /// collects "x" and "2", skips the scalar under "hash", and hashes "x2s".
        /// </summary>
        public static string GetHashValue(string json, string secret)
        {
            object jsonObject = Json.Deserialize(json);
            IDictionary valueOfJsonObject;
            IList listOfJsonObject;

            List<string> result;

            if ((valueOfJsonObject = jsonObject as IDictionary) != null)
            {
                result = GetFieldValues(valueOfJsonObject, GetSortedNames(valueOfJsonObject));
            }
            else if ((listOfJsonObject = jsonObject as IList) != null)
            {
                result = GetFieldValues(listOfJsonObject);
            }
            else
            {
                // A bare scalar document contributes its own text; capacity 2 leaves room for the
                // secret added next.
                result = new List<string>(2) { jsonObject.ToString() };
            }

            // The secret is always the last piece, so the same values with a different secret give
            // a different digest.
            result.Add(secret);

            StringBuilder sb = new StringBuilder();
            foreach (string s in result)
            {
                sb.Append(s);
            }

            return HashHelper.ComputeMd5Sum(sb.ToString());
        }

        // helpers    
        static IList<string> GetSortedNames(IDictionary json)
        {
            List<string> names = new List<string>(json.Count);
            foreach (string key in json.Keys)
            {
                names.Add(key.ToString());
            }

            // Sort uses the default string comparer, which is culture-sensitive, so key order
            // follows the current culture rather than ordinal order.
            names.Sort();
            return names;
        }

        static List<string> GetFieldValues(IDictionary json, IList<string> fieldNames)
        {
            List<string> values = new List<string>(fieldNames.Count);
            foreach (string fieldName in fieldNames)
            {
                IDictionary valueOfFieldName;
                IList listOfFieldName;
                object grr = json[fieldName];
                // Nested objects and lists are flattened in place, so their leaves land between
                // the values of the neighbouring keys.
                if ((valueOfFieldName = grr as IDictionary) != null)
                {
                    IList<string> sortedNames = GetSortedNames(valueOfFieldName);
                    values.AddRange(GetFieldValues(valueOfFieldName, sortedNames));
                }
                else if ((listOfFieldName = grr as IList) != null)
                {
		            values.AddRange(GetFieldValues(listOfFieldName));
				}
                else
                {
                    // Only scalar values under the keys "result", "exception" and "hash" are left
                    // out, at every nesting level. An object or list under one of those keys is
                    // still flattened into the input.
                    if (!"result".Equals(fieldName) && !"exception".Equals(fieldName) && !"hash".Equals(fieldName))
                    {
                        values.Add(grr.ToString());
                    }
                }
            }

            return values;
        }

        /// <summary>
        /// Lists keep their element order and exclude no names, so every scalar item is collected,
        /// even the string "hash".
        /// </summary>
        static List<string> GetFieldValues(IList json)
        {
            List<string> values = new List<string>(json.Count);
            foreach (object item in json)
            {
                IDictionary valueOfItem;
                IList listOfItem;
                if ((valueOfItem = item as IDictionary) != null)
                {
                    IList<string> sortedNames = GetSortedNames(valueOfItem);
                    values.AddRange(GetFieldValues(valueOfItem, sortedNames));
                }
                else if ((listOfItem = item as IList) != null)
                {
		            values.AddRange(GetFieldValues(listOfItem));
				}
                else
                {
                    values.Add(item.ToString());
                }
            }

            return values;
        }
    }
}
