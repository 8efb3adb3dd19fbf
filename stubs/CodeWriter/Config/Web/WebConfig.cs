// Stands in for the framework's web config (CodeWriter.Config.Web): config files and the current build asked from the server, else the fallback config.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using CodeWriter.Async;
using CodeWriter.Security.Crypt;
using OEPFramework;

namespace CodeWriter.Config.Web
{
    public class WebConfig : IConfig
    {
        static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        readonly string m_appName;
        readonly int m_appBuild;
        readonly string m_versionUrl;
        readonly string m_configUrl;
        readonly XorCrypt m_crypt;
        readonly IConfig m_fallback;
        readonly Dictionary<string, string> m_loaded = new Dictionary<string, string>();
        string m_version;

        public WebConfig(string appName, int appBuild, string versionUrl, string configUrl, XorCrypt crypt, IConfig fallback)
        {
            m_appName = appName;
            m_appBuild = appBuild;
            m_versionUrl = versionUrl;
            m_configUrl = configUrl;
            m_crypt = crypt;
            m_fallback = fallback;
        }

        public int build { get { return m_appBuild; } }
        public string version { get { return m_version ?? m_fallback.version; } }

        public string Get(string name)
        {
            string text;
            return m_loaded.TryGetValue(name, out text) ? text : m_fallback.Get(name);
        }

        public Future Load(string[] names)
        {
            return Future.ForEach(names, name => Download(m_configUrl + name)
                .Then(text => { m_loaded[name] = Decrypt(text); })
                .Catch(ex => UnityEngine.Debug.LogWarning("Config " + name + " not loaded, using the built-in one: " + ex.Message)));
        }

        public Future<bool> CheckVersion()
        {
            return Download(m_versionUrl + "?app=" + Uri.EscapeDataString(m_appName ?? ""))
                .Then(text => {
                    var node = RawNode.Parse(text);
                    m_version = node.GetString("version", null);
                    return Future.Value(node.GetInt("build", 0) > m_appBuild);
                })
                .Catch<Exception>(ex => false);
        }

        string Decrypt(string text)
        {
            var trimmed = text.TrimStart();
            if (trimmed.StartsWith("{") || trimmed.StartsWith("["))
                return text;
            return Encoding.UTF8.GetString(m_crypt.Apply(Convert.FromBase64String(trimmed)));
        }

        // Runs the request off the main thread and completes the future on the frame loop; a frame waits up to 0.1 s
        // for it, so that a loop run on simulated time does not outrun the real network.
        static Future<string> Download(string url)
        {
            return Future<string>.FromTask(s_http.GetStringAsync(url), 100);
        }
    }
}
