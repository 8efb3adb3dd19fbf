// Stands in for the framework's game-server client (CodeWriter.Server): posts JSON to <apiUrl><method>, keeps the session a sign-in answers with;
// a request the server can't be reached for is never answered.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using CodeWriter.Async;
using CodeWriter.Serialization.Json;

namespace CodeWriter.Server
{
    public enum ServerErrorCode
    {
        AlreadyAuthenticated,
        NotAuthenticated
    }

    public class ServerException : Exception
    {
        public ServerException(ServerErrorCode code) : base(code.ToString())
        {
        }

        public ServerException(string message) : base(message)
        {
        }
    }

    public class ServerConnectionException : Exception
    {
        public ServerConnectionException(string message) : base(message)
        {
        }
    }

    public class ServerConnection
    {
        static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        readonly string m_apiUrl;
        string m_session;

        public ServerConnection(string apiUrl, string cryptKey)
        {
            m_apiUrl = apiUrl.EndsWith("/") ? apiUrl : apiUrl + "/";
        }

        public bool isAuthenticated { get { return m_session != null; } }

        public int userId { get; private set; }

        public void Reset()
        {
            m_session = null;
            userId = 0;
        }

        public Future<JSONObject> Send(string method, JSONObject request)
        {
            var message = new HttpRequestMessage(HttpMethod.Post, m_apiUrl + method);
            message.Content = new StringContent(request != null ? request.Stringify() : "{}", Encoding.UTF8, "application/json");
            if (m_session != null)
            {
                message.Headers.Add("X-User-Id", userId.ToString());
                message.Headers.Add("X-Session", m_session);
            }
            return Future<JSONObject>.FromTask(Post(message), 0).Then(response => {
                if (response["session"] != null)
                {
                    m_session = (string)response["session"];
                    userId = int.Parse((string)response["userId"]);
                }
            });
        }

        static async Task<JSONObject> Post(HttpRequestMessage message)
        {
            try
            {
                using (var response = await s_http.SendAsync(message).ConfigureAwait(false))
                {
                    var text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode && !text.Contains("\"error\""))
                        throw new ServerConnectionException("HTTP " + (int)response.StatusCode);
                    var json = JSONObject.Parse(text);
                    if (json["error"] != null)
                        throw new ServerConnectionException((string)json["error"]);
                    return json;
                }
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
            {
                // the server can't be reached: the request stays unanswered, as one lost on a phone's network
                return await new TaskCompletionSource<JSONObject>().Task.ConfigureAwait(false);
            }
            catch (Exception ex) when (!(ex is ServerConnectionException))
            {
                throw new ServerConnectionException(ex.Message);
            }
        }
    }
}
