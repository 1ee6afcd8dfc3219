// Stands in for three HTTP servers the app calls: the SMS gateway (GET /api/httpSms.aspx),
// OneSignal's REST API (POST /api/v1/notifications) and the company's image server
// (GET /images/UsersImages/<name>, /images/ItemsImages/<name>, served from the images folder).
// Anything else is answered 404.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace Welradex.Services
{
    class HttpServices
    {
        readonly string imagesFolder;
        readonly Action<string> log;
        HttpListener listener;
        Thread thread;

        public HttpServices(string imagesFolder, Action<string> log)
        {
            this.imagesFolder = imagesFolder;
            this.log = log;
        }

        /// <summary>Starts on a free loopback port and returns the base address.</summary>
        public string Start()
        {
            for (int attempt = 0; ; attempt++)
            {
                int port = OutsideServers.FreePort();
                var l = new HttpListener();
                l.Prefixes.Add("http://127.0.0.1:" + port + "/");
                try { l.Start(); }
                catch (HttpListenerException) when (attempt < 10) { l.Close(); continue; }
                listener = l;
                thread = new Thread(Loop) { IsBackground = true, Name = "stand-in HTTP" };
                thread.Start();
                return "http://127.0.0.1:" + port;
            }
        }

        public void Stop()
        {
            try { listener.Close(); } catch (Exception) { }
        }

        void Loop()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; } // closed
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            try
            {
                string path = request.Url.AbsolutePath;
                if (request.HttpMethod == "GET" && path.Equals("/api/httpSms.aspx", StringComparison.OrdinalIgnoreCase))
                    Sms(request, response);
                else if (request.HttpMethod == "POST" && path == "/api/v1/notifications")
                    Push(request, response);
                else if (request.HttpMethod == "GET" && (path.StartsWith("/images/UsersImages/") || path.StartsWith("/images/ItemsImages/")))
                    Image(path, response);
                else
                    Send(response, 404, "text/plain", "not found");
            }
            catch (Exception ex)
            {
                try { Send(response, 500, "text/plain", ex.Message); } catch (Exception) { }
            }
        }

        // SMS gateway: username, password, mobile, unicodetype, message, sender in the query.
        void Sms(HttpListenerRequest request, HttpListenerResponse response)
        {
            var query = ParseQuery(request.Url.Query);
            string mobile, message, sender;
            query.TryGetValue("mobile", out mobile);
            query.TryGetValue("message", out message);
            query.TryGetValue("sender", out sender);
            log("[sms] to " + mobile + " from " + sender + ": " + message);
            Send(response, 200, "text/plain; charset=utf-8", "1"); // the gateway's "sent" answer
        }

        static Dictionary<string, string> ParseQuery(string query)
        {
            var result = new Dictionary<string, string>();
            foreach (var pair in query.TrimStart('?').Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? "" : pair.Substring(eq + 1);
                result[Uri.UnescapeDataString(key)] = Uri.UnescapeDataString(value.Replace('+', ' '));
            }
            return result;
        }

        // OneSignal: JSON with app_id, headings, contents and filters or included_segments.
        void Push(HttpListenerRequest request, HttpListenerResponse response)
        {
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            JsonDocument doc;
            try { doc = JsonDocument.Parse(body); }
            catch (JsonException ex)
            {
                log("[push] unreadable body (" + ex.Message + "): " + body);
                Send(response, 400, "application/json", "{\"errors\":[\"unreadable body\"]}");
                return;
            }
            using (doc)
            {
                var root = doc.RootElement;
                log("[push] to " + Audience(root)
                    + " | heading: " + Localized(root, "headings")
                    + " | contents: " + Localized(root, "contents"));
            }
            Send(response, 200, "application/json", "{\"id\":\"" + Guid.NewGuid() + "\",\"recipients\":1}");
        }

        static string Localized(JsonElement root, string name)
        {
            JsonElement texts, text;
            if (!root.TryGetProperty(name, out texts) || texts.ValueKind != JsonValueKind.Object) return "";
            if (texts.TryGetProperty("ar", out text) || texts.TryGetProperty("en", out text))
                return text.ValueKind == JsonValueKind.String ? text.GetString().Trim() : text.ToString();
            return "";
        }

        static string Audience(JsonElement root)
        {
            JsonElement list;
            var parts = new List<string>();
            if (root.TryGetProperty("filters", out list) && list.ValueKind == JsonValueKind.Array)
            {
                foreach (var f in list.EnumerateArray())
                {
                    JsonElement op;
                    if (f.TryGetProperty("operator", out op)) { parts.Add(op.ToString()); continue; }
                    parts.Add(Field(f, "field") + " " + Field(f, "key") + " " + Field(f, "relation") + " " + Field(f, "value"));
                }
                return string.Join(" ", parts).Replace("  ", " ").Trim();
            }
            if (root.TryGetProperty("included_segments", out list) && list.ValueKind == JsonValueKind.Array)
            {
                foreach (var s in list.EnumerateArray()) parts.Add(s.ToString());
                return "segments " + string.Join(", ", parts);
            }
            return "nobody";
        }

        static string Field(JsonElement e, string name)
        {
            JsonElement v;
            return e.TryGetProperty(name, out v) ? v.ToString() : "";
        }

        // Image server: the file of that name from the images folder, or 404.
        void Image(string path, HttpListenerResponse response)
        {
            // path is /images/<folder>/<name>
            string[] parts = path.Split('/');
            string folder = parts[2];
            string name = parts.Length == 4 ? Uri.UnescapeDataString(parts[3]) : "";
            string file = Path.Combine(imagesFolder, folder, name);
            bool plainName = name.Length > 0 && name == Path.GetFileName(name) && name != "." && name != "..";
            if (!plainName || !File.Exists(file))
            {
                log("[image] " + path + " -> 404");
                Send(response, 404, "text/plain", "not found");
                return;
            }
            byte[] bytes = File.ReadAllBytes(file);
            log("[image] " + path + " -> " + bytes.Length + " bytes");
            string ext = Path.GetExtension(name).ToLowerInvariant();
            string type = ext == ".png" ? "image/png" : ext == ".jpg" || ext == ".jpeg" ? "image/jpeg" : "application/octet-stream";
            Send(response, 200, type, bytes);
        }

        static void Send(HttpListenerResponse response, int status, string type, string text)
        {
            Send(response, status, type, Encoding.UTF8.GetBytes(text));
        }

        static void Send(HttpListenerResponse response, int status, string type, byte[] bytes)
        {
            response.StatusCode = status;
            response.ContentType = type;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }
}
