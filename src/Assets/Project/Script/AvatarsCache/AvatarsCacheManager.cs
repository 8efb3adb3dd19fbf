/*
 * Caches avatar sprites per URL in a static map and downloads each one with a coroutine-driven
 * task. Load either answers at once from a finished task or adds the caller's callback to that
 * URL's task and asks it to load. A task is created only for an unseen URL, and it runs on one
 * host behaviour that is found or created lazily and survives scene loads. Each task counts its
 * listeners, fires every subscribed callback when the download ends, and stops the download once
 * the last listener cancels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Project.Script.AvatarsCache
{
    public class AvatarsCacheManager : MonoBehaviour
    {
        /// <summary>
        /// Keyed by URL. Entries are only ever added, so a finished task keeps its sprite for later
        /// calls.
        /// </summary>
        private static readonly Dictionary<string, LoadTextureTask> Tasks = new Dictionary<string, LoadTextureTask>();
        private static AvatarsCacheManager _instance;

        /// <summary>
        /// Reuses an instance already in the scene before creating a new persistent host.
        /// </summary>
        private static void GetInstance()
        {
            if (_instance != null) return;

            _instance = FindObjectOfType<AvatarsCacheManager>();
            if (_instance != null) return;

            _instance = new GameObject(name: nameof(AvatarsCacheManager),
                components: typeof(AvatarsCacheManager)).GetComponent<AvatarsCacheManager>();
            DontDestroyOnLoad(_instance);
        }

        [Obsolete("Use ImageLoader.Get() instead")]
        public static void Load(string url, Action<Sprite> onLoadAvatars, out LoadTextureTask awaitTask)
        {
            if (Tasks.ContainsKey(url))
            {
                LoadTextureTask task = Tasks[url];
                // A download that failed leaves IsTextureLoaded set but no sprite, so it falls to
                // the else branch and is retried.
                if (task.IsTextureLoaded && task.Sprite != null)
                {
                    onLoadAvatars?.Invoke(task.Sprite);
                }
                else
                {
                    task.AddListener(onLoadAvatars);
                    task.TryLoad(url);
                }

                // Only a newly created task is handed back through awaitTask.
                awaitTask = null;
            }
            else
            {
                GetInstance();

                // The constructor already starts the download, so while it runs the TryLoad below
                // finds a coroutine and starts nothing.
                LoadTextureTask task = Tasks[url] = new LoadTextureTask(url, _instance);
                task.AddListener(onLoadAvatars);
                task.TryLoad(url);
                awaitTask = task;
            }
        }
    }

    public class LoadTextureTask
    {
        /// <summary>
        /// Number of AddListener calls not yet matched by Cancel.
        /// </summary>
        private int _useTaskCount;
        private Coroutine _coroutine;

        [SerializeField] private MonoBehaviour _parant;

        private event Action<Sprite> _setSprite;

        public Sprite Sprite { get; private set; }

        public bool IsTextureLoaded { get; private set; }

        public LoadTextureTask(string url, MonoBehaviour parant)
        {
            _useTaskCount = 0;
            _parant = parant;
            TryLoad(url);
        }

        public void TryLoad(string url)
        {
            // A missing sprite, including one left by a failed download, clears the loaded flag so
            // a new download can start.
            if (Sprite == null)
            {
                IsTextureLoaded = false;
            }

            if (!IsTextureLoaded && _coroutine == null)
            {
                _coroutine = _parant.StartCoroutine(LoadTexture(url));
            }
        }

        public void AddListener(Action<Sprite> action)
        {
            _setSprite += action;
            _useTaskCount++;
        }

        /// <summary>
        /// When the count reaches zero the download is stopped and every listener is dropped;
        /// otherwise only the given callback is removed.
        /// </summary>
        public void Cancel(Action<Sprite> action)
        {
            _useTaskCount--;
            if (_useTaskCount == 0)
            {
                if (_coroutine != null) _parant.StopCoroutine(_coroutine);
                _coroutine = null;
                _setSprite = null;
            }
            else
            {
                _setSprite -= action;
            }
        }

        private IEnumerator LoadTexture(string url)
        {
            WWW www = new WWW(url);
            while (!www.isDone) yield return null;

            if (string.IsNullOrEmpty(www.error) && www.texture != null)
            {
                Sprite = CreateSprite(www.texture);
            }
            else
            {
                Sprite = null;
            }
            www.Dispose();

            IsTextureLoaded = true;

            // Listeners stay subscribed after this call, so a later reload notifies them again.
            _setSprite?.Invoke(Sprite);
            _coroutine = null;
        }

        private Sprite CreateSprite(Texture2D texture)
        {
            Rect rect = new Rect(0, 0, texture.width, texture.height);
            // Covers the whole texture with a centred pivot at 100 pixels per unit.
            Sprite sprite = Sprite.Create(texture, rect, new Vector2(0.5f, 0.5f), 100);
            sprite.texture.wrapMode = TextureWrapMode.Clamp;
            return sprite;
        }
    }
}
