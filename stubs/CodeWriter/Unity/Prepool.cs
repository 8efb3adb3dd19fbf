// Stands in for the framework's pre-pooling (CodeWriter.Unity.Prepool): one spare pooled instance of every prefab in a Resources folder.
using CodeWriter.Unity.Pools;
using UnityEngine;

namespace CodeWriter.Unity
{
    public static class Prepool
    {
        public static void Initialize(string resourcesFolder)
        {
            foreach (var prefab in Resources.LoadAll<GameObject>(resourcesFolder))
                GameObjectPool.Warm(prefab);
        }
    }
}
