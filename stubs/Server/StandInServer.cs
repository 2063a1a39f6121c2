// Stand-in for the game's server: answers each request path with the JSON file of that path in its data folders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace GameServerStandIn
{
    /// <summary>
    /// Path "games/spin" answers &lt;dir&gt;/games/spin.json; numbered files spin.1.json, spin.2.json ...
    /// answer in turn, the last repeating. Any other existing file is served as bytes; a missing one gives 404.
    /// Later folders override earlier ones: the last folder holding a path's file(s) answers that path.
    /// </summary>
    public class StandInServer : IDisposable
    {
        readonly string[] dataDirs;
        readonly object sync = new object();
        readonly List<RecordedRequest> requests = new List<RecordedRequest>();
        readonly Dictionary<string, int> answered = new Dictionary<string, int>();
        HttpListener listener;

        public StandInServer(params string[] dataDirs)
        {
            this.dataDirs = dataDirs.Length > 0 ? dataDirs : new[] { DefaultDataDir };
        }

        public static string DefaultDataDir
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(StandInServer).Assembly.Location), "ServerData"); }
        }

        public string Url { get; private set; }

        public List<RecordedRequest> Requests
        {
            get { lock (sync) return new List<RecordedRequest>(requests); }
        }

        public void Start()
        {
            for (int attempt = 0; ; attempt++)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                var candidate = new HttpListener();
                candidate.Prefixes.Add("http://127.0.0.1:" + port + "/");
                try
                {
                    candidate.Start();
                }
                catch (HttpListenerException)
                {
                    candidate.Close();
                    if (attempt >= 10) throw;
                    continue;
                }
                listener = candidate;
                Url = "http://127.0.0.1:" + port + "/";
                Task.Run(Loop);
                return;
            }
        }

        async Task Loop()
        {
            while (listener != null && listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Answer(context));
            }
        }

        void Answer(HttpListenerContext context)
        {
            string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();

            string file;
            lock (sync)
            {
                requests.Add(new RecordedRequest(path, body));
                file = PickFile(path);
            }

            var response = context.Response;
            try
            {
                if (file == null)
                {
                    response.StatusCode = 404;
                }
                else
                {
                    byte[] bytes = File.ReadAllBytes(file);
                    response.ContentType = file.EndsWith(".json") ? "application/json" : "application/octet-stream";
                    response.ContentLength64 = bytes.Length;
                    response.OutputStream.Write(bytes, 0, bytes.Length);
                }
            }
            finally
            {
                response.Close();
            }
        }

        // Called under the lock: counts the answers of a numbered path.
        string PickFile(string path)
        {
            for (int i = dataDirs.Length - 1; i >= 0; i--)
            {
                string basePath = Path.Combine(dataDirs[i], path);
                string dir = Path.GetDirectoryName(basePath);
                string name = Path.GetFileName(basePath);
                if (name.Length == 0 || !Directory.Exists(dir))
                    continue;

                var numbered = new SortedDictionary<int, string>();
                foreach (string f in Directory.GetFiles(dir, name + ".*.json"))
                {
                    string middle = Path.GetFileName(f).Substring(name.Length + 1);
                    middle = middle.Substring(0, middle.Length - ".json".Length);
                    if (int.TryParse(middle, out int n))
                        numbered[n] = f;
                }
                if (numbered.Count > 0)
                {
                    answered.TryGetValue(path, out int count);
                    answered[path] = count + 1;
                    return numbered.Values.ElementAt(Math.Min(count, numbered.Count - 1));
                }
                if (File.Exists(basePath + ".json"))
                    return basePath + ".json";
                if (File.Exists(basePath))
                    return basePath;
            }
            return null;
        }

        public void Dispose()
        {
            var l = listener;
            listener = null;
            if (l != null)
                l.Close();
        }
    }
}
