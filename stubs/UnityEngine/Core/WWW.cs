// Stand-in for Unity's WWW and WWWForm: real HTTP requests through HttpClient; a coroutine waits on isDone.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient();
        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        volatile bool m_Done;
        byte[] m_Bytes = new byte[0];
        string m_Error;

        public string url { get; private set; }
        /// <summary>
        /// Answered, and seen no sooner than a real server's answer can be: in a later frame, or a round trip's time
        /// after the request (the loopback stand-in can answer before the caller's next line).
        /// </summary>
        public bool isDone { get { return m_Done && (Time.frameCount != m_Frame || m_Clock.ElapsedMilliseconds >= RoundTripMilliseconds); } }
        public string error { get { return isDone ? m_Error : null; } }
        public byte[] bytes { get { return m_Bytes; } }
        /// <summary>
        /// Always decodes the bytes as UTF-8 and ignores any charset named in the response's
        /// Content-Type header, whereas Unity's WWW picks the text encoding from that charset and
        /// only falls back to UTF-8 when none is given.
        /// </summary>
        public string text { get { return isDone ? Encoding.UTF8.GetString(m_Bytes) : ""; } }
        /// <summary>
        /// The downloaded bytes are never used here: every read gives a fresh blank 2x2 texture,
        /// whereas Unity's WWW decodes the downloaded image data into the texture it returns.
        /// </summary>
        public Texture2D texture { get { return new Texture2D(2, 2); } }

        public WWW(string url) { Start(url, null, null); }
        public WWW(string url, WWWForm form) { Start(url, form.data, form.headers); }

        const int RoundTripMilliseconds = 100;
        int m_Frame;
        readonly System.Diagnostics.Stopwatch m_Clock = System.Diagnostics.Stopwatch.StartNew();

        void Start(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            m_Frame = Time.frameCount;
            Task.Run(() => Fetch(url, postData, headers));
        }

        async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    string type = "application/x-www-form-urlencoded";
                    if (headers != null && headers.TryGetValue("Content-Type", out var t)) type = t;
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", type);
                }
                if (headers != null)
                    foreach (var h in headers.Where(h => h.Key != "Content-Type"))
                        request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using (var response = await s_Client.SendAsync(request, m_Cancel.Token))
                {
                    m_Bytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) { m_Error = e is OperationCanceledException ? "Aborted" : e.Message; }
            m_Done = true;
        }

        /// <summary>Asset bundles: this build ships no bundles, so the download fails and the caller falls back to Resources.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

        public void Dispose() { m_Cancel.Cancel(); }
    }

    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, byte[]>> m_Fields = new List<KeyValuePair<string, byte[]>>();

        public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, byte[]>(fieldName, Encoding.UTF8.GetBytes(value ?? ""))); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }

        /// <summary>The fields url-encoded, as the form is posted.</summary>
        public byte[] data
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var f in m_Fields)
                {
                    if (sb.Length > 0) sb.Append('&');
                    sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(Encoding.UTF8.GetString(f.Value)));
                }
                return Encoding.ASCII.GetBytes(sb.ToString());
            }
        }
    }
}
