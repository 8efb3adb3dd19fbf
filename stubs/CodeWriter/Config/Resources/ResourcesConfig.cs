// Stands in for the framework's built-in config (CodeWriter.Config.Resources): config files shipped as text assets under Resources/<appName>/.
using System.IO;
using UnityEngine;

namespace CodeWriter.Config.Resources
{
    public class ResourcesConfig : IConfig
    {
        readonly string m_appName;

        public ResourcesConfig(string appName)
        {
            m_appName = appName;
        }

        public int build { get { return 0; } }
        public string version { get { return "local"; } }

        public string Get(string name)
        {
            var asset = global::UnityEngine.Resources.Load<TextAsset>(m_appName + "/" + name);
            if (asset == null)
                throw new FileNotFoundException("Config not found in Resources: " + m_appName + "/" + name);
            return asset.text;
        }
    }
}
