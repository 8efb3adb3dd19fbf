/*
 * Loads textures from URLs on demand and shares one atom per URL, so every caller asking for the
 * same URL sees the same texture once it arrives. A download starts only when the atom becomes
 * active, is polled on each late update, and is cancelled if the atom goes inactive first.
 */
using CodeWriter.Async;
using CodeWriter.Logging;
using CodeWriter.Unity;
using UnityEngine;
using UnityEngine.Networking;

namespace Assets.game.scenes.helpers
{
    public static class ImageLoader
    {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(ImageLoader));

        static System.Collections.Generic.Dictionary<string, Atom<Texture2D>> m_atoms = new System.Collections.Generic.Dictionary<string, Atom<Texture2D>>();
        public static IAtom<Texture2D> Get(string url)
        {
            // Entries are never removed; a null URL is stored under the empty key, and its atom
            // never starts a download.
            url = url ?? string.Empty;
            Atom<Texture2D> atom;
            if (!m_atoms.TryGetValue(url, out atom))
            {
                m_atoms.Add(url, atom = new LoaderAtom(url));
            }
            return atom;
        }

        class LoaderAtom : Atom<Texture2D>
        {
            private readonly string m_url;
            private readonly Holder m_holder;
            private UnityWebRequest m_request;

            /// <summary>
            /// The holder exists because the base constructor's value function cannot reference the
            /// instance; the private constructor creates it first, lets the function capture it,
            /// then keeps it to fill in later.
            /// </summary>
            private class Holder
            {
                public Texture2D texture;
            }

            public LoaderAtom(string url)
                : this(url, new Holder())
            {
            }

            private LoaderAtom(string url, Holder holder)
                : base(null, AtomRefreshStrategy.NeverRefresh, next => holder.texture)
            {
                m_holder = holder;
                m_url = url;
            }

            protected override void OnActive()
            {
                base.OnActive();
                // Starts a download only if none is in flight, no texture has loaded and the URL
                // is not empty.
                if (m_request == null && m_holder.texture == null && !string.IsNullOrEmpty(m_url))
                {
                    m_request = UnityWebRequestTexture.GetTexture(m_url);
                    m_request.Send();
                    Engine.lateUpdate.Connect(OnUpdate);
                }
            }

            protected override void OnInactive()
            {
                base.OnInactive();
                // Going inactive mid-download disposes the request; since no texture was stored,
                // the next activation starts over.
                if (m_request != null)
                {
                    CleanUp();
                }
            }

            private void OnUpdate(params object[] args)
            {
                if (!m_request.isDone)
                    return;
                try
                {
                    // On a network error a warning is logged, no texture is stored, and the
                    // finally block still cleans up.
                    if (m_request.isNetworkError)
                    {
                        m_log.WarnFormat("Faled to load {0}", m_url);
                        return;
                    }

                    // Stored before Update(true) so the atom's function returns the new texture.
                    m_holder.texture = DownloadHandlerTexture.GetContent(m_request);
                    Update(true);
                }
                finally
                {
                    CleanUp();
                }
            }

            private void CleanUp()
            {
                Engine.lateUpdate.Disconnect(OnUpdate);
                m_request.Dispose();
                m_request = null;
            }
        }
    }
}
