/*
 * Currency reward cell that, after the base day and state rendering, shows the amount and
 * activates only the roots whose type string equals the model's type.
 */
using TMPro;
using UnityEngine;

namespace Assets.game.views.weekBonus.items {

    public sealed class WeekBonusCurrencyItemView : WeekBonusItemView<IWeekBonusCurrencyItemViewModel> {
        public TMP_Text m_amount;
        public CurrencyRoot[] m_roots;

        protected override void Render() {
            base.Render();
            m_amount.text = model.amount.value;
            var type = model.type.value;
            foreach (var root in m_roots) {
                // If no root matches, all of them are hidden.
                root.gameObject.SetActive(root.type == type);
            }
        }

        [System.Serializable]
        public class CurrencyRoot {
            public string type;
            public GameObject gameObject;
        }
    }

}
