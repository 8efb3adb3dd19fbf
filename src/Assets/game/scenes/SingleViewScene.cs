/*
 * Base for scenes that show a single view. A subclass calls CreateView once, usually in its
 * constructor, to get a pooled view from UIViews and show it. The lifecycle overrides then hide
 * the view on pause, show it on resume, and hide it and return it to the pool on drop. Subclasses
 * also get two memo caches keyed by name, so a factory runs once per scene instance.
 */
using System;
using System.Collections.Generic;
using Assets.game.scenes.commands;
using Assets.game.views;
using CodeWriter.Unity;

namespace Assets.game.scenes
{
    abstract class SingleViewScene <TView, TViewModel> : AppSceneBase
        where TView : LegacyUIAnimatedView<TViewModel>
    {
        private TView m_view;
        private readonly IAppContext m_context = Locator.Resolve<IAppContext>();
        private readonly Dictionary<string, Dictionary<object, object>> m_dictCache = new Dictionary<string, Dictionary<object, object>>();
        private readonly Dictionary<string, object> m_cache = new Dictionary<string, object>();

        protected SingleViewScene()
        {
            
        }

        public IAppContext context { get { return m_context; } }

        public TView view
        {
            get
            {
                if (m_view == null) throw new InvalidOperationException("Cannot assecc view until CreateView() call");
                return m_view;
            }
        }

        protected void CreateView(string viewPrefabPath, TViewModel viewModel)
        {
            // A scene owns one view, so a second CreateView throws instead of replacing the first
            // instance.
            if (m_view != null) throw new InvalidOperationException("View already created");
            m_view = UIViews.Resolve<TView, TViewModel>(viewPrefabPath, viewModel);
            m_view.Show();
        }

        protected override void OnDrop()
        {
            // The base step runs first. The view is then hidden and, once Hide continues, returned
            // to the UIViews pool.
            base.OnDrop();
            m_view.HideAndDrop();
        }

        protected override void OnPause()
        {
            base.OnPause();
            m_view.Hide();

        }

        protected override void OnResume()
        {
            base.OnResume();
            m_view.Show();
        }

        /// <summary>
        /// Keys are boxed into an object-keyed dictionary per cacheName, so equal keys share one
        /// entry. The factory runs only on a miss, and its result is stored even when null. Reusing
        /// a cacheName with a different T makes the final cast throw.
        /// </summary>
        protected T Cached<TKey, T>(string cacheName, TKey key, Func<TKey, T> factory)
        {
            Dictionary<object, object> cache;
            if (!m_dictCache.TryGetValue(cacheName, out cache))
            {
                m_dictCache.Add(cacheName, cache = new Dictionary<object, object>());
            }

            object obj;
            if (!cache.TryGetValue(key, out obj))
            {
                obj = factory.Invoke(key);
                cache.Add(key, obj);
            }

            return (T)obj;
        }

        /// <summary>
        /// Single-value variant whose names are separate from the keyed caches above.
        /// </summary>
        protected T Cached<T>(string cacheName, Func<T> factory)
        {
            object obj;
            if (!m_cache.TryGetValue(cacheName, out obj))
            {
                m_cache.Add(cacheName, obj = factory.Invoke());
            }

            return (T)obj;
        }
    }
}
