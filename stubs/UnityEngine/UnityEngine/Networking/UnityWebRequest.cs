// Stands in for UnityEngine.Networking (UnityWebRequest, handlers) and UnityEngine.WWW: requests handed on to HttpClient, completion polled by the frame loop.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] m_data;
        public byte[] data => m_data;
        public string text => m_data == null ? null : Encoding.UTF8.GetString(m_data);
        public bool isDone { get; internal set; }
        public void Dispose() { }
    }
    public sealed class DownloadHandlerBuffer : DownloadHandler { }
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get { var t = new Texture2D(8, 8); if (m_data != null) t.LoadImage(m_data); return t; } }
        public static Texture2D GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerTexture)?.texture;
    }

    public class UploadHandler : IDisposable
    {
        internal byte[] m_data;
        public byte[] data => m_data;
        public string contentType { get; set; }
        public void Dispose() { }
    }
    public sealed class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { m_data = data; } }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task m_task;
        public UnityWebRequest webRequest { get; internal set; }
        internal override bool Poll() => m_task.IsCompleted;
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT", kHttpVerbDELETE = "DELETE";
        internal static readonly HttpClient s_client = new HttpClient();
        readonly Dictionary<string, string> m_headers = new Dictionary<string, string>();
        Task m_task;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        { this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler; }

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone => m_task != null && m_task.IsCompleted;
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;
        public float downloadProgress => isDone ? 1 : 0;
        public void SetRequestHeader(string name, string value) => m_headers[name] = value;
        public string GetResponseHeader(string name) => m_responseHeaders.TryGetValue(name, out var v) ? v : null;
        readonly Dictionary<string, string> m_responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Delete(string uri) => new UnityWebRequest(uri, kHttpVerbDELETE, new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Put(string uri, string bodyData) => Put(uri, Encoding.UTF8.GetBytes(bodyData));
        public static UnityWebRequest Put(string uri, byte[] bodyData) => new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));
        public static UnityWebRequest Post(string uri, string postData)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? "")));
            r.uploadHandler.contentType = "application/x-www-form-urlencoded";
            return r;
        }
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(formData.data));
            r.uploadHandler.contentType = "application/x-www-form-urlencoded";
            return r;
        }
        public static string EscapeURL(string s) => Uri.EscapeDataString(s);

        public AsyncOperation Send() => SendWebRequest();
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            m_task = Run();
            return new UnityWebRequestAsyncOperation { m_task = m_task, webRequest = this };
        }

        async Task Run()
        {
            try
            {
                using var msg = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler != null)
                {
                    msg.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
                    if (uploadHandler.contentType != null) msg.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
                }
                foreach (var h in m_headers)
                    if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value)) msg.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using var cts = new System.Threading.CancellationTokenSource(timeout > 0 ? TimeSpan.FromSeconds(timeout) : TimeSpan.FromSeconds(100));
                using var resp = await s_client.SendAsync(msg, cts.Token).ConfigureAwait(false);
                responseCode = (long)resp.StatusCode;
                foreach (var h in resp.Headers) m_responseHeaders[h.Key] = string.Join(",", h.Value);
                foreach (var h in resp.Content.Headers) m_responseHeaders[h.Key] = string.Join(",", h.Value);
                var bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                if (downloadHandler != null) { downloadHandler.m_data = bytes; downloadHandler.isDone = true; }
                if (responseCode >= 400) error = $"HTTP/1.1 {responseCode} {resp.ReasonPhrase}";
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e is OperationCanceledException ? "Request timeout" : "Cannot connect to destination host";
            }
        }

        public void Abort() { }
        public void Dispose() { }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(), null);
    }
}

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly List<string> m_fields = new List<string>();
        public void AddField(string fieldName, string value) => m_fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", m_fields));
    }

    public class WWW : IDisposable
    {
        readonly UnityWebRequest m_request;
        public WWW(string url)
        {
            m_request = new UnityWebRequest(url, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(), null);
            m_request.SendWebRequest();
        }
        public string url => m_request.url;
        public bool isDone => m_request.isDone;
        public string error => isDone ? m_request.error : null;
        public byte[] bytes => isDone ? m_request.downloadHandler.data : null;
        public string text => isDone ? m_request.downloadHandler.text : null;
        public Texture2D texture => isDone && error == null ? ((DownloadHandlerTexture)m_request.downloadHandler).texture : null;
        public void Dispose() => m_request.Dispose();
    }
}
