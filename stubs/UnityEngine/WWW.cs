// Stand-in for the Unity engine (part: WWW, WWWForm). Real HTTP; a request for a *.example host goes to
// the GAME_SERVER base URL with its path kept. For a status other than 2xx, error is set and
// responseHeaders["STATUS"] holds the status line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<string> fields = new List<string>();
        public void AddField(string name, string value) { fields.Add(Uri.EscapeDataString(name) + "=" + Uri.EscapeDataString(value ?? "")); }
        public void AddField(string name, int value) { AddField(name, value.ToString()); }
        public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); } }
        public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task task;
        byte[] body = new byte[0];
        public string url { get; private set; }
        public string error { get; private set; }
        public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();
        public bool isDone { get { return task.IsCompleted; } }
        public byte[] bytes { get { return body; } }
        public string text { get { return Encoding.UTF8.GetString(body); } }

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            if (url.StartsWith("file://"))
            {
                task = Task.Run(() => { try { body = System.IO.File.ReadAllBytes(url.Substring(7)); } catch (Exception e) { error = e.Message; } });
                return;
            }
            var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, Target(url));
            if (postData != null)
            {
                req.Content = new ByteArrayContent(postData);
                req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            if (headers != null)
                foreach (var h in headers)
                    if (!h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) req.Headers.TryAddWithoutValidation(h.Key, h.Value ?? "");
            task = Send(req);
        }

        /// <summary>Points a *.example host at the GAME_SERVER setting, keeping the path as written.</summary>
        static string Target(string url)
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER");
            int hostStart = url.IndexOf("://") + 3;
            int pathStart = url.IndexOf('/', hostStart);
            string host = pathStart < 0 ? url.Substring(hostStart) : url.Substring(hostStart, pathStart - hostStart);
            if (string.IsNullOrEmpty(server) || !host.EndsWith(".example")) return url;
            return server.TrimEnd('/') + (pathStart < 0 ? "/" : url.Substring(pathStart));
        }

        async Task Send(HttpRequestMessage req)
        {
            try
            {
                using (var res = await client.SendAsync(req).ConfigureAwait(false))
                {
                    var headers = res.Headers.Concat(res.Content.Headers).ToDictionary(h => h.Key.ToUpperInvariant(), h => string.Join(", ", h.Value));
                    headers["STATUS"] = "HTTP/" + res.Version + " " + (int)res.StatusCode + " " + res.ReasonPhrase;
                    body = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
                    responseHeaders = headers;
                }
            }
            catch (Exception e) { error = e.Message; }
        }

        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType type)
        {
            // The three arguments are ignored and the body is always read as WAV, unlike Unity,
            // which decodes the clip by the given AudioType.
            return Resources.Wav(body, System.IO.Path.GetFileNameWithoutExtension(url));
        }

        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    /// <summary>Named by `using UnityEngine.Networking;` in src; the game sends through WWW.</summary>
    internal static class NetworkingNamespace { }
}
