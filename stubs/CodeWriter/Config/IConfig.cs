// Stands in for the framework's config access (CodeWriter.Config.IConfig): named config files as JSON text, RawNode or ScriptableObject.
using OEPFramework;
using UnityEngine;

namespace CodeWriter.Config
{
    public interface IConfig
    {
        int build { get; }
        string version { get; }
        string Get(string name);

        RawNode GetRawNode(string name)
        {
            return RawNode.Parse(Get(name));
        }

        T GetScriptableObject<T>(string name) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            JsonUtility.FromJsonOverwrite(Get(name), asset);
            return asset;
        }
    }
}
