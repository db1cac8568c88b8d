// Part of the stand-in for the game's Node server: its HTTP API on 127.0.0.1 (HttpListener).
// POST user/login, POST user/online-playing, GET the random profile, POST the fake-or-real report,
// and GET portraits/<n>.png (the random profiles' pictures). Forms are url-encoded (or JSON).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Servers
{
    internal sealed class GameHttpHost
    {
        // A 1x1 grey PNG: every portrait.
        static readonly byte[] Portrait = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGNoaGgAAAMEAYFL09IQAAAAAElFTkSuQmCC");

        readonly GameState state;
        readonly HttpListener listener = new HttpListener();

        public int Port { get; private set; }

        public GameHttpHost(GameState state, int port)
        {
            this.state = state;
            Port = port;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Loop) { IsBackground = true, Name = "GameServer http" }.Start();
        }

        public void Stop()
        {
            try { listener.Stop(); listener.Close(); } catch (Exception) { }
        }

        void Loop()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        void Serve(HttpListenerContext context)
        {
            try
            {
                string path = context.Request.Url.AbsolutePath.TrimEnd('/');
                if (path.Length == 0) path = "/";
                IDictionary<string, string> form = ReadForm(context.Request);
                if (path == GameServer.LoginPath) Json(context, 200, state.Login(form));
                else if (path == GameServer.OnlinePlayingPath) Json(context, 200, state.OnlinePlaying(form));
                else if (path == GameServer.RandomProfilePath) Json(context, 200, state.RandomProfile());
                else if (path == GameServer.FakeOrRealPath) Json(context, 200, state.FakeOrReal(form));
                else if (path.StartsWith("/portraits/") && path.EndsWith(".png")) Bytes(context, 200, "image/png", Portrait);
                else Json(context, 404, new JObject { ["response"] = new JObject { ["status"] = 0, ["message"] = "Not found: " + path } });
            }
            catch (Exception e)
            {
                try { Json(context, 500, new JObject { ["response"] = new JObject { ["status"] = 0, ["message"] = e.Message } }); }
                catch (Exception) { }
            }
        }

        // The query string's fields, then the body's (url-encoded, or a JSON object).
        static IDictionary<string, string> ReadForm(HttpListenerRequest request)
        {
            var form = new Dictionary<string, string>();
            Parse(request.Url.Query.TrimStart('?'), form);
            if (!request.HasEntityBody) return form;
            string body;
            using (var reader = new StreamReader(request.InputStream, request.ContentEncoding ?? Encoding.UTF8)) body = reader.ReadToEnd();
            string type = request.ContentType ?? "";
            if (type.Contains("json") || body.TrimStart().StartsWith("{"))
            {
                try
                {
                    foreach (JProperty p in JObject.Parse(body).Properties())
                        form[p.Name] = p.Value.Type == JTokenType.String ? (string)p.Value : p.Value.ToString(Formatting.None);
                }
                catch (JsonException) { }
            }
            else Parse(body, form);
            return form;
        }

        static void Parse(string text, Dictionary<string, string> form)
        {
            foreach (string pair in text.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = Uri.UnescapeDataString((eq < 0 ? pair : pair.Substring(0, eq)).Replace('+', ' '));
                string value = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
                form[key] = value;
            }
        }

        static void Json(HttpListenerContext context, int status, JObject body)
        {
            Bytes(context, status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(body.ToString(Formatting.None)));
        }

        static void Bytes(HttpListenerContext context, int status, string type, byte[] bytes)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = type;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
