// Stands in for UnityEngine.Networking (texture requests) and UnityEngine.WWW: requests handed on to HttpClient, completion polled by the frame loop; a downloaded texture is a blank placeholder.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    public static class DownloadHandlerTexture
    {
        public static Texture2D GetContent(UnityWebRequest www) => new Texture2D(8, 8);
    }

    sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        readonly Task m_task;
        internal UnityWebRequestAsyncOperation(Task task) { m_task = task; }
        internal override bool Poll() => m_task.IsCompleted;
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient s_client = new HttpClient();
        readonly string m_url;
        Task m_task;

        internal UnityWebRequest(string url) { m_url = url; }

        internal string error { get; private set; }
        public bool isDone => m_task != null && m_task.IsCompleted;
        public bool isNetworkError { get; private set; }

        public AsyncOperation Send()
        {
            m_task = Run();
            return new UnityWebRequestAsyncOperation(m_task);
        }

        async Task Run()
        {
            try
            {
                using var resp = await s_client.GetAsync(m_url).ConfigureAwait(false);
                // A status of 400 or more sets error but not isNetworkError, and the response body
                // is never read, so nothing downloaded reaches the caller.
                if ((int)resp.StatusCode >= 400) error = $"HTTP/1.1 {(int)resp.StatusCode} {resp.ReasonPhrase}";
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e is OperationCanceledException ? "Request timeout" : "Cannot connect to destination host";
            }
        }

        public void Dispose() { }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri);
    }
}

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        readonly UnityWebRequest m_request;
        public WWW(string url)
        {
            m_request = new UnityWebRequest(url);
            m_request.Send();
        }
        public bool isDone => m_request.isDone;
        public string error => isDone ? m_request.error : null;
        public Texture2D texture => isDone && error == null ? new Texture2D(8, 8) : null;
        public void Dispose() { m_request.Dispose(); }
    }
}
