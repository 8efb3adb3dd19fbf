/*
 * Lays out one collection panel: a header with a title and a locked or revealed state, and the
 * panel's items in centred rows, optionally with plus and equals separators between them. Item
 * views come from a pooled list that picks a prefab by model interface. Separators come from a
 * second pool and are positioned inside the item render callback, so both pools must exist, which
 * Activate ensures. Render first sizes the panel with CalcHeight, then draws the title and the
 * items.
 */
using System;
using CodeWriter.Async;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.collection
{
    public sealed class CollectionPanelView : LegacyUIView<ICollectionPanelViewModel>
    {
        public TMP_Text m_title;
        public TMP_Text m_revealedText;
        public ImageSet m_headerImageSet;
        public GameObject m_headerRevealed;

        public Vector2 m_itemSize;
        public CollectionKnifeView m_knifeViewPrefab;
        public CollectionLevelView m_levelViewPrefab;
        public CollectionBonusView m_bonusViewPrefab;
        public CollectionCurrencyView m_currencyViewPrefab;
        public RectTransform m_itemViewParent;
        public Vector2 m_knifeSpace;
        public int m_knivesPerLine = 3;
        public RectOffset m_offset;

        public CollectionPanelSeparatorView m_separatorPrefab;
        public Vector2 m_separatorOffset;

        public bool m_drawFourElementsAsQuad;

        private PooledKeyedViewList<ICollectionItemView, ICollectionItemViewModel> m_itemViews;
        private PooledStructViewList<CollectionPanelSeparatorView, CollectionViewSeparatorType> m_separatorViews;

        /// <summary>
        /// Lines are the item count divided by the per-line setting, rounded up. For example, 7
        /// items at 3 per line give 3 lines, so the height is the vertical offset plus 3 item
        /// heights plus 2 gaps. No items give the vertical offset minus one gap.
        /// </summary>
        public Vector2 CalcHeight(ICollectionPanelViewModel model)
        {
            int lines = Mathf.CeilToInt((float)model.items.value.Length / m_knivesPerLine);
            float height = m_offset.vertical + lines * m_itemSize.y + (lines - 1) * m_knifeSpace.y;
            return new Vector2(rectTransform.sizeDelta.x, height);
        }

        protected override void Activate()
        {
            base.Activate();

            if (m_itemViews == null)
            {
                m_itemViews = new PooledKeyedViewList<ICollectionItemView, ICollectionItemViewModel>(
                    model =>
                    {
                        if (model is ICollectionKnifeViewModel)
                        {
                            return m_knifeViewPrefab;
                        }

                        if (model is ICollectionLevelViewModel)
                        {
                            return m_levelViewPrefab;
                        }

                        if (model is ICollectionBonusViewModel)
                        {
                            return m_bonusViewPrefab;
                        }
                        
                        if (model is ICollectionCurrencyViewModel)
                        {
                            return m_currencyViewPrefab;
                        }

                        // A model matching none of the four item interfaces makes the factory
                        // throw.
                        throw new ArgumentException();
                        
                    }, m_itemViewParent, false);
            }

            if (m_separatorViews == null)
            {
                // Every separator uses the same prefab.
                m_separatorViews = new PooledStructViewList<CollectionPanelSeparatorView, CollectionViewSeparatorType>(model => m_separatorPrefab, m_itemViewParent, false);
            }
        }

        protected override void Deactivate()
        {
            base.Deactivate();

            m_itemViews.RemoveAll();
            m_separatorViews.RemoveAll();
        }

        protected override void Render()
        {
            rectTransform.sizeDelta = CalcHeight(model);
            RenderTitle();
            RenderKnives();
        }

        private void RenderTitle()
        {
            m_title.text = model.title.value;
            m_revealedText.text = model.revealedTitle.value;
            m_headerImageSet.SetImage(model.revealed.value ? "revealed" : "locked");
            if (m_headerRevealed)
            {
                m_headerRevealed.SetActive(model.revealed.value);
            }
        }

        private void RenderKnives()
        {
            var knives = model.items.value;

            if (m_separatorPrefab)
            {
                int total = knives.Length;
                // Up to three items get one separator between each pair, and more items get one
                // per item. The last separator is Equals and the rest are Plus, so 3 items give
                // plus, equals and 5 give four plus then equals.
                int totalSep = total <= 3 ? total - 1 : total;

                CollectionViewSeparatorType[] separators = new CollectionViewSeparatorType[totalSep];
                for (int i = 0; i < separators.Length; i++)
                {
                    separators[i] = i == separators.Length - 1 ? CollectionViewSeparatorType.Equals : CollectionViewSeparatorType.Plus;
                }

                m_separatorViews.Render(separators);
            }

            // Four items can be drawn as a 2 by 2 quad instead of the usual row width.
            int perLine = knives.Length == 4 && m_drawFourElementsAsQuad ? 2 : m_knivesPerLine;
            float panelWidth = rectTransform.sizeDelta.x - m_offset.horizontal;
            bool hasSeparator = m_separatorPrefab != null;
            Vector2 separatorSize = hasSeparator ? m_separatorPrefab.rectTransform.sizeDelta : Vector2.zero;

            int sepIndex = 0;
            int itemIndex = 0;
            // itemIndex counts callback calls, so each view's grid cell follows the order in which
            // the callbacks arrive.
            m_itemViews.RenderDelayed(knives, itemView =>
            {
                int x = itemIndex % perLine;
                int y = itemIndex / perLine;
                itemIndex++;

                int lines = Mathf.CeilToInt((float) knives.Length / perLine);

                // A shorter last row is centred on its own width. With 600 units to fill, 150-unit
                // items and 20-unit gaps, a row of two leaves (600 - 300 - 20) / 2 = 140 on each
                // side.
                int actualPerLine = Mathf.Min(perLine, knives.Length - y * perLine);
                float itemsWidth = m_itemSize.x * actualPerLine;
                float spaceWidth = (actualPerLine - 1) * m_knifeSpace.x;
                float remaining = (panelWidth - itemsWidth - spaceWidth) / 2;
                
                var position = new Vector2();
                position.x = m_offset.left + remaining + x * (m_itemSize.x + m_knifeSpace.x);
                // Rows go downward as negative anchored y, one item height plus one gap per row.
                position.y = -(m_offset.top + y * (m_itemSize.y + m_knifeSpace.y));

                var pivot = itemView.rectTransform.pivot;
                // The layout works in top-left corners, which are converted to the view's pivot.
                itemView.rectTransform.anchoredPosition = TopLeftCornerPositionToAnchored(position, pivot ,m_itemSize);

                if (hasSeparator)
                {
                    // On a single line there is one separator fewer than items, so the last item
                    // gets none.
                    if (lines != 1 || sepIndex != knives.Length - 1)
                    {
                        var sepView = m_separatorViews.GetViewAt(sepIndex);
                        var sepPos = position;
                        // A separator is centred in the gap before its item. On the first row it
                        // moves one item and one gap to the right, into the gap after the item.
                        sepPos.x += -m_knifeSpace.x / 2 - separatorSize.x / 2;
                        if (y == 0)
                        {
                            sepPos.x += m_itemSize.x + m_knifeSpace.x;
                        }
                        // Shifted down so the separator is centred on the item's height.
                        sepPos.y -= m_itemSize.y / 2 - separatorSize.y / 2;
                        sepPos += m_separatorOffset;
                        sepView.rectTransform.anchoredPosition = sepPos;

                        sepIndex++;
                    }
                }
            });
        }

        private static Vector2 TopLeftCornerPositionToAnchored(Vector2 position, Vector2 pivot, Vector2 size)
        {
            // With pivot (0.5, 0.5) and size (150, 150), the corner moves by (75, -75) to reach
            // the pivot.
            return position + new Vector2(size.x * pivot.x, -size.y * (1f - pivot.y));
        }
    }

    /// <summary>
    /// Plain settable panel model whose key is exposed through IHasKey.
    /// </summary>
    public class CollectionPanelViewModel : ICollectionPanelViewModel, IHasKey
    {
        public string key { get; set; }
        public IAtom<string> title { get; set; }
        public IAtom<bool> revealed { get; set; }
        public IAtom<string> revealedTitle { get; set; }
        public IAtom<ICollectionItemViewModel[]> items { get; set; }
    }
}
