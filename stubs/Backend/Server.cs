// Stand-in for the game's REST server (src/CalbeVio/Network/Request/*.cs): signed JSON replies, state kept in memory.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;

namespace Backend
{
    /// <summary>
    /// A plain HTTP/1.1 server on 127.0.0.1. It takes origin-form request lines and the absolute-URI form that a client
    /// sends to its proxy, so the game's own host names reach it through http_proxy and https_proxy.
    /// </summary>
    public partial class Server
    {
        // The game's configuration: src/CalbeVio/MyLake3D/SettingsHelper.cs ApplicationConfiguration(appName, appSecret, globalSecret).
        public const string DefaultAppName = "YOUR_APP_ID", DefaultAppSecret = "YOUR_APP_SECRET", DefaultGlobalSecret = "YOUR_APP_KEY";

        private const string EncodedSlash = "ăą"; // NetworkingHelper.EncodeUrl puts this for '/' inside a path parameter
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        private static readonly JsonDocumentOptions ReadOptions = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip };

        private class Blob { public byte[] Data; public long Created, Altered; }
        private class Reply { public int Status = 200; public string Type = "application/json; charset=utf-8"; public byte[] Body; }

        private readonly string appName, appSecret, globalSecret;
        private readonly Dictionary<string, string> settings = new Dictionary<string, string>();
        private readonly List<KeyValuePair<string, string>> notifications = new List<KeyValuePair<string, string>>(); // key, configuration JSON
        private readonly Dictionary<string, Blob> blobs = new Dictionary<string, Blob>();
        private TcpListener listener;

        /// <summary>settingsFile, where it exists, takes the place of the bundled externalsettings.json.</summary>
        public Server(string settingsFile = null, string appName = DefaultAppName, string appSecret = DefaultAppSecret, string globalSecret = DefaultGlobalSecret)
        {
            this.appName = appName;
            this.appSecret = appSecret;
            this.globalSecret = globalSecret;
            using (JsonDocument doc = File.Exists(settingsFile) ? JsonDocument.Parse(File.ReadAllText(settingsFile), ReadOptions) : Load("externalsettings.json"))
                foreach (JsonProperty setting in doc.RootElement.EnumerateObject())
                    settings[setting.Name] = setting.Value.GetString();
            using (JsonDocument doc = Load("notifications.json"))
                foreach (JsonElement notification in doc.RootElement.EnumerateArray())
                    notifications.Add(new KeyValuePair<string, string>(notification.GetProperty("key").GetString(), JsonSerializer.Serialize(notification)));
        }

        /// <summary>The bound port, 0 while stopped.</summary>
        public int Port { get; private set; }

        /// <summary>Listens on 127.0.0.1:port (0 picks a free port) and returns the bound port.</summary>
        public int Start(int port = 0)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            TcpListener current = listener;
            Task.Run(() => AcceptLoop(current));
            return Port;
        }

        public void Stop()
        {
            if (listener != null) listener.Stop();
            listener = null;
            Port = 0;
        }

        private static JsonDocument Load(string name)
        {
            using (Stream stream = typeof(Server).Assembly.GetManifestResourceStream(name))
                return JsonDocument.Parse(stream, ReadOptions);
        }

        private async Task AcceptLoop(TcpListener current)
        {
            while (true)
            {
                TcpClient client;
                try { client = await current.AcceptTcpClientAsync(); }
                catch (Exception) { return; } // stopped
                _ = Task.Run(() => Serve(client));
            }
        }

        // One request per connection (answered with Connection: close); the body is read by Content-Length.
        private void Serve(TcpClient client)
        {
            using (client)
            using (Stream stream = new BufferedStream(client.GetStream()))
            {
                try
                {
                    MemoryStream head = new MemoryStream();
                    for (int last = 0; last != 0x0D0A0D0A;) // up to the empty line ending the head
                    {
                        int b = stream.ReadByte();
                        if (b < 0 || head.Length > 65536) return;
                        head.WriteByte((byte)b);
                        last = (last << 8) | b;
                    }
                    string[] lines = Encoding.UTF8.GetString(head.GetBuffer(), 0, (int)head.Length).Split("\r\n");
                    string[] requestLine = lines[0].Split(' ');
                    int length = 0;
                    foreach (string line in lines)
                        if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(line.Substring(15).Trim());
                    byte[] body = new byte[length];
                    stream.ReadExactly(body, 0, length);

                    Reply reply;
                    try { reply = Handle(requestLine[0], requestLine.Length > 1 ? requestLine[1] : "/", body); }
                    catch (Exception e) { reply = Error("Bad request: " + e.Message); }
                    // Only 200 and 404 get their usual reason phrases; any other code is sent as
                    // "<code> Error". HTTP allows any reason phrase, and clients go by the code.
                    string status = reply.Status == 200 ? "200 OK" : reply.Status == 404 ? "404 Not Found" : reply.Status + " Error";
                    byte[] header = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: " + reply.Type + "\r\nContent-Length: " + reply.Body.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(header);
                    stream.Write(reply.Body);
                    stream.Flush();
                }
                catch (IOException) { }
            }
        }

        private Reply Handle(string method, string target, byte[] body)
        {
            // A proxied request line carries the absolute URI: keep the path and query only.
            int scheme = target.IndexOf("://", StringComparison.Ordinal);
            if (scheme >= 0)
            {
                int slash = target.IndexOf('/', scheme + 3);
                target = slash < 0 ? "/" : target.Substring(slash);
            }
            int question = target.IndexOf('?');
            string path = question < 0 ? target : target.Substring(0, question);
            string query = question < 0 ? string.Empty : target.Substring(question + 1);

            // Every /images/ name ending in .png gets the same blank 64 by 64 picture, whatever
            // file it names.
            if (method == "GET" && (path == PubNativeRequestPath || path.StartsWith(PubNativeAdPath, StringComparison.Ordinal)))
                return PubNative(path, query);
            if (method == "GET" && path.StartsWith("/images/", StringComparison.Ordinal) && path.EndsWith(".png", StringComparison.Ordinal))
                return new Reply { Type = "image/png", Body = Picture(64, 64) };
            if (!path.StartsWith("/REST/", StringComparison.Ordinal))
                return new Reply { Status = 404, Type = "text/plain", Body = Encoding.UTF8.GetBytes("Not found") };

            // Request.GetUrl: ?signature=MD5(unescaped path + secret); the secret is the global one for global calls (TimeRequest).
            string secret = path.StartsWith("/REST/general/", StringComparison.Ordinal) ? globalSecret : appSecret;
            string signature = null;
            foreach (string pair in query.Split('&'))
                if (pair.StartsWith("signature=", StringComparison.Ordinal)) signature = pair.Substring(10);
            if (signature != Md5(WebUtility.UrlDecode(path) + secret))
                return Error("Wrong signature");

            string[] p = path.Substring(6).Split('/');
            for (int i = 0; i < p.Length; i++)
                p[i] = WebUtility.UrlDecode(p[i]).Replace(EncodedSlash, "/");
            string call = method + " " + p[0] + "/" + p.Length;
            if (call == "GET general/2" && p[1] == "time")
                return Ok(secret, "time", DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            if (p.Length < 3 || p[1] != "app")
                return Error("Unknown function", 404);
            if (p[2] != appName)
                return Error("Unknown app");

            switch (call)
            {
                case "GET externalsettings/6": // externalsettings/app/{app}/settings/{k1,k2,...}/geo
                    List<object> results = new List<object>();
                    foreach (string key in p[4].Split(','))
                        if (settings.ContainsKey(key))
                            results.Add(new Dictionary<string, object> { { "setting", key }, { "value", settings[key] } });
                    return Ok(secret, "results", results);
                case "GET externalsetting/5": // externalsetting/app/{app}/setting/{key}
                    if (!settings.ContainsKey(p[4])) return Error("Unknown setting");
                    return Ok(secret, "setting", p[4], "value", settings[p[4]]);
                case "POST notifications/7": // notifications/app/{app}/os/{os}/hash/{hash of body}, body {"exclude":"k1,k2"}
                {
                    Dictionary<string, object> request = ParseBody(body);
                    if (p[6] != HashValue(request, secret)) return Error("Wrong hash");
                    List<string> excludes = new List<string>(((string)request["exclude"]).Split(','));
                    List<object> configurations = new List<object>();
                    foreach (KeyValuePair<string, string> notification in notifications)
                        if (!excludes.Contains(notification.Key))
                            configurations.Add(new Dictionary<string, object> { { "configuration", notification.Value } });
                    return Ok(secret, "configurations", configurations);
                }
                case "POST iapverification/5": // iapverification/app/{app}/hash/{hash of body}, body {response,store,transaction,sandbox}
                {
                    Dictionary<string, object> request = ParseBody(body);
                    if (p[4] != HashValue(request, secret)) return Error("Wrong hash");
                    string store = (string)request["store"], transaction = (string)request["transaction"];
                    return Ok(secret, "store", store, "verificationresult", Verify(store, (string)request["response"], transaction), "transaction", transaction);
                }
                case "POST blob/7": // blob/app/{app}/type/{type}/user/{user}, body = the raw bytes
                case "GET blobs/7": // blobs/app/{app}/type/{type}/user/{user}
                {
                    if (p[3] != "type" || p[5] != "user") return Error("Unknown function", 404);
                    string id = p[4] + "/" + p[6];
                    long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                    lock (blobs)
                    {
                        Blob blob;
                        blobs.TryGetValue(id, out blob);
                        if (method == "POST")
                        {
                            blobs[id] = new Blob { Data = body, Created = blob == null ? now : blob.Created, Altered = now };
                            return Ok(secret);
                        }
                        List<object> found = new List<object>();
                        if (blob != null)
                            found.Add(new Dictionary<string, object> { { "data", Convert.ToBase64String(blob.Data) }, { "primary_time", blob.Created }, { "secondary_time", blob.Altered } });
                        return Ok(secret, "results", found);
                    }
                }
                default:
                    return Error("Unknown function", 404);
            }
        }

        // BillingHandler.HandleGooglePlay: the receipt is JSON whose "json" field is JSON text holding "orderId", sent as the transaction.
        private static string Verify(string store, string receipt, string transaction)
        {
            try
            {
                using (JsonDocument outer = JsonDocument.Parse(receipt))
                using (JsonDocument inner = JsonDocument.Parse(outer.RootElement.GetProperty("json").GetString()))
                    return store == "GooglePlay" && inner.RootElement.GetProperty("orderId").GetString() == transaction ? "OK" : "INVALID";
            }
            catch (Exception) { return "INVALID"; }
        }

        private static Reply Ok(string secret, params object[] fields)
        {
            Dictionary<string, object> reply = new Dictionary<string, object> { { "result", "1" } };
            for (int i = 0; i < fields.Length; i += 2)
                reply[(string)fields[i]] = fields[i + 1];
            reply["hash"] = HashValue(reply, secret);
            return new Reply { Body = JsonSerializer.SerializeToUtf8Bytes(reply, JsonOptions) };
        }

        // Request.PopulateWithErrorFromServer reads "result" (a code other than "1") and "exception".
        private static Reply Error(string message, int status = 200)
        {
            Dictionary<string, object> reply = new Dictionary<string, object> { { "result", "0" }, { "exception", message } };
            return new Reply { Status = status, Body = JsonSerializer.SerializeToUtf8Bytes(reply, JsonOptions) };
        }

        // HashHelper.GetHashValue: MD5 hex of every leaf value (keys sorted as List<string>.Sort does; leaves named
        // result, exception or hash left out) followed by the secret.
        private static string HashValue(object json, string secret)
        {
            StringBuilder values = new StringBuilder();
            AppendValues(json, null, values);
            return Md5(values + secret);
        }

        private static void AppendValues(object json, string name, StringBuilder values)
        {
            if (json is Dictionary<string, object> dictionary)
            {
                List<string> names = new List<string>(dictionary.Keys);
                names.Sort();
                foreach (string key in names) AppendValues(dictionary[key], key, values);
            }
            else if (json is List<object> list)
            {
                foreach (object item in list) AppendValues(item, null, values);
            }
            else if (name != "result" && name != "exception" && name != "hash")
            {
                values.Append(json.ToString());
            }
        }

        private static string Md5(string text)
        {
            return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
        }

        private static Dictionary<string, object> ParseBody(byte[] body)
        {
            using (JsonDocument doc = JsonDocument.Parse(body))
                return (Dictionary<string, object>)ToObject(doc.RootElement);
        }

        // JSON as MiniJSON gives it: Dictionary, List, string, long, double, bool.
        private static object ToObject(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> dictionary = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject()) dictionary[property.Name] = ToObject(property.Value);
                    return dictionary;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray()) list.Add(ToObject(item));
                    return list;
                case JsonValueKind.String: return element.GetString();
                case JsonValueKind.Number: return element.TryGetInt64(out long whole) ? whole : (object)element.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        // The pictures that picture notifications and native ads name: a blank RGB PNG (each row: filter 0, black pixels).
        private static byte[] Picture(int width, int height)
        {
            MemoryStream pixels = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
                for (int y = 0; y < height; y++) zlib.Write(new byte[1 + width * 3]);
            byte[] header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8; // bit depth
            header[9] = 2; // RGB
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void Chunk(Stream png, string type, byte[] data)
        {
            byte[] chunk = new byte[data.Length + 12];
            BinaryPrimitives.WriteInt32BigEndian(chunk, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
            data.CopyTo(chunk, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < chunk.Length - 4; i++)
            {
                crc ^= chunk[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            BinaryPrimitives.WriteUInt32BigEndian(chunk.AsSpan(chunk.Length - 4), ~crc);
            png.Write(chunk);
        }
    }
}
