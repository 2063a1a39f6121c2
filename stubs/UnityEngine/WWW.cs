// Stand-in for the Unity engine: WWW doing real I/O (HTTP through one shared HttpClient, files from disk).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// http(s) URLs: GET, or POST when data is given; file:// URLs and plain paths read the file.
    /// The result becomes visible at the start of the next frame after it arrives; EngineHost.Step waits for it.
    /// error is null on success, else the transport error, "&lt;code&gt; &lt;reason&gt;" for a non-2xx status, or the missing file.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        readonly string m_Url;
        volatile bool finished;
        bool done;
        byte[] m_Bytes = new byte[0];
        string m_Error;
        AssetBundle m_Bundle;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_Url = url;
            EngineHost.requests.Add(this);
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                _ = Send(postData, headers);
                return;
            }
            string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? url.Substring(7) : url;
            if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
            if (File.Exists(path)) m_Bytes = File.ReadAllBytes(path);
            else m_Error = "Couldn't open file " + path;
            finished = true;
        }

        /// <summary>No cache of its own: the same as new WWW(url).</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);

        public string error => done ? m_Error : null;
        public byte[] bytes => done ? m_Bytes : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public override bool keepWaiting => !done;

        /// <summary>A new texture sized from the PNG bytes.</summary>
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(8, 8);
                t.LoadImage(bytes);
                return t;
            }
        }

        /// <summary>The bundle registered for the bytes' name (see EngineHost.RegisterAssetBundle), null otherwise.</summary>
        public AssetBundle assetBundle => done && m_Error == null ? m_Bundle ??= AssetBundle.FromBytes(m_Bytes) : null;

        public void Dispose() => EngineHost.requests.Remove(this);

        internal bool Finished => finished;
        internal void Publish() => done = true;

        async Task Send(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, m_Url);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                }
                foreach (var h in headers ?? new Dictionary<string, string>())
                    if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && request.Content != null)
                        request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value);
                    else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using (HttpResponseMessage response = await http.SendAsync(request).ConfigureAwait(false))
                {
                    m_Bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) { m_Error = e.Message; }
            finally { finished = true; }
        }
    }
}
