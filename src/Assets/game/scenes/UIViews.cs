/*
 * Pools UI view instances by prefab path. Resolve pops a pooled GameObject for the path, or
 * instantiates the Resources prefab under a root transform; it then records the path, brings the
 * view to the front and binds the model. Drop uses that record to push the GameObject back onto
 * the path's stack and clear the model. Loaded prefabs are memoised, and PreloadAsync can fill
 * that cache and seed each pool with one inactive instance ahead of time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.game.views;
using CodeWriter.Async;
using CodeWriter.Unity;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

namespace Assets.game.scenes
{

    public static class UIViewsExtensions
    {
        public static Future Drop(this IView view)
        {
            // A null view yields Future.Value(), so callers can chain without a null check.
            if (view == null) return Future.Value();
            return Future.Sync(() => UIViews.Drop(view));
        }

        public static Future HideAndDrop(this IAnimatedView view)
        {
            if (view == null) return Future.Value();
            // Drop runs only after the Hide future continues, so the instance is pooled once its
            // hide has finished.
            return view
                .Hide()
                .Then(() => UIViews.Drop(view));
        }

    }

    public static class UIViews
    {
        private static readonly Dictionary<string, GameObject> m_prefabs = new Dictionary<string, GameObject>();
        /// <summary>
        /// Maps each view currently handed out to its prefab path; Drop reads it to find the right
        /// pool.
        /// </summary>
        private static readonly Dictionary<IView, string> m_pathes = new Dictionary<IView, string>();
        /// <summary>
        /// Per-path stacks of returned instances, so the last one dropped is the first reused.
        /// </summary>
        private static readonly Dictionary<string, Stack<GameObject>> m_gameObjects = new Dictionary<string, Stack<GameObject>>();

        public static Transform root { get; set; }

        /// <summary>
        /// Starts the coroutine and returns a poll function that stays true until every path has
        /// been processed in list order.
        /// </summary>
        public static Func<bool> PreloadAsync(List<string> prefabPaths)
        {
            bool loading = true;

            Engine.StartCoroutine(PreloadAsyncInternal(prefabPaths, () =>
                {
                    loading = false;
                }));


            return () => loading;
        }

        private static IEnumerator PreloadAsyncInternal(List<string> prefabPaths, Action callback)
        {
            foreach (var path in prefabPaths)
            {
                yield return PreloadAsyncInternal(path);
            }

            callback.Invoke();
        }


        public static TView Resolve<TView, TModel>(string prefabPath, TModel model, Transform root = null) 
            where TView : IView<TModel>
        {
            if (prefabPath == null) throw new ArgumentNullException("prefabPath");
            if (model == null) throw new ArgumentNullException("model");

            // An explicit root wins; otherwise the shared UIViews.root is used.
            root = root ?? UIViews.root;

            TView result;


            Stack<GameObject> cache;
            if (m_gameObjects.TryGetValue(prefabPath, out cache) && cache.Count > 0)
            {
                var go = cache.Pop();
                result = go.GetComponent<TView>();
                // Pooled instances are reparented only when their parent differs; false keeps
                // their local layout instead of their world position.
                if(result.rectTransform.parent != root) result.rectTransform.SetParent(root, false);
            }
            else
            {
                var prefab = LoadPrefab(prefabPath);

                var go = UnityEngine.Object.Instantiate(prefab, root, false);
                // New instances start inactive, and making them visible is left to the caller,
                // such as Show in SingleViewScene.
                go.SetActive(false);

                result = go.GetComponent<TView>();
                if (result == null) throw new Exception(typeof (TView).Name + " not attached to " + prefabPath);

            }

            // Registering the view lets Drop find its pool; Dictionary.Add throws if this view is
            // already registered.
            m_pathes.Add(result, prefabPath);
            // As the last sibling it is drawn above the other children of its parent.
            result.rectTransform.SetAsLastSibling();
            result.SetModel(model);
            return result;
        }

        public static void Drop<TView>(TView view)
            where TView: IView
        {
            if (view == null) throw new ArgumentNullException("view");
            string prefabPath;
            // Views not obtained through Resolve, or already dropped, are ignored, so a second
            // Drop does nothing.
            if (!m_pathes.TryGetValue(view, out prefabPath)) return;

            m_pathes.Remove(view);

            // The GameObject is pushed back as it is; it is not deactivated here.
            ReturnGO(prefabPath, view.rectTransform.gameObject);
            view.ResetModel();
        }

        private static void ReturnGO(string prefabPath, GameObject gameObject)
        {
            Stack<GameObject> cache;
            if (!m_gameObjects.TryGetValue(prefabPath, out cache))
            {
                m_gameObjects.Add(prefabPath, cache = new Stack<GameObject>());
            }

            cache.Push(gameObject);
        }

        private static GameObject LoadPrefab(string prefabPath)
        {
            GameObject prefab;
            if (!m_prefabs.TryGetValue(prefabPath, out prefab))
            {
                prefab = Resources.Load<GameObject>(prefabPath);
                // A missing prefab is logged, and the null is still cached below, so later calls
                // for that path neither reload nor log again.
                if (prefab == null)
                {
                    Debug.LogErrorFormat("prefab {0} not exists", prefabPath);
                }

                m_prefabs.Add(prefabPath, prefab);
            }
            return prefab;
        }

        private static IEnumerator PreloadAsyncInternal(string prefabPath)
        {
            var create = false;

            if (!m_prefabs.ContainsKey(prefabPath))
            {
                var request = Resources.LoadAsync(prefabPath);
                yield return request;

                // Checked again after the wait, because a synchronous LoadPrefab or another
                // preload may have cached this path meanwhile; in that case no instance is
                // created.
                if (!m_prefabs.ContainsKey(prefabPath))
                {
                    create = true;
                    m_prefabs.Add(prefabPath, (GameObject)request.asset);
                }
            }

            // Only the call that stored a non-null prefab seeds the pool, with one inactive
            // instance.
            if (create && m_prefabs[prefabPath] != null)
            {
                var prefab = m_prefabs[prefabPath];
                var go = UnityEngine.Object.Instantiate(prefab, root, false);

                go.SetActive(false);

                // Waits one frame before putting the new instance into the pool.
                yield return null;
                ReturnGO(prefabPath, go);
            }
        }
    }
}
