// Stand-in for Unity's WWW: a real HTTP request (System.Net.Http), started when made and run on a
// background task; a coroutine that yields it waits until it is done. A GET without post data, a
// POST with it (a WWWForm's body and content type). error is null on success, else the status
// ("404 Not Found") or what went wrong; texture is a blank image of the downloaded picture's size.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();

        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        readonly Task task;
        byte[] body = new byte[0];
        string failure;
        Dictionary<string, string> received = new Dictionary<string, string>();

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            var h = headers == null ? new Dictionary<string, string>() : new Dictionary<string, string>(headers);
            if (postData != null && !h.ContainsKey("Content-Type")) h["Content-Type"] = "application/x-www-form-urlencoded";
            task = Task.Run(() => Run(url, postData, h));
        }

        public bool isDone { get { return done; } }
        // A coroutine that yields the request resumes on the next frame with it done: the frame
        // waits for the answer (up to 10 s), as simulated time does not pass while it is on its way.
        public override bool keepWaiting { get { if (!done) task.Wait(10000); return !done; } }
        public int bytesDownloaded { get { return done ? body.Length : 0; } }
        public string error { get { return done ? failure : null; } }
        public string text { get { return done ? Encoding.UTF8.GetString(body) : ""; } }
        public Dictionary<string, string> responseHeaders { get { return done ? received : new Dictionary<string, string>(); } }

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(8, 8);
                if (done) t.LoadImage(body);
                return t;
            }
        }

        public void Dispose() { cancel.Cancel(); }

        async Task Run(string address, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (address.IndexOf("://", StringComparison.Ordinal) < 0) address = "http://" + address;
                Uri uri = new Uri(address);
                if (uri.IsFile)
                {
                    body = File.ReadAllBytes(uri.LocalPath);
                    return;
                }
                var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
                if (postData != null) request.Content = new ByteArrayContent(postData);
                foreach (var pair in headers)
                {
                    if (request.Headers.TryAddWithoutValidation(pair.Key, pair.Value)) continue;
                    if (request.Content != null)
                    {
                        request.Content.Headers.Remove(pair.Key);
                        request.Content.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
                    }
                }
                using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token).ConfigureAwait(false))
                {
                    body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    var h = new Dictionary<string, string>();
                    h["STATUS"] = "HTTP/" + response.Version.ToString(2) + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (var header in response.Headers) h[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
                    foreach (var header in response.Content.Headers) h[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
                    received = h;
                    if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (HttpRequestException e)
            {
                SocketException socket = e.InnerException as SocketException;
                if (socket != null && socket.SocketErrorCode == SocketError.HostNotFound) failure = "Cannot resolve destination host";
                else if (socket != null) failure = "Cannot connect to destination host";
                else failure = e.Message;
            }
            catch (OperationCanceledException) { failure = cancel.IsCancellationRequested ? "Request aborted" : "Request timeout"; }
            catch (Exception e) { failure = e.Message; }
            finally { done = true; }
        }

        // Unity's URL escaping: spaces become '+', other reserved characters %xx (lower-case hex).
        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
        public static string EscapeURL(string s, Encoding e) { return s == null ? null : HttpUtility.UrlEncode(s, e); }
    }
}
