// Stand-in for the Unity engine (not available on this machine): WWW and WWWForm as real HTTP
// requests, finished off the main thread and picked up by the coroutine that waits for them.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        volatile bool finished;
        byte[] body = new byte[0];

        public string url { get; private set; }

        public string error { get; private set; }

        public WWW(string url) : this(url, (HttpContent)null, false) { }

        public WWW(string url, byte[] postData) : this(url, new ByteArrayContent(postData ?? new byte[0]), true) { }

        public WWW(string url, WWWForm form) : this(url, new FormUrlEncodedContent(form.fields), true) { }

        WWW(string url, HttpContent content, bool post)
        {
            this.url = url;
            // Facebook's profile pictures belong to the sign-in service, which is not rebuilt here: a blank picture, no request.
            if (Uri.TryCreate(url, UriKind.Absolute, out Uri address) && address.Host == "graph.facebook.com") { finished = true; return; }
            Interlocked.Increment(ref Engine.pendingRequests);
            Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage reply = post ? await client.PostAsync(url, content) : await client.GetAsync(url);
                    body = await reply.Content.ReadAsByteArrayAsync();
                    if (!reply.IsSuccessStatusCode) error = (int)reply.StatusCode + " " + reply.ReasonPhrase;
                }
                catch (Exception e)
                {
                    error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
                }
                finally
                {
                    finished = true;
                    Interlocked.Decrement(ref Engine.pendingRequests);
                }
            });
        }

        public bool isDone { get { return finished; } }

        public string text { get { return finished ? System.Text.Encoding.UTF8.GetString(body) : ""; } }

        public byte[] bytes { get { return body; } }

        /// <summary>No image decoding here: a blank texture named after the address.</summary>
        public Texture2D texture { get { return new Texture2D(1, 1) { name = url }; } }

        public void Dispose() { }
    }
}
