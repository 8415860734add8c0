/*
 * Base for requests that POST a byte body. SendInternal signs the URL through GetUrl, adds length
 * and type headers, and runs WaitForRequest as a coroutine on the given MonoBehaviour. When the
 * exchange ends, the WWW is passed to the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CalbeVio.Logging;
using UnityEngine;
using CalbeVio.Network.Notification.Internal;

namespace CalbeVio.Network.Request
{
    public abstract class PostRequest : Request
    {
        public PostRequest(NetworkSettings networkSettings, bool globalCall = false) : base(networkSettings, globalCall)
        {
            
        }

        protected void SendInternal(string encodedFunction, MonoBehaviour behaviour, byte[] data, Action<WWW> callback)
        {
            string url = GetUrl(encodedFunction);

            Dictionary<string,string> headers = new Dictionary<string, string>();
            // Content-Length is the byte count of data, so callers pass bytes that are already
            // encoded; a null array throws here.
            headers.Add("Content-Length",string.Empty + data.Length);
            headers.Add("Content-Type","content/unknown");

            WWW www = new WWW(url, data, headers);

            behaviour.StartCoroutine(WaitForRequest(www, callback));
        }

        protected IEnumerator WaitForRequest(WWW www, Action<WWW> callback)
        {
            yield return www;
            callback(www);
        }
    }
}
