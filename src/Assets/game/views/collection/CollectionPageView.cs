/*
 * Virtualizes a vertical scroll of collection panels. From the scroll offset it counts the panels
 * lying wholly above the viewport and those reaching into it, renders only those through a pooled
 * list, and sizes the content as if every panel were present. Scroll events feed a scroll atom,
 * which the counter function reads before Render takes the counts and the visible slice.
 */
using System.Linq;
using CodeWriter.Async;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.collection
{
    public abstract class CollectionPageView<T> : LegacyUIView<T> where T : ICollectionPageViewModel
    {
        public Canvas m_canvas;
        public ScrollRect m_scroll;
        public RectTransform m_scrollContent;
        public RectOffset m_offset;

        public CollectionPanelView m_knivesPanelPrefab;
        public RectTransform m_knivesPanelParent;

        public Canvas canvas
        {
            get { return m_canvas; }
        }
        
        private Atom<int> m_hiddenCount = Atom.Value(0, AtomRefreshStrategy.OnStart);
        private Atom<int> m_visibleCount = Atom.Value(0, AtomRefreshStrategy.OnStart);
        private Atom<float> m_scrollValue = Atom.Value(0f, AtomRefreshStrategy.OnStart);

        private PooledKeyedViewList<CollectionPanelView, ICollectionPanelViewModel> m_panelViews;
        private IAtom<bool> m_countersUpdater;
        private IAtom<ICollectionPanelViewModel[]> m_visiblePanels;

        protected override void Awake()
        {
            base.Awake();

            m_scroll.onValueChanged.AddListener(OnScrollChanged);
            
            m_countersUpdater = Atom.Func(() =>
            {
                // The result is unused; the read is what ties this function to scroll changes.
                m_scrollValue.Get();

                int hidden = 0, visible = 0;
                // top is the viewport height. A panel is hidden when its bottom is above the
                // scroll offset, and counted as visible when its top is above the viewport's
                // bottom. With a top offset of 10, panels 100 high, scroll 250 and viewport 300,
                // panels 0 and 1 are hidden and six start above 550, so four are drawn.
                float top = rectTransform.sizeDelta.y;
                float scrollPos = m_scrollContent.anchoredPosition.y;
                float pos = m_offset.top;
                var panels = model.panels.value;
                for (int i = 0; i < panels.Length; i++)
                {
                    float height = m_knivesPanelPrefab.CalcHeight(panels[i]).y;
                    if (scrollPos > pos + height)
                    {
                        hidden++;
                    }

                    if (pos < scrollPos + top)
                    {
                        visible++;
                    }
                    
                    pos += height;
                }

                m_hiddenCount.value = hidden;
                // Hidden panels also pass the visible test, so they are subtracted.
                m_visibleCount.value = visible - hidden;

                return false;
            }, AtomRefreshStrategy.OnStart);

            // Positions only grow, so hidden panels form a prefix, and skipping that many leaves
            // the slice to draw.
            m_visiblePanels = Atom.Func(() => model.panels.value.Skip(m_hiddenCount.value).Take(m_visibleCount.value).ToArray(), AtomRefreshStrategy.OnStart);
        }

        void OnScrollChanged(Vector2 value)
        {
            m_scrollValue.value = m_scrollContent.anchoredPosition.y;
        }

        protected override void Activate()
        {
            // A normalized position of 1 puts the scroll at the top.
            m_scroll.verticalNormalizedPosition = 1;

            // The pool is created on the first activation and reused afterwards.
            if (m_panelViews == null)
            {
                m_panelViews = new PooledKeyedViewList<CollectionPanelView, ICollectionPanelViewModel>(model => m_knivesPanelPrefab, m_knivesPanelParent, false);
            }
        }

        protected override void Deactivate()
        {
            base.Deactivate();
            m_panelViews.RemoveAll();
        }

        protected override void Render()
        {
            // Refreshes the counters before they are read.
            m_countersUpdater.Get();

            int visible = m_visibleCount.value;
            int hidden = m_hiddenCount.value;
            int visibleWithHidden = visible + hidden;
            
            float pos = m_offset.top;
            var panels = model.panels.value;
            // pos first skips past the hidden panels, then advances with each drawn panel, then
            // with the rest, ending at the full content height.
            for (int i = 0; i < hidden; i++)
            {
                pos += m_knivesPanelPrefab.CalcHeight(panels[i]).y;
            }

            m_panelViews.Render(m_visiblePanels.value, (view, model) =>
            {
                view.rectTransform.anchoredPosition = Vector2.down * pos;
                pos += m_knivesPanelPrefab.CalcHeight(model).y;
            });

            for (int i = visibleWithHidden; i < panels.Length; i++)
            {
                pos += m_knivesPanelPrefab.CalcHeight(panels[i]).y;
            }

            var contentSize = m_scrollContent.sizeDelta;
            // Content height covers every panel, so the scroll range matches the whole list.
            contentSize.y = pos + m_offset.bottom;
            m_scrollContent.sizeDelta = contentSize;
        }
    }
}
