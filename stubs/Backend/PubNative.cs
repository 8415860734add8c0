// Stand-in for the PubNative native ad API that src/CalbeVio/Ads/Native/PubNative/PubNative.cs requests (the WWW stand-in
// sends it through the proxy, so it reaches this server): as many ads as asked, each with placeholder texts and image, click
// and impression addresses that this server serves itself.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace Backend
{
    public partial class Server
    {
        private const string PubNativeRequestPath = "/api/partner/v2/promotions/native", PubNativeAdPath = "/pubnative/";
        private int pubNativeAds;

        private Reply PubNative(string path, string query)
        {
            if (path == PubNativeRequestPath)
            {
                // PubNative.GetRequestUrl asks for ad_count ads with an icon_size and a banner_size image; PubNativeAd.Create
                // reads the fields below and takes the url of the beacon of type impression.
                NameValueCollection request = HttpUtility.ParseQueryString(query);
                List<object> ads = new List<object>();
                for (int i = int.Parse(request["ad_count"]); i > 0; i--)
                {
                    int n = Interlocked.Increment(ref pubNativeAds);
                    string ad = "http://127.0.0.1:" + Port + PubNativeAdPath + n + "/";
                    ads.Add(new Dictionary<string, object>
                    {
                        { "title", "Native ad " + n }, { "description", "A placeholder native ad." }, { "cta_text", "Open" },
                        { "icon_url", ad + request["icon_size"] + ".png" }, { "banner_url", ad + request["banner_size"] + ".png" },
                        { "click_url", ad + "click" }, { "points", 0 }, { "revenue_model", "cpc" },
                        { "beacons", new List<object> { new Dictionary<string, object> { { "type", "impression" }, { "url", ad + "impression" } } } },
                    });
                }
                return new Reply { Body = JsonSerializer.SerializeToUtf8Bytes(new Dictionary<string, object> { { "status", "ok" }, { "ads", ads } }, JsonOptions) };
            }
            // An ad's image (/pubnative/{ad}/{width}x{height}.png), its click or its impression beacon.
            string[] p = path.Substring(PubNativeAdPath.Length).Split('/');
            if (p.Length == 2 && p[1].EndsWith(".png", StringComparison.Ordinal))
            {
                string[] size = p[1].Substring(0, p[1].Length - 4).Split('x');
                return new Reply { Type = "image/png", Body = Picture(int.Parse(size[0]), int.Parse(size[1])) };
            }
            if (p.Length == 2 && (p[1] == "click" || p[1] == "impression"))
                return new Reply { Type = "text/plain", Body = Encoding.UTF8.GetBytes("ok") };
            return new Reply { Status = 404, Type = "text/plain", Body = Encoding.UTF8.GetBytes("Not found") };
        }
    }
}
