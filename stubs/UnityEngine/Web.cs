// Stand-in for the Unity engine's WWW and UnityWebRequest: real HTTP (and file://) requests, started
// at once and seen as done from the next frame on, when the engine has waited for them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal sealed class WebResult
    {
        public byte[] body;
        public string error;
        public bool networkError;
    }

    internal static class WebClient
    {
        /// <summary>
        /// Unity's UnityWebRequest has no timeout unless one is set, unlike the fixed 30 seconds
        /// every request gets here.
        /// </summary>
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        internal static void Start(string url, byte[] postData, Dictionary<string, string> headers, Action<WebResult> done)
        {
            Task<WebResult> task = Fetch(url, postData, headers);
            Engine.AddWeb(task, () => done(task.Result));
        }

        static async Task<WebResult> Fetch(string url, byte[] postData, Dictionary<string, string> headers)
        {
            WebResult r = new WebResult();
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    string path = new Uri(url).LocalPath;
                    r.body = await File.ReadAllBytesAsync(path);
                    return r;
                }
                HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                    req.Content = new ByteArrayContent(postData);
                if (headers != null)
                {
                    foreach (KeyValuePair<string, string> h in headers)
                    {
                        if (req.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                        {
                            req.Content.Headers.Remove(h.Key);
                            req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                        else
                        {
                            req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    }
                }
                using (HttpResponseMessage resp = await s_Client.SendAsync(req))
                {
                    r.body = await resp.Content.ReadAsByteArrayAsync();
                    if (!resp.IsSuccessStatusCode)
                        r.error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                r.networkError = true;
                r.error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            return r;
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        WebResult m_Result;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            WebClient.Start(url, postData, headers, r => m_Result = r);
        }

        public bool isDone { get { return m_Result != null; } }
        public override bool keepWaiting { get { return !isDone; } }
        public string error { get { return m_Result == null ? null : m_Result.error; } }
        public byte[] bytes { get { return m_Result == null || m_Result.body == null ? new byte[0] : m_Result.body; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] m_Data;
        public byte[] data { get { return m_Data; } }
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                if (m_Data == null || !t.LoadImage(m_Data))
                    throw new InvalidOperationException("The downloaded data is not an image.");
                return t;
            }
        }

        public static Texture2D GetContent(UnityWebRequest www)
        {
            return ((DownloadHandlerTexture)www.downloadHandler).texture;
        }
    }

    public class UnityWebRequest : IDisposable
    {
        public string url;
        public DownloadHandler downloadHandler;
        AsyncOperation m_Operation;
        bool m_Aborted;

        public UnityWebRequest(string url) { this.url = url; }

        public static UnityWebRequest GetTexture(string url)
        {
            return new UnityWebRequest(url) { downloadHandler = new DownloadHandlerTexture() };
        }

        public bool isDone { get { return m_Operation != null && m_Operation.isDone; } }
        public bool isError { get; private set; }
        public string error { get; private set; }
        /// <summary>
        /// Only 0 or 1 here; Unity reports the fraction of the body downloaded so far.
        /// </summary>
        public float downloadProgress { get { return isDone ? 1f : 0f; } }

        public AsyncOperation Send()
        {
            m_Operation = new AsyncOperation();
            AsyncOperation op = m_Operation;
            WebClient.Start(url, null, null, r =>
            {
                if (m_Aborted || op != m_Operation)
                    return;
                isError = r.networkError;
                error = r.error;
                if (downloadHandler != null)
                    downloadHandler.m_Data = r.body;
                op.Complete();
            });
            return op;
        }

        public void Abort()
        {
            if (m_Operation == null || m_Operation.isDone)
                return;
            m_Aborted = true;
            isError = true;
            error = "Request aborted";
            m_Operation.Complete();
        }

        /// <summary>
        /// Empty here, while Unity's UnityWebRequest.Dispose frees the request's resources.
        /// </summary>
        public void Dispose() { }
    }
}
