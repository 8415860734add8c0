/*
 * Makes strings safe for URLs while keeping '/' out of the result. EncodeUrl swaps each slash for
 * a two-character marker and then percent-escapes; DecodeUrl unescapes first and then swaps the
 * marker back, the reverse order.
 */
using System;
using UnityEngine;

namespace CalbeVio.Network
{
    //Einfache Encoding- Decoding- Routine, welche '/' zu 'ăą' codiert und wieder zurückconvertiert

    public static class NetworkingHelper
    {
        private const string CharacterToEncode = "/";
        private const string CharacterEncoded = "ăą";

        public static string EncodeUrl(string url, bool replaceSlash = true)
        {
            string urlToEncode = replaceSlash
                ? url.Replace(CharacterToEncode, CharacterEncoded)
                : url;

            return WWW.EscapeURL(urlToEncode);
        }

        /// <summary>
        /// A marker pair already present in the original text also turns into '/' on decoding,
        /// since the two can't be told apart.
        /// </summary>
        public static string DecodeUrl(string url, bool introduceSlash = true)
        {
            string urlToDecode = WWW.UnEscapeURL(url);
            urlToDecode = introduceSlash
                ? urlToDecode.Replace(CharacterEncoded, CharacterToEncode)
                : urlToDecode;

            return urlToDecode;
        }
    }
}
