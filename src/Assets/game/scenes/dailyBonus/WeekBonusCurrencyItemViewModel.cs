/*
 * View model for a currency day tile in the week bonus list. Each property is an atom computed
 * from the award, the day number and the shared current-day atom.
 */
using Assets.game.logic.weekBonus;
using Assets.game.model.shared.award;
using Assets.game.views.weekBonus;
using Assets.game.views.weekBonus.items;
using CodeWriter.Async;
using CodeWriter.resources;
using CodeWriter.Unity;
using UnityEngine;

namespace Assets.game.scenes.dailyBonus
{
    class WeekBonusCurrencyItemViewModel : IWeekBonusCurrencyItemViewModel
    {
        private readonly WeekBonus m_weekBonus = Locator.Resolve<WeekBonus>();

        public WeekBonusCurrencyItemViewModel(AwardDef award, int dayNum, Atom<int> currentDay)
        {
            type = Atom.Func(()=>m_weekBonus.GetTypeByDay(dayNum));
            amount = Atom.Func(() => AmountFormatter.GetAmount(award.amount));
            day = Atom.Func(() => DayFormatter.GetDay(dayNum));
            // Reading currentDay.value inside the lambda ties the state to the current-day atom
            // rather than to its value at construction.
            state = Atom.Func(()=>WeekBonusItemStateUtils.GetWeekBonusItemState(dayNum, currentDay.value));
        }

        public IAtom<string> type { get; set; }

        public IAtom<string> amount { get; set; }

        public IAtom<string> day { get; set; }

        public IAtom<WeekBonusItemState> state { get; set; }

        public string key { get; set; }
    }
}
