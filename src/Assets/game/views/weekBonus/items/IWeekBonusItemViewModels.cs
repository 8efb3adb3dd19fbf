/*
 * Two weekly bonus item kinds: currency items with type and amount texts, and knife items with an
 * icon. WeekBonusView builds knife views only for the knife kind.
 */
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.views.weekBonus.items {

    public interface IWeekBonusCurrencyItemViewModel : IWeekBonusItemViewModel {
        IAtom<string> type { get; }
        IAtom<string> amount { get; }
    }

    public interface IWeekBonusKnifeItemViewModel : IWeekBonusItemViewModel {
        IAtom<Sprite> icon { get; }
    }

}
