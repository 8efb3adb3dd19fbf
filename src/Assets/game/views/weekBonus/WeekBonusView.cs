/*
 * Renders the weekly bonus screen: the grab button's enabled state, a time-left text, and pooled
 * item views keyed by model. Awake wires the button, Activate builds the view list, Render pushes
 * the current model values, and Deactivate removes every item view.
 */
using Assets.game.views.weekBonus.items;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.weekBonus {

    public class WeekBonusView : LegacyUIAnimatedView<IWeekBonusViewModel> {

        public WeekBonusCurrencyItemView m_currencyItemPrefab;
        public WeekBonusKnifeItemView m_knifeItemPrefab;
        public RectTransform m_itemsParent;

        public Button m_grabButton;
        public TMP_Text m_timeLeftText;

        private PooledKeyedViewList<IWeekBonusItemView, IWeekBonusItemViewModel> m_itemViews;

        protected override void Awake() {
            base.Awake();
            // The lambda reads model at click time, so it calls whichever model is set after
            // Awake.
            m_grabButton.onClick.AddListener(() => model.OnGrabClick());
        }

        protected override void Activate() {
            base.Activate();
            // The list is built on the first activation only and is kept across later deactivate
            // and activate cycles.
            if (m_itemViews == null) {
                // Knife-item models get the knife prefab and every other model gets the currency
                // prefab; the cast gives both branches of the conditional one type.
                m_itemViews = new PooledKeyedViewList<IWeekBonusItemView, IWeekBonusItemViewModel>(
                    model => model is IWeekBonusKnifeItemViewModel ? (IWeekBonusItemView)m_knifeItemPrefab : m_currencyItemPrefab,
                    m_itemsParent, false);
            }
        }

        protected override void Deactivate() {
            base.Deactivate();
            m_itemViews.RemoveAll();
        }

        protected override void Render() {
            m_grabButton.interactable = model.canGrab.value;
            m_timeLeftText.text = model.timeLeft.value;
            m_itemViews.Render(model.items.value);
        }
    }

}
