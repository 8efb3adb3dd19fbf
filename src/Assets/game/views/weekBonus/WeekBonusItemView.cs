/*
 * Generic week bonus day cell that shows the day label and toggles optional markers by the model's
 * state. Subclasses add their reward content after calling base.Render.
 */
using CodeWriter.Async;
using TMPro;
using UnityEngine;

namespace Assets.game.views.weekBonus {

    public class WeekBonusItemView<TWeekBonusItemViewModel> : LegacyUIView<TWeekBonusItemViewModel>, IWeekBonusItemView where TWeekBonusItemViewModel : IWeekBonusItemViewModel {

        [NotNull]
        public TMP_Text m_dayText;
        public GameObject m_unlocked;
        public GameObject m_tomorrow;
        public GameObject m_today;

        // Интерфейсный метод.
        IWeekBonusItemViewModel IView<IWeekBonusItemViewModel>.model {
            get { return model; }
        }

        // Интерфейсный метод.
        public void SetModel(IWeekBonusItemViewModel model) {
            // Lets callers that hold only the base interface bind a model; a model not of the
            // cell's model type throws InvalidCastException.
            base.SetModel((TWeekBonusItemViewModel)model);
        }

        protected override void Render() {
            base.Render();
            m_dayText.text = model.day.value;
            var state = model.state.value;
            if (m_unlocked) {
                // Today shows both the unlocked and the today markers. Any state other than
                // Earlier, Today and Tomorrow hides all three.
                m_unlocked.SetActive(state == WeekBonusItemState.Earlier || state == WeekBonusItemState.Today);
            }
            if (m_tomorrow) {
                m_tomorrow.SetActive(state == WeekBonusItemState.Tomorrow);
            }
            if (m_today) {
                m_today.SetActive(state == WeekBonusItemState.Today);
            }
        }
    }

}
