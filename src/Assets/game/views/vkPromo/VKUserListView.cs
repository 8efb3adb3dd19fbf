/*
 * Virtualized scrolling list of users. It sizes the scroll content for every user but keeps pooled
 * row views only for the rows around the visible window. Scroll events feed a scroll atom, and
 * derived atoms turn that into a first-row offset and a slice of users. Render places the slice's
 * rows and shows a loading root while users is null.
 */
using CodeWriter.Async;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;


namespace Assets.game.views.vkPromo {

    public class VKUserListView : LegacyUIView<IVKUserListModel> {

        public ScrollRect m_scrollRect;
        public RectTransform m_scrollContent;
        public VKUserView m_prefab;
        public GameObject m_loadingRoot;
        /// <summary>
        /// A normalized vertical scroll below this value asks the model for more users (1 is the
        /// top, as ResetScroll sets). The request fires on every scroll event inside that zone.
        /// </summary>
        public float m_endScroll = 0.2f;

        private PooledKeyedViewList<VKUserView, IVKUserModel> m_userViews;
        private Atom<float> m_scroll = Atom.Value(0f, AtomRefreshStrategy.WhenUsed);
        private IAtom<int> m_offsetItems;
        private IAtom<IVKUserModel[]> m_visibleUsers;

        public void ResetScroll() {
            m_scrollRect.normalizedPosition = new Vector2(0, 1);
        }

        protected override void Awake() {
            base.Awake();
            m_scrollRect.onValueChanged.AddListener(OnScrollChanged);

            m_offsetItems = Atom.Func(() => {
                // m_scroll is read only to tie the offset to the scroll atom; its value is unused.
                m_scroll.Get();
                var f = m_prefab.rectTransform.sizeDelta.y;
                // This is the first visible row. Example: with a row height of 100 and content
                // scrolled to 250, max(0, 250 - 50) / 100 floors to 2.
                return Mathf.FloorToInt(Mathf.Max(0, m_scrollContent.anchoredPosition.y - f / 2) / f);
            }, AtomRefreshStrategy.WhenUsed);

            //limit visible users
            m_visibleUsers = Atom.Func(() => {
                var users = model.users.value;
                if (users == null) {
                    return null;
                }
                int offset = m_offsetItems.value;
                // Counts the rows needed to cover the viewport, plus one partial row. Example: a
                // 450 viewport with rows of 100 gives ceil(4.5) + 1 = 6.
                int count = Mathf.CeilToInt(((RectTransform)m_scrollRect.transform).sizeDelta.y / m_prefab.rectTransform.sizeDelta.y) + 1;
                return users.Skip(offset).Take(count).ToArray();
            }, AtomRefreshStrategy.WhenUsed);
        }

        protected override void Activate() {
            base.Activate();
            if (m_userViews == null) {
                // Created once, on the first activation, under the prefab's parent. Every user
                // uses the same prefab, and rows are matched by user key.
                m_userViews = new PooledKeyedViewList<VKUserView, IVKUserModel>(model => m_prefab, m_prefab.transform.parent, false);
            }
        }

        protected override void Deactivate() {
            base.Deactivate();
            m_userViews.RemoveAll();
        }

        private void OnScrollChanged(Vector2 value) {
            //сразу вью не обрабатываем поэтому обновляем проперти с задержкой
            m_scroll.value = value.y;

            if (value.y < m_endScroll) {
                model.OnScrollToEnd();
            }
        }

        protected override void Render() {
            var users = model.users.value;

            m_loadingRoot.SetActive(users == null);

            if (users == null) {
                m_userViews.RemoveAll();
                return;
            }

            float step = m_prefab.rectTransform.sizeDelta.y;

            //обновляем размер всего
            m_scrollContent.sizeDelta = new Vector2(m_scrollContent.sizeDelta.x, users.Length * step);

            int offset = m_offsetItems.value;

            float y = offset * step;

            var visibleUsers = m_visibleUsers.value;
            m_userViews.Render(visibleUsers, (v, m) => {
                // Rows arrive in slice order, so each one goes one step below the previous,
                // starting at the offset row's position.
                v.rectTransform.anchoredPosition = Vector3.down * y;
                y += step;
            });
        }
    }

    public class VKUserListModel : IVKUserListModel {

        public IAtom<IVKUserModel[]> users { get; set; }

        public void OnScrollToEnd() {
            onScrollToEnd.TryInvoke();
        }

        public System.Action onScrollToEnd { get; set; }
    }
}
