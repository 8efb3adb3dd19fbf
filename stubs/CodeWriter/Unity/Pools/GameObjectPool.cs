// Stands in for the framework's GameObject pool (CodeWriter.Unity.Pools): recycled instances are kept inactive and handed out again for the same prefab.
using System.Collections.Generic;
using UnityEngine;

namespace CodeWriter.Unity.Pools
{
    public static class GameObjectPool
    {
        static readonly Dictionary<GameObject, Stack<GameObject>> s_free = new Dictionary<GameObject, Stack<GameObject>>();
        static readonly Dictionary<GameObject, GameObject> s_prefabOf = new Dictionary<GameObject, GameObject>();
        static Transform s_root;

        static Transform root
        {
            get
            {
                if (s_root == null)
                {
                    var go = new GameObject("[GameObjectPool]");
                    go.SetActive(false);
                    Object.DontDestroyOnLoad(go);
                    s_root = go.transform;
                }
                return s_root;
            }
        }

        public static GameObject Instantiate(GameObject prefab, Transform parent, bool worldPositionStays)
        {
            Stack<GameObject> free;
            GameObject instance = null;
            if (s_free.TryGetValue(prefab, out free))
                while (free.Count > 0 && instance == null)
                    instance = free.Pop();
            if (instance == null)
            {
                instance = Object.Instantiate(prefab, parent, worldPositionStays);
                s_prefabOf[instance] = prefab;
            }
            else
                instance.transform.SetParent(parent, worldPositionStays);
            instance.SetActive(true);
            return instance;
        }

        public static void Recycle(GameObject instance, bool worldPositionStays)
        {
            GameObject prefab;
            if (instance == null)
                return;
            if (!s_prefabOf.TryGetValue(instance, out prefab))
            {
                Object.Destroy(instance);
                return;
            }
            Stack<GameObject> free;
            if (!s_free.TryGetValue(prefab, out free))
                s_free[prefab] = free = new Stack<GameObject>();
            instance.SetActive(false);
            instance.transform.SetParent(root, worldPositionStays);
            free.Push(instance);
        }

        // Makes a spare instance of prefab ahead of use.
        internal static void Warm(GameObject prefab)
        {
            Recycle(Instantiate(prefab, root, false), false);
        }
    }
}
