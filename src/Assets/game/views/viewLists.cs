/*
 * Keeps a list of views in step with an array of view models. Each render matches new models
 * against the current items, reuses matched views, creates views for unmatched models and removes
 * views whose models are gone. ViewListBase does the matching and keeps two item lists that swap
 * roles. Subclasses supply the equality test and the create and remove steps, either through
 * pooled prefab instances or through caller delegates. Render does the whole pass at once, while
 * RenderDelayed handles one model per Timer.Run call. A version counter lets any later Render,
 * RenderDelayed or RemoveAll stop a delayed pass that is still running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.views {

    public abstract class ViewListBase<TView, TViewModel> : IEnumerable<TView> where TView : IView<TViewModel> {
        /// <summary>
        /// Each Render, RenderDelayed and RemoveAll increments this value. A delayed pass keeps the
        /// value it started with and stops as soon as the two differ.
        /// </summary>
        private int m_version = 0;

        /// <summary>
        /// Decides whether an existing item can serve a new model; the first match in current order
        /// wins.
        /// </summary>
        protected abstract bool AreModelsEquals(ref TViewModel a, ref TViewModel b);
        protected abstract TView OnAdded(TViewModel model);
        protected abstract void OnRemoved(TView view);

        private class Item {
            public TView view;
            public TViewModel model;
        }

        /// <summary>
        /// m_items holds the items from the last finished render, in model order, and is what
        /// Count, enumeration and GetViewAt read. m_next collects the items being built and is
        /// swapped in at the end, so both lists are reused rather than reallocated.
        /// </summary>
        private List<Item> m_items = new List<Item>();
        private List<Item> m_next = new List<Item>();

        public void Render(TViewModel[] models, Action<TView, TViewModel> postRender = null) {
            if (models == null) {
                throw new ArgumentNullException("models");
            }
            // NextVersion first cancels any pending delayed pass. PrepareRender then removes views
            // that such a cancelled pass had already moved into m_next, because they are in no
            // other list.
            NextVersion();
            PrepareRender();

            // Add and change existing
            for (int i = 0; i < models.Length; i++) {
                var model = models[i];
                // A matched item is taken out of m_items, so it can't match twice and is not
                // removed below. If two models are equal, the second finds nothing and gets a new
                // view. Example: with current items [A,B,C] and models [B,D], B is reused, D is
                // created, then A and C are removed, leaving [B,D].
                var item = m_items.Find(o => AreModelsEquals(ref o.model, ref model));
                if (item == null) {
                    var view = OnAdded(model);
                    view.SetModel(model);
                    item = new Item { model = model, view = view };
                } else {
                    m_items.Remove(item);
                    // Only the item's stored model changes here; SetModel runs only for newly
                    // created views.
                    ChangeModel(item, model);
                }
                m_next.Add(item);

                // postRender sees items in model order, so a caller can lay out views by
                // accumulating a position, as VKUserListView does.
                if (postRender != null) {
                    postRender(item.view, item.model);
                }
            }
            // Clear and remove all old items we didn't touch
            RemoveAll();

            // Swap
            var tmp = m_items;
            // The items still left in m_items were not matched and have just been removed. After
            // the swap, m_next is an empty list ready for the next pass. That RemoveAll also
            // increments the version, so any delayed pass still pending stops.
            m_items = m_next;
            m_next = tmp;
        }

        public void RenderDelayed(TViewModel[] models, Action<TView> render = null, Action callback = null) {
            if (models == null) {
                throw new ArgumentNullException("models");
            }
            // v captures this pass's version, and action checks it on every step.
            var v = NextVersion();
            PrepareRender();

            // Add and change existing
            int index = 0;
            // action schedules itself again through Timer.Run after each model, so n models take
            // n+1 calls. The last call removes leftovers, swaps the lists and invokes callback.
            // Until then m_items holds only the old items not yet matched.
            Action action = null;
            action = () => {
                // A newer render or RemoveAll has changed m_version, so this pass is dropped
                // without calling callback.
                if (v != m_version) {
                    return;
                }
                if (index < models.Length) {
                    var model = models[index++];
                    var item = m_items.Find(o => AreModelsEquals(ref o.model, ref model));
                    if (item == null) {
                        var view = OnAdded(model);
                        view.SetModel(model);
                        item = new Item { model = model, view = view };
                    } else {
                        m_items.Remove(item);
                        ChangeModel(item, model);
                    }
                    if (render != null) {
                        render(item.view);
                    }
                    m_next.Add(item);

                    Timer.Run(action);
                } else {
                    // Clear and remove all old items we didn't touch
                    RemoveAll();

                    // Swap
                    var tmp = m_items;
                    m_items = m_next;
                    m_next = tmp;

                    if (callback != null) {
                        callback();
                    }
                }
            };
            Timer.Run(action);
        }

        /// <summary>
        /// Removes every current view and increments the version, which also cancels a pending
        /// delayed pass. Items that pass had already moved to m_next stay there until the next
        /// PrepareRender.
        /// </summary>
        public void RemoveAll() {
            NextVersion();
            RemoveAllAndClear(m_items);
        }

        private void PrepareRender() {
            RemoveAllAndClear(m_next);
        }

        /// <summary>
        /// Each view is unbound with ResetModel before OnRemoved runs; an empty list returns at
        /// once.
        /// </summary>
        private void RemoveAllAndClear(List<Item> list) {
            if (list.Count == 0) {
                return;
            }
            foreach (var item in list) {
                item.view.ResetModel();
                OnRemoved(item.view);
            }
            list.Clear();
        }

        private int NextVersion() {
            return ++m_version;
        }

        private void ChangeModel(Item item, TViewModel model) {
            item.model = model;
        }

        public int Count {
            get { return m_items.Count; }
        }

        public IEnumerator<TView> GetEnumerator() {
            foreach (var item in m_items) {
                yield return item.view;
            }
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        /// <summary>
        /// The index follows the model order of the last finished render.
        /// </summary>
        public TView GetViewAt(int index) {
            if (index < 0 || index >= m_items.Count) {
                throw new ArgumentOutOfRangeException("index");
            }
            return m_items[index].view;
        }
    }

    public static class PooledViewListUtils {
        /// <summary>
        /// Picks the prefab for this model, takes an instance from GameObjectPool under parent, and
        /// zeroes its anchoredPosition so every instance starts at the parent's anchor, whatever
        /// its earlier placement.
        /// </summary>
        public static TView Instantiate<TView, TViewModel>(TViewModel model, Func<TViewModel, TView> prefabSelector, Transform parent, bool worldPositionStays) where TView : IView<TViewModel> {
            var o = prefabSelector(model).gameObject;
            var go = CodeWriter.Unity.Pools.GameObjectPool.Instantiate(o, parent, worldPositionStays);
            var view = go.GetComponent<TView>();
            view.rectTransform.anchoredPosition = Vector2.zero;
            return view;
        }

        /// <summary>
        /// Returns the view's GameObject to the pool through GameObjectPool.Recycle.
        /// </summary>
        public static void Destroy(IView view) {
            var go = view.gameObject;
            CodeWriter.Unity.Pools.GameObjectPool.Recycle(go, true);
        }
    }

    /// <summary>
    /// Views come from the pool and models match by Equals, which for a struct without its own
    /// override compares all fields.
    /// </summary>
    public class PooledStructViewList<TView, TViewModel> : ViewListBase<TView, TViewModel> where TView : IView<TViewModel> where TViewModel : struct {

        private readonly Func<TViewModel, TView> m_prefabSelector;
        private readonly Transform m_parent;
        private readonly bool m_worldPositionStays;

        public PooledStructViewList(Func<TViewModel, TView> prefabSelector, Transform parent, bool worldPositionStays) {
            m_prefabSelector = prefabSelector;
            m_parent = parent;
            m_worldPositionStays = worldPositionStays;
        }

        protected override bool AreModelsEquals(ref TViewModel a, ref TViewModel b) {
            return a.Equals(b);
        }

        protected override TView OnAdded(TViewModel model) {
            return PooledViewListUtils.Instantiate(model, m_prefabSelector, m_parent, m_worldPositionStays);
        }

        protected override void OnRemoved(TView view) {
            PooledViewListUtils.Destroy(view);
        }
    }

    /// <summary>
    /// Models match by key, so a new model object with the same key as an existing one keeps that
    /// item's view.
    /// </summary>
    public class PooledKeyedViewList<TView, TViewModel> : ViewListBase<TView, TViewModel> where TView : IView<TViewModel> where TViewModel : IHasKey {

        private readonly Func<TViewModel, TView> m_prefabSelector;
        private readonly Transform m_parent;
        private readonly bool m_worldPositionStays;

        public PooledKeyedViewList(Func<TViewModel, TView> prefabSelector, Transform parent, bool worldPositionStays) {
            m_prefabSelector = prefabSelector;
            m_parent = parent;
            m_worldPositionStays = worldPositionStays;
        }

        protected override bool AreModelsEquals(ref TViewModel a, ref TViewModel b) {
            // A null key on either side never matches, so such a model gets a new view on every
            // render and its old view is removed.
            if (a.key == null || b.key == null) {
                return false;
            }
            return a.key == b.key;
        }

        protected override TView OnAdded(TViewModel model) {
            return PooledViewListUtils.Instantiate(model, m_prefabSelector, m_parent, m_worldPositionStays);
        }

        protected override void OnRemoved(TView view) {
            PooledViewListUtils.Destroy(view);
        }
    }

    /// <summary>
    /// Uses the same equality as PooledStructViewList, but creation and removal go to caller
    /// delegates, which the constructor requires to be non-null.
    /// </summary>
    public class StructViewList<TView, TViewModel> : ViewListBase<TView, TViewModel> where TView : IView<TViewModel> where TViewModel : struct {

        public delegate TView ItemAdded(TViewModel model);
        public delegate void ItemRemoved(TView view);

        private readonly ItemAdded m_onAdded;
        private readonly ItemRemoved m_onRemoved;

        public StructViewList(ItemAdded onAdded, ItemRemoved onRemoved) {
            if (onAdded == null) {
                throw new ArgumentNullException("onAdded");
            }
            if (onRemoved == null) {
                throw new ArgumentNullException("onRemoved");
            }
            m_onAdded = onAdded;
            m_onRemoved = onRemoved;
        }

        protected override bool AreModelsEquals(ref TViewModel a, ref TViewModel b) {
            return a.Equals(b);
        }

        protected override TView OnAdded(TViewModel model) {
            return m_onAdded(model);
        }

        protected override void OnRemoved(TView view) {
            m_onRemoved(view);
        }
    }

    /// <summary>
    /// Key-matched counterpart of StructViewList, with the same null-key rule and the same required
    /// delegates.
    /// </summary>
    public class KeyedViewList<TView, TViewModel> : ViewListBase<TView, TViewModel> where TView : IView<TViewModel> where TViewModel : IHasKey {

        public delegate TView ItemAdded(TViewModel model);
        public delegate void ItemRemoved(TView view);

        private readonly ItemAdded m_onAdded;
        private readonly ItemRemoved m_onRemoved;

        public KeyedViewList(ItemAdded onAdded, ItemRemoved onRemoved) {
            if (onAdded == null) {
                throw new ArgumentNullException("onAdded");
            }
            if (onRemoved == null) {
                throw new ArgumentNullException("onRemoved");
            }
            m_onAdded = onAdded;
            m_onRemoved = onRemoved;
        }

        protected override bool AreModelsEquals(ref TViewModel a, ref TViewModel b) {
            if (a.key == null || b.key == null) {
                return false;
            }
            return a.key == b.key;
        }

        protected override TView OnAdded(TViewModel model) {
            return m_onAdded(model);
        }

        protected override void OnRemoved(TView view) {
            m_onRemoved(view);
        }
    }

}
