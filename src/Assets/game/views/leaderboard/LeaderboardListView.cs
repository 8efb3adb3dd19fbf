/*
 * LeaderboardListView virtualizes a long score list by creating views only for the rows near the
 * visible window of a ScrollRect. Scroll events update the m_scroll atom. m_offsetItems derives
 * the first visible row from it, and m_visibleUsers slices the user array from there. Render sizes
 * the content for every user and places the pooled row views at their list positions. A null users
 * array shows the loading indicator, and scrolling close to the bottom asks the model for more
 * data.
 */
using CodeWriter.Async;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.game.views.leaderboard
{
    public class LeaderboardListView : LegacyUIView<ILeaderboardListModel>
    {
        public ScrollRect m_scrollRect;
        public RectTransform m_scrollContent;
        public GameObject m_loadingRoot;
        public UserScoreView m_prefab;

        public float m_endScroll = 0.2f;

        /// <summary>
        /// The pool is created on first activation and is emptied, not rebuilt, on deactivation.
        /// </summary>
        private PooledKeyedViewList<UserScoreView, IUserScoreModel> m_userViews;

        /// <summary>
        /// Holds the vertical normalized scroll value so the derived atoms update when the list
        /// scrolls.
        /// </summary>
        private Atom<float> m_scroll = Atom.Value(0f);
        private IAtom<int> m_offsetItems;
        private IAtom<IUserScoreModel[]> m_visibleUsers;

        protected override void Awake()
        {
            base.Awake();
            m_scrollRect.onValueChanged.AddListener(OnScrollChanged);

            //calculate offset items in scroll rect pos
            m_offsetItems = Atom.Func(() =>
            {
                // The returned value is not used. The read links this function to m_scroll, which
                // OnScrollChanged updates, because the content position itself is not an atom.
                m_scroll.Get();
                var itemHeight = m_prefab.rectTransform.sizeDelta.y;
                // Half a row of slack is subtracted before dividing. Example: row height 100 and
                // content y 250 give floor((250 - 50) / 100) = 2, so rows 0 and 1 are skipped. Any
                // y up to 50 gives row 0.
                return Mathf.FloorToInt(Mathf.Max(0, m_scrollContent.anchoredPosition.y - itemHeight / 2f) / itemHeight);
            });

            //calculate items views from offset
            m_visibleUsers = Atom.Func(() => {
                var users = model.users.value;
                if (users == null) return null;
                var start = m_offsetItems.value;
                // The extra row covers partly visible rows at both edges. Example: viewport 450
                // and row 100 give ceil(4.5) + 1 = 6 rows. Near the end, Take returns fewer rows.
                var count = Mathf.CeilToInt(((RectTransform) m_scrollRect.transform).sizeDelta.y / m_prefab.rectTransform.sizeDelta.y) + 1;
                return users.Skip(start).Take(count).ToArray();
            });
        }

        public void ResetScroll()
        {
            // Normalized (0, 1) is the top of the list.
            m_scrollRect.normalizedPosition = new Vector2(0, 1);
        }

        protected override void Activate()
        {
            base.Activate();

            if (m_userViews == null)
            {
                // The factory always returns the same prefab, and new rows are parented next to
                // the prefab under the same transform.
                m_userViews = new PooledKeyedViewList<UserScoreView, IUserScoreModel>(
                    model => m_prefab, m_prefab.transform.parent
                    , false);
            }
        }

        protected override void Deactivate()
        {
            base.Deactivate();
            // Removing every row view frees the pool for the next activation.
            m_userViews.RemoveAll();
        }

        private void OnScrollChanged(Vector2 value)
        {
            m_scroll.value = value.y;
            // Normalized y falls toward 0 at the bottom, so this fires once the view is within the
            // last 20% by default. Each scroll change below that mark calls the model again, so
            // the model's handler must tolerate repeats.
            if (value.y < m_endScroll)
            {
                model.OnScrollToEnd();
            }
        }

        protected override void Render()
        {
            var users = model.users.value;
            m_loadingRoot.SetActive(users == null);

            if (users == null)
            {
                m_userViews.RemoveAll();
                return;
            }

            var step = m_prefab.rectTransform.sizeDelta.y;
            // The content height counts all users, not just the visible ones, so the scrollbar
            // reflects the full list.
            m_scrollContent.sizeDelta = new Vector2(m_scrollContent.sizeDelta.x, users.Length * step);
            var offset = m_offsetItems.value;
            // Example: offset 2 and step 100 place the first visible row 200 units down, and each
            // following row 100 units further.
            var y = offset * step;

            var visibleUsers = m_visibleUsers.value;

            m_userViews.Render(visibleUsers, (v, m) =>
            {
                // Vector3.down * y puts the row y units below the content's top anchor. The
                // Vector3 is narrowed to Vector2 on assignment.
                v.rectTransform.anchoredPosition = Vector3.down * y;
                y += step;
            });
        }
    }

    public class LeaderboardListModel : ILeaderboardListModel
    {
        public LeaderboardListModel()
        {
            // Users start as null, so the list shows its loading state until the owner assigns an
            // array.
            users = Atom.Value<IUserScoreModel[]>(null);
        }

        public Atom<IUserScoreModel[]> users { get; private set; }
        public Action onScrollToEnd { get; set; }

        public void OnScrollToEnd()
        {
            onScrollToEnd.TryInvoke();
        }
    }
}
