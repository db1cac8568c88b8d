// Stand-in for the game's Firebase Realtime Database: a plain HTTP server on 127.0.0.1 speaking the database's REST form (GET/PUT/PATCH/POST/DELETE on /<path>.json with JSON bodies, X-HTTP-Method-Override or ?x-http-method-override=, shallow, orderBy/equalTo/limitToFirst/limitToLast, print=silent), its records kept by path in one JSON file and seeded with the game's default remote config.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Servers.Firebase
{
    /// <summary>
    /// One database, started and stopped by the host and the tests. Every write is saved to the data
    /// file at once; a data file that does not exist yet starts from the seed file (by default the
    /// game's Data/RemoteConfigDefaults.json beside this assembly, which holds the "config" node).
    /// </summary>
    public static class FirebaseServer
    {
        /// <summary>The seed used when Start gets none: the game's remote config defaults in the output folder.</summary>
        public static string DefaultSeedFile
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Data", "RemoteConfigDefaults.json"); }
        }

        static readonly object gate = new object();
        static HttpListener listener;
        static Thread loop;
        static JObject root;
        static string dataPath;

        public static bool IsRunning { get { return listener != null; } }

        /// <summary>The port it listens on (0 when stopped).</summary>
        public static int Port { get; private set; }

        /// <summary>The database's root address, for URLConstants.FirebaseURL: http://127.0.0.1:&lt;port&gt;/.</summary>
        public static string Url { get { return "http://127.0.0.1:" + Port + "/"; } }

        /// <summary>Starts on 127.0.0.1 at the port (0 picks a free one) and returns the port.</summary>
        public static int Start(int port, string dataFile)
        {
            return Start(port, dataFile, null);
        }

        public static int Start(int port, string dataFile, string seedFile)
        {
            lock (gate)
            {
                if (listener != null) throw new InvalidOperationException("The Firebase stand-in is already running on port " + Port);
                dataPath = Path.GetFullPath(dataFile);
                root = LoadData(dataPath, seedFile ?? DefaultSeedFile);
                Save();
                if (port == 0) port = FreePort();
                HttpListener l = new HttpListener();
                l.Prefixes.Add("http://127.0.0.1:" + port + "/");
                l.Start();
                listener = l;
                Port = port;
                loop = new Thread(() => Serve(l)) { IsBackground = true, Name = "Firebase stand-in" };
                loop.Start();
                return port;
            }
        }

        public static void Stop()
        {
            HttpListener l;
            Thread t;
            lock (gate)
            {
                l = listener;
                t = loop;
                listener = null;
                loop = null;
                Port = 0;
            }
            if (l == null) return;
            try { l.Stop(); l.Close(); } catch (ObjectDisposedException) { }
            if (t != null) t.Join(2000);
        }

        #region HTTP

        static void Serve(HttpListener l)
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = l.GetContext();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        static void Handle(HttpListenerContext context)
        {
            int status = 200;
            string body;
            try
            {
                body = Answer(context.Request, out status);
            }
            catch (Exception e)
            {
                status = 500;
                body = Error(e.Message);
            }
            try
            {
                HttpListenerResponse response = context.Response;
                response.StatusCode = status;
                response.ContentType = "application/json; charset=utf-8";
                response.AddHeader("Access-Control-Allow-Origin", "*");
                byte[] bytes = Encoding.UTF8.GetBytes(body ?? "");
                response.ContentLength64 = bytes.Length;
                if (bytes.Length > 0) response.OutputStream.Write(bytes, 0, bytes.Length);
                response.Close();
            }
            catch (Exception)
            {
                // The client went away.
            }
        }

        /// <summary>
        /// No auth parameter or security rules are read, so every request may read and write any
        /// path. The real database checks its rules and answers 401 when they deny a request.
        /// </summary>
        static string Answer(HttpListenerRequest request, out int status)
        {
            status = 200;
            string path = Uri.UnescapeDataString(request.Url.AbsolutePath);
            if (!path.EndsWith(".json", StringComparison.Ordinal))
            {
                status = 404;
                return Error("Not found: the REST form needs .json at the end of the path");
            }
            string[] segments = Segments(path.Substring(0, path.Length - ".json".Length));
            Dictionary<string, string> query = Query(request.Url.Query);

            string method = request.HttpMethod.ToUpperInvariant();
            // The X-Firebase-ETag and if-match headers of Firebase's conditional requests are
            // never read here, so no ETag is returned and every write goes ahead unconditionally.
            string overrideMethod = request.Headers["X-HTTP-Method-Override"];
            string queryOverride;
            if (query.TryGetValue("x-http-method-override", out queryOverride)) overrideMethod = queryOverride;
            if (method == "POST" && !string.IsNullOrEmpty(overrideMethod)) method = overrideMethod.ToUpperInvariant();

            string text = "";
            if (request.HasEntityBody)
            {
                using (StreamReader reader = new StreamReader(request.InputStream, request.ContentEncoding ?? Encoding.UTF8))
                {
                    text = reader.ReadToEnd();
                }
            }

            string answer;
            lock (gate)
            {
                switch (method)
                {
                    case "GET":
                        answer = Get(segments, query, out status);
                        break;
                    case "PUT":
                        {
                            JToken value;
                            if (!ParseBody(text, out value, out answer, out status)) break;
                            Set(segments, value);
                            Save();
                            answer = value.ToString(Formatting.None);
                            break;
                        }
                    case "PATCH":
                        {
                            JToken value;
                            if (!ParseBody(text, out value, out answer, out status)) break;
                            JObject changes = value as JObject;
                            if (changes == null)
                            {
                                status = 400;
                                answer = Error("Invalid data; couldn't parse JSON object. A PATCH needs an object.");
                                break;
                            }
                            foreach (KeyValuePair<string, JToken> change in changes)
                            {
                                Set(segments.Concat(Segments(change.Key)).ToArray(), change.Value);
                            }
                            Save();
                            answer = changes.ToString(Formatting.None);
                            break;
                        }
                    case "POST":
                        {
                            JToken value;
                            if (!ParseBody(text, out value, out answer, out status)) break;
                            string key = PushId();
                            Set(segments.Concat(new[] { key }).ToArray(), value);
                            Save();
                            answer = new JObject(new JProperty("name", key)).ToString(Formatting.None);
                            break;
                        }
                    case "DELETE":
                        Set(segments, null);
                        Save();
                        answer = "null";
                        break;
                    default:
                        status = 405;
                        answer = Error("Method not allowed: " + method);
                        break;
                }
            }
            string print;
            // Only print=silent is honored here, and print=pretty still gives compact JSON,
            // whereas Firebase answers print=pretty with indented output.
            if (status == 200 && query.TryGetValue("print", out print) && print == "silent")
            {
                status = 204;
                return "";
            }
            return answer;
        }

        static string Get(string[] segments, Dictionary<string, string> query, out int status)
        {
            status = 200;
            JToken node = Find(segments);
            string shallow;
            // Here shallow=true wins and any other query parameter is ignored, whereas Firebase
            // rejects shallow mixed with other query parameters.
            if (query.TryGetValue("shallow", out shallow) && shallow == "true")
            {
                if (node is JObject)
                {
                    return new JObject(((JObject)node).Properties().Select(p => new JProperty(p.Name, true))).ToString(Formatting.None);
                }
                return node == null ? "null" : node.ToString(Formatting.None);
            }
            // Without orderBy, filters such as limitToFirst, startAt or equalTo are ignored here
            // and the whole node comes back. Firebase answers 400 in that case, asking for orderBy
            // when other query parameters are given.
            string orderBy;
            if (query.TryGetValue("orderBy", out orderBy))
            {
                JToken key;
                try
                {
                    key = JToken.Parse(orderBy);
                }
                catch (JsonException)
                {
                    status = 400;
                    return Error("orderBy must be a valid JSON encoded path");
                }
                return Ordered(node, (string)key, query, out status);
            }
            return node == null ? "null" : node.ToString(Formatting.None);
        }

        /// <summary>The children of a node filtered and limited by orderBy ("$key", "$value" or a child path).</summary>
        static string Ordered(JToken node, string orderBy, Dictionary<string, string> query, out int status)
        {
            status = 200;
            List<KeyValuePair<string, JToken>> children = new List<KeyValuePair<string, JToken>>();
            if (node is JObject)
            {
                foreach (JProperty p in ((JObject)node).Properties()) children.Add(new KeyValuePair<string, JToken>(p.Name, p.Value));
            }
            else if (node is JArray)
            {
                JArray array = (JArray)node;
                for (int i = 0; i < array.Count; i++) children.Add(new KeyValuePair<string, JToken>(i.ToString(), array[i]));
            }
            Func<KeyValuePair<string, JToken>, JToken> sortValue = child =>
            {
                // Keys compare as plain ordinal strings here, so keys "9" and "10" come out as
                // "10", "9". Firebase puts keys that parse as 32-bit integers first, in numeric
                // order, giving "9", "10".
                if (orderBy == "$key") return new JValue(child.Key);
                if (orderBy == "$value") return child.Value;
                JToken value = child.Value;
                foreach (string segment in Segments(orderBy))
                {
                    value = value is JObject ? value[segment] : null;
                    if (value == null) break;
                }
                return value;
            };
            List<KeyValuePair<string, JToken>> ordered = children.OrderBy(c => sortValue(c), new FirebaseOrder()).ThenBy(c => c.Key, StringComparer.Ordinal).ToList();
            string bound;
            try
            {
                if (query.TryGetValue("equalTo", out bound))
                {
                    JToken equal = JToken.Parse(bound);
                    ordered = ordered.Where(c => new FirebaseOrder().Compare(sortValue(c), equal) == 0).ToList();
                }
                if (query.TryGetValue("startAt", out bound))
                {
                    JToken start = JToken.Parse(bound);
                    ordered = ordered.Where(c => new FirebaseOrder().Compare(sortValue(c), start) >= 0).ToList();
                }
                if (query.TryGetValue("endAt", out bound))
                {
                    JToken end = JToken.Parse(bound);
                    ordered = ordered.Where(c => new FirebaseOrder().Compare(sortValue(c), end) <= 0).ToList();
                }
                if (query.TryGetValue("limitToFirst", out bound)) ordered = ordered.Take(int.Parse(bound)).ToList();
                if (query.TryGetValue("limitToLast", out bound)) ordered = ordered.Skip(Math.Max(0, ordered.Count - int.Parse(bound))).ToList();
            }
            catch (Exception e)
            {
                status = 400;
                return Error("Invalid query: " + e.Message);
            }
            return new JObject(ordered.Select(c => new JProperty(c.Key, c.Value))).ToString(Formatting.None);
        }

        /// <summary>Firebase's order of values: null, false, true, numbers, strings, objects.</summary>
        class FirebaseOrder : IComparer<JToken>
        {
            static int Rank(JToken t)
            {
                if (t == null || t.Type == JTokenType.Null) return 0;
                if (t.Type == JTokenType.Boolean) return (bool)t ? 2 : 1;
                if (t.Type == JTokenType.Integer || t.Type == JTokenType.Float) return 3;
                if (t.Type == JTokenType.String) return 4;
                return 5;
            }

            public int Compare(JToken a, JToken b)
            {
                int ra = Rank(a), rb = Rank(b);
                if (ra != rb) return ra.CompareTo(rb);
                if (ra == 3) return ((double)a).CompareTo((double)b);
                if (ra == 4) return string.CompareOrdinal((string)a, (string)b);
                return 0;
            }
        }

        static bool ParseBody(string text, out JToken value, out string error, out int status)
        {
            error = null;
            status = 200;
            try
            {
                value = JToken.Parse(text);
                return true;
            }
            catch (JsonException)
            {
                value = null;
                status = 400;
                error = Error("Invalid data; couldn't parse JSON object, array, or value.");
                return false;
            }
        }

        static Dictionary<string, string> Query(string query)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (string pair in (query ?? "").TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = Uri.UnescapeDataString((eq < 0 ? pair : pair.Substring(0, eq)).Replace('+', ' '));
                string value = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
                values[key] = value;
            }
            return values;
        }

        static string Error(string message)
        {
            return new JObject(new JProperty("error", message)).ToString(Formatting.None);
        }

        #endregion

        #region The records

        static string[] Segments(string path)
        {
            return (path ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        }

        static JToken Find(string[] segments)
        {
            JToken node = root;
            foreach (string segment in segments)
            {
                if (node is JObject) node = ((JObject)node)[segment];
                else if (node is JArray)
                {
                    int index;
                    JArray array = (JArray)node;
                    node = int.TryParse(segment, out index) && index >= 0 && index < array.Count ? array[index] : null;
                }
                else return null;
                if (node == null || node.Type == JTokenType.Null) return null;
            }
            return node;
        }

        /// <summary>Writes a value at a path; null deletes it, and a node left empty goes too.</summary>
        static void Set(string[] segments, JToken value)
        {
            if (value != null && value.Type == JTokenType.Null) value = null;
            // Values are stored as sent, so a server value such as {".sv":"timestamp"} stays a
            // literal object here, where Firebase replaces it with the server's time.
            if (value != null) value = Clean(value.DeepClone());
            if (segments.Length == 0)
            {
                // A root write that is not an object (a number, string or array) empties the
                // database here, whereas Firebase would store that value at the root.
                root = value as JObject ?? new JObject();
                return;
            }
            JObject node = root;
            List<JObject> parents = new List<JObject>();
            for (int i = 0; i < segments.Length - 1; i++)
            {
                JToken child = ToObject(node, segments[i]);
                if (child == null)
                {
                    if (value == null) return;
                    child = new JObject();
                    node[segments[i]] = child;
                }
                parents.Add(node);
                node = (JObject)child;
            }
            string last = segments[segments.Length - 1];
            if (value == null) node.Remove(last);
            else node[last] = value;
            // Firebase keeps no empty nodes.
            for (int i = segments.Length - 2; i >= 0 && value == null; i--)
            {
                JObject parent = parents[i];
                if (((JObject)parent[segments[i]]).Count == 0) parent.Remove(segments[i]);
                else break;
            }
        }

        /// <summary>The child as an object (an array met on the way becomes an object keyed by index), or null.</summary>
        static JToken ToObject(JObject node, string key)
        {
            JToken child = node[key];
            if (child is JArray)
            {
                JArray array = (JArray)child;
                JObject converted = new JObject();
                for (int i = 0; i < array.Count; i++)
                {
                    if (array[i].Type != JTokenType.Null) converted[i.ToString()] = array[i];
                }
                node[key] = converted;
                return converted;
            }
            return child is JObject ? child : null;
        }

        /// <summary>Drops nulls and empty objects inside a value, as the database does.</summary>
        static JToken Clean(JToken value)
        {
            JObject obj = value as JObject;
            // Arrays are not walked, so nulls and empty objects inside an array are kept here,
            // unlike Firebase, which stores no nulls anywhere.
            if (obj == null) return value;
            foreach (JProperty p in obj.Properties().ToList())
            {
                JToken child = Clean(p.Value);
                if (child == null || child.Type == JTokenType.Null || (child is JObject && ((JObject)child).Count == 0)) p.Remove();
                else p.Value = child;
            }
            return obj;
        }

        static JObject LoadData(string path, string seedFile)
        {
            string file = File.Exists(path) ? path : seedFile;
            if (file == null || !File.Exists(file)) return new JObject();
            JObject data = JToken.Parse(File.ReadAllText(file)) as JObject;
            return data ?? new JObject();
        }

        static void Save()
        {
            string directory = Path.GetDirectoryName(dataPath);
            if (!string.IsNullOrEmpty(directory)) Directory.CreateDirectory(directory);
            string temp = dataPath + ".tmp";
            File.WriteAllText(temp, root.ToString(Formatting.Indented));
            File.Move(temp, dataPath, true);
        }

        #endregion

        #region Push ids

        const string PushChars = "-0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ_abcdefghijklmnopqrstuvwxyz";
        static long lastPushTime;
        static readonly int[] lastRandom = new int[12];

        /// <summary>A push id: 8 characters of time and 12 random ones, so keys sort in push order.</summary>
        static string PushId()
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            bool sameTime = now == lastPushTime;
            lastPushTime = now;
            char[] id = new char[20];
            for (int i = 7; i >= 0; i--)
            {
                id[i] = PushChars[(int)(now % 64)];
                now /= 64;
            }
            if (!sameTime)
            {
                for (int i = 0; i < 12; i++) lastRandom[i] = RandomNumberGenerator.GetInt32(64);
            }
            else
            {
                int i = 11;
                while (i >= 0 && lastRandom[i] == 63)
                {
                    lastRandom[i] = 0;
                    i--;
                }
                if (i >= 0) lastRandom[i]++;
            }
            for (int i = 0; i < 12; i++) id[8 + i] = PushChars[lastRandom[i]];
            return new string(id);
        }

        #endregion

        static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
