// Stands in for UnityEngine.WWW: a real HTTP GET/POST (HttpClient, through the proxy that http_proxy/https_proxy name at the
// time of the request) or a file:// read. The request starts at once; the first look at its result (or a yield, from the
// next frame on) waits for it, so a run does not depend on network timing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly Dictionary<string, HttpClient> s_Clients = new Dictionary<string, HttpClient>();
        static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

        readonly Task m_Task;
        readonly int m_Frame = Time.frameCount;
        byte[] m_Bytes = new byte[0];
        string m_Error;
        Texture2D m_Texture;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                var path = url.Substring(7);
                if (File.Exists(path)) m_Bytes = File.ReadAllBytes(path); else m_Error = "Couldn't open file " + path;
                return;
            }
            var uri = new Uri(url);
            string proxy = Env(uri.Scheme == Uri.UriSchemeHttps ? "https_proxy" : "http_proxy") ?? Env("all_proxy");
            // An https request goes to the proxy in the same absolute form as an http one, no tunnel: the proxy the host
            // names is the backend stand-in, which speaks plain HTTP.
            if (proxy != null && uri.Scheme == Uri.UriSchemeHttps)
                uri = new UriBuilder(uri) { Scheme = Uri.UriSchemeHttp, Port = uri.IsDefaultPort ? -1 : uri.Port }.Uri;
            var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri);
            if (postData != null) request.Content = new ByteArrayContent(postData);
            if (headers != null)
                foreach (var h in headers)
                {
                    if (h.Key.Equals("Content-Length", StringComparison.OrdinalIgnoreCase)) continue;
                    if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && request.Content != null)
                        request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            m_Task = Send(Client(proxy), request);
        }

        async Task Send(HttpClient client, HttpRequestMessage request)
        {
            try
            {
                using (var response = await client.SendAsync(request).ConfigureAwait(false))
                {
                    m_Bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) { m_Error = e.InnerException != null ? e.InnerException.Message : e.Message; }
        }

        static HttpClient Client(string proxy)
        {
            lock (s_Clients)
            {
                HttpClient client;
                if (!s_Clients.TryGetValue(proxy ?? "", out client))
                {
                    var handler = new HttpClientHandler { UseProxy = proxy != null, Proxy = proxy != null ? new WebProxy(proxy) : null };
                    s_Clients[proxy ?? ""] = client = new HttpClient(handler) { Timeout = Timeout };
                }
                return client;
            }
        }
        static string Env(string name)
        {
            var v = Environment.GetEnvironmentVariable(name) ?? Environment.GetEnvironmentVariable(name.ToUpperInvariant());
            return string.IsNullOrEmpty(v) ? null : (v.Contains("://") ? v : "http://" + v);
        }

        void Complete()
        {
            if (m_Task != null && !m_Task.Wait(Timeout + TimeSpan.FromSeconds(1)) && m_Error == null) m_Error = "Request timeout";
        }

        public string url { get; private set; }
        /// <summary>A coroutine that yields the request goes on in a later frame, as in Unity.</summary>
        public override bool keepWaiting { get { if (Time.frameCount == m_Frame) return true; Complete(); return false; } }
        public string error { get { Complete(); return m_Error; } }
        public string text
        {
            get
            {
                Complete();
                int bom = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, bom, m_Bytes.Length - bom);
            }
        }
        /// <summary>A texture of the image's size (read from a PNG header); pixels are not decoded, nothing renders here.</summary>
        public Texture2D texture
        {
            get
            {
                Complete();
                if (m_Texture == null)
                {
                    var b = m_Bytes;
                    bool png = b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
                    m_Texture = png ? new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23])
                                    : new Texture2D(2, 2);
                }
                return m_Texture;
            }
        }

        public void Dispose() { }

        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
        public static string EscapeURL(string s) { return HttpUtility.UrlEncode(s, Encoding.UTF8); }
        public static string UnEscapeURL(string s) { return HttpUtility.UrlDecode(s, Encoding.UTF8); }
    }
}
