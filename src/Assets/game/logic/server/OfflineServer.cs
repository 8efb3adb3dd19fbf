/*
 * Signs the player in and keeps the game's JSON storage in sync with the server. It tracks two
 * hashes: serverDataHash, which the server reports at sign-in or upload, and localDataHash, which
 * is kept in PlayerPrefs per userId for the last data synced. Each public call runs inside
 * Future.Run, checks the sign-in state, sends one named request, and updates the id or hashes in
 * Then. It falls back to a value after m_timeout and rewraps connection errors as ServerException.
 * Every storage save schedules an upload soon after, unless the player is signed out or the server
 * copy has changed.
 */
using System;
using CodeWriter.Async;
using CodeWriter.ExtensionMethods;
using CodeWriter.Logging;
using CodeWriter.Serialization.Json;
using CodeWriter.Server;
using CodeWriter.Storage.Json;
using CodeWriter.Unity;
using plugins.Loggly;
using UnityEngine;

namespace Assets.game.logic.server {
    public class OfflineServer : IServer {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(OfflineServer));

        private readonly ServerConnection m_connection;
        private readonly int m_timeout;
        /// <summary>
        /// Resolved when the field is initialized, before the constructor subscribes to dataSaved.
        /// The cast needs the registered IStorage to be a JsonFileStorage, or construction throws
        /// InvalidCastException.
        /// </summary>
        private readonly JsonFileStorage m_storage = (JsonFileStorage)Locator.Resolve<CodeWriter.Storage.IStorage>();

        public OfflineServer(string apiUrl, string cryptKey, int timeout = 5) {
            m_connection = new ServerConnection(apiUrl, cryptKey);
            // Handed unchanged to every request's Timeout call; the default is 5.
            m_timeout = timeout;

            m_storage.dataSaved += OnStorageDataSaved;
        }

        public string serverDataHash { get; private set; }
        public string localDataHash {
            // The key includes userId, so each user id keeps its own hash. While signed out,
            // userId is -1 and the key read is Server.userDataHash-1.
            get { return PlayerPrefs.GetString("Server.userDataHash" + userId); }
            private set { PlayerPrefs.SetString("Server.userDataHash" + userId, value); }
        }

        public string hash {
            get { return string.Format("local={0}<br>server={1}", localDataHash, serverDataHash); }
        }

        public int userId {
            // -1 means no signed-in user; Logout writes -1 back.
            get { return PlayerPrefs.GetInt("Server.userId", -1); }
            private set { PlayerPrefs.SetInt("Server.userId", value); }
        }

        public bool isAuthenticated {
            get { return m_connection.isAuthenticated; }
        }

        public bool isUserDataChangedOnServer {
            // True only when a server hash is known and differs from the stored one. For example,
            // if sign-in reports hash B while this device last synced A, this is true and autosave
            // stops.
            get { return serverDataHash != null && serverDataHash != localDataHash; }
        }

        void OnStorageDataSaved() {
            m_log.DebugFormat("OnStorageDataSaved: auth={0}", m_connection.isAuthenticated);
            // The checks run 0.1 seconds after the save, when the timer fires, so they see the
            // sign-in and hash state at that moment.
            Timer.Delayed(0.1f, () => {
                if (!m_connection.isAuthenticated)
                    return;

                if (isUserDataChangedOnServer) {
                    m_log.Warn("Autosave canceled due to user data changed on server");
                    return;
                }

                // A failed upload is only logged; nothing here retries it.
                UploadUserData().Catch(ex => {
                    m_log.WarnFormat("Autosave failed: {0}", ex.Message);
                });
            });
        }

        public Future AuthGooglePlay(string token) {
            return Future.Run(() => {
                // A second sign-in is refused; Logout resets the connection first.
                if (isAuthenticated)
                    throw new ServerException(ServerErrorCode.AlreadyAuthenticated);

                var request = JSONObject.CreateObject();
                request.AddField("token", token);

                m_log.Debug("AuthGooglePlay");
                return m_connection
                    .Send("authGooglePlay", request)
                    .Then(response => {
                        // userId is read from the connection rather than from the response, once
                        // Send has completed.
                        userId = m_connection.userId;
                        serverDataHash = (string)response["hash"];
                        m_log.DebugFormat("AuthGooglePlay success: userId={0}, hash={1}", userId, serverDataHash);
                    })
                    .Timeout(m_timeout, () => {
                        m_log.Warn("AuthGooglePlay failed: timeout exceed");
                        return Future.Value(JSONObject.CreateObject());
                    })
                    .Catch<ServerConnectionException>(ex => {
                        throw new ServerException(ex.Message);
                    });
            });
        }

        /// <summary>
        /// Same flow as AuthGooglePlay, but for the authGameCenter request; the start and the raw
        /// response are also sent to Loggly under the GameCenter tag.
        /// </summary>
        public Future AuthGameCenter(string token) {
            return Future.Run(() => {
                if (isAuthenticated)
                    throw new ServerException(ServerErrorCode.AlreadyAuthenticated);

                var request = JSONObject.CreateObject();
				request.AddField("token", token);

                m_log.Debug("AuthGameCenter");
                Loggly.SendLog(LogType.Log, "GameCenter:: AuthGameCenter: Begin", "GameCenter");
				                
                return m_connection
					.Send("authGameCenter", request)
					.Then(response =>
					{
                        Loggly.SendLog(LogType.Log, "GameCenter:: AuthGameCenter: " + response.Stringify(), "GameCenter");
                        userId = m_connection.userId;
						serverDataHash = (string)response["hash"];
						m_log.DebugFormat("AuthGameCenter success: userId={0}, hash={1}", userId, serverDataHash);
					})
					.Timeout(
					m_timeout, 
					() =>
					{
						m_log.Warn("AuthGameCenter failed: timeout exceed");
						return Future.Value(JSONObject.CreateObject());
					})
					.Catch<ServerConnectionException>(ex =>
					{
						throw new ServerException(ex.Message);
					});
			});
        }

        /// <summary>
        /// Unlike the two sign-ins, this needs an existing session and changes no local state on
        /// success.
        /// </summary>
        public Future LinkVK(string token) {
            return Future.Run(() => {
                if (!isAuthenticated)
                    throw new ServerException(ServerErrorCode.NotAuthenticated);

                var request = JSONObject.CreateObject();
                request.AddField("token", token);

                m_log.Debug("LinkVK");
                return m_connection
                    .Send("linkVK", request)
                    .Then(response => {
                        m_log.Debug("LinkVK success");
                    })
                    .Timeout(m_timeout, () => {
                        m_log.Warn("LinkVK failed: timeout exceed");
                        return Future.Value(JSONObject.CreateObject());
                    })
                    .Catch<ServerConnectionException>(ex => {
                        throw new ServerException(ex.Message);
                    });
            });
        }

        /// <summary>
        /// Clears the saved user id and server hash and resets the connection. The old id's local
        /// hash stays in PlayerPrefs under that id's key.
        /// </summary>
        public Future Logout() {
            return Future.Run(() => {
                m_log.Debug("Logout");
                userId = -1;
                serverDataHash = null;
                m_connection.Reset();
            });
        }

        /// <summary>
        /// These keys travel as top-level request fields rather than inside the serialized data
        /// string. GetDataFromResponse merges them back.
        /// </summary>
        private static readonly String[] ROOT_FIELDS = new string[] {"best", "gold", "tickets"};

        public Future DownloadUserData() {
            return Future.Run(() => {
                if (!m_connection.isAuthenticated)
                    throw new ServerException(ServerErrorCode.NotAuthenticated);

                m_log.Debug("DownloadUserData");
                return m_connection
                    .Send("getUserData", null)
                    .Then(response => {
                        string hash = (string)response["hash"];
                        response.RemoveField("hash");
                        // Only the data string and the ROOT_FIELDS values are read into the
                        // result.
                        var data = GetDataFromResponse(response);

                        m_log.DebugFormat("DownloadUserData success: hash={0}", hash);
                        // Storage is replaced with the server copy, and only then is the local
                        // hash set to the server's hash.
                        m_storage.SetData(data);
                        localDataHash = hash;

                        // A mismatch is only logged; the downloaded data is kept.
                        if (localDataHash != serverDataHash) {
                            m_log.DebugFormat("DownloadUserData unexpected behaviour: local={0}, server={1}", localDataHash, serverDataHash);
                        }
                    })
                    .Timeout(m_timeout, () => {
                        m_log.Warn("DownloadUserData failed: timeout exceed");
                        return Future.Value<JSONObject>(null);
                    })
                    .Catch<ServerConnectionException>(ex => {
                        throw new ServerException(ex.Message);
                    });
            });
        }

        public Future UploadUserData() {
            return Future.Run(() => {
                if (!m_connection.isAuthenticated)
                    throw new ServerException(ServerErrorCode.NotAuthenticated);

                var data = m_storage.GetData();
                // The hash covers all of storage serialized. If it equals the last synced hash,
                // nothing is sent and an already completed Future is returned.
                var hash = MD5.Calculate(data.Stringify());
                if (localDataHash == hash)
                    return Future.Value();

                m_log.DebugFormat("UploadUserData: hash={0}", hash);
                var request = JSONObject.CreateObject();
                PutDataToRequest(request, data);
                request.AddField("hash", hash);

                return m_connection
                    .Send("setUserData", request)
                    .Then(response => {
                        string serverHash = (string)response["hash"];

                        m_log.DebugFormat("UploadUserData success: hash={0}", serverHash);
                        localDataHash = hash;
                        serverDataHash = serverHash;

                        // A mismatch is logged as an error, but both hashes are still stored. That
                        // makes isUserDataChangedOnServer true, and later autosaves are cancelled.
                        if (hash != serverHash) {
                            m_log.ErrorFormat("UploadUserData unexpected behaviour: local={0}, fromServer={1}", hash, serverHash);
                        }
                    })
                    .Timeout(m_timeout, () => {
                        m_log.Warn("UploadUserData failed: timeout exceed");
                        return Future.Value<JSONObject>(null);
                    })
                    .Catch<ServerConnectionException>(ex => {
                        throw new ServerException(ex.Message);
                    });
            });
        }

        /// <summary>
        /// Splits storage data: ROOT_FIELDS keys are copied onto the request as they are, and every
        /// other key goes into one object that is sent as a string under data. For example,
        /// {best:5, level:3} gives the request field best=5 and a data string holding the
        /// serialized {level:3}.
        /// </summary>
        private void PutDataToRequest(JSONObject request, JSONObject data) {
            var filtered = JSONObject.CreateObject();
            foreach (var pair in data) {
                string key = pair.Key;
                var value = pair.Value;

                if (Array.IndexOf(ROOT_FIELDS, key) != -1) {
                    request.AddField(key, value);
                } else {
                    filtered.AddField(key, value);
                }
            }

            request.AddField("data", filtered.Stringify());
        }

        /// <summary>
        /// Inverse of PutDataToRequest: parses the data string and copies each ROOT_FIELDS value
        /// from the top level of the response into it. The result has the same shape that
        /// UploadUserData read from storage.
        /// </summary>
        private JSONObject GetDataFromResponse(JSONObject response) {
            var data = JSONObject.Parse((string)response["data"]);

            foreach (string key in ROOT_FIELDS) {
                data.AddField(key, response[key]);
            }

            return data;
        }
    }
}
