/*
 * Base for requests sent as HTTP GET. SendInternal turns an encoded function path into a signed
 * URL through GetUrl, starts the WWW download, and runs WaitForRequest as a coroutine on the given
 * MonoBehaviour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CalbeVio.Logging;
using UnityEngine;
using CalbeVio.Network.Notification.Internal;

namespace CalbeVio.Network.Request
{
    public abstract class GetRequest : Request
    {
        public GetRequest(NetworkSettings networkSettings, bool globalCall = false) : base(networkSettings, globalCall)
        {
            
        }

        protected void SendInternal(string encodedFunction, MonoBehaviour behaviour, Action<WWW> callback)
        {
            string url = GetUrl(encodedFunction);
            WWW www = new WWW(url);

            behaviour.StartCoroutine(WaitForRequest(www, callback));
        }

        protected IEnumerator WaitForRequest(WWW www, Action<WWW> callback)
        {
            // Yielding the WWW suspends the coroutine until the download ends, whether or not it
            // succeeded; the callback must then check error and text itself.
            yield return www;
            callback(www);
        }
    }
}
