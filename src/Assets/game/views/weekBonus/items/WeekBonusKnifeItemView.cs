/*
 * Knife reward cell that, after the base day and state rendering, shows the model's icon sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.weekBonus.items {

    public sealed class WeekBonusKnifeItemView : WeekBonusItemView<IWeekBonusKnifeItemViewModel> {

        [NotNull]
        public Image m_icon;

        protected override void Render() {
            base.Render();
            m_icon.sprite = model.icon.value;
        }

    }
}
