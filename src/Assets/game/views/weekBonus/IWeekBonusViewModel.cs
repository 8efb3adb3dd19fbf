/*
 * The weekly bonus model: keyed item models in an array atom, a grab flag, a time-left text and a
 * grab callback. Each item has a day text and a state atom.
 */
using CodeWriter.Async;

namespace Assets.game.views.weekBonus {

    public interface IWeekBonusViewModel {
        IAtom<IWeekBonusItemViewModel[]> items { get; }
        IAtom<bool> canGrab { get; }
        IAtom<string> timeLeft { get; }
        void OnGrabClick();
    }

    public interface IWeekBonusItemViewModel : IHasKey {
        IAtom<string> day { get; }
        IAtom<WeekBonusItemState> state { get; }
    }

    public interface IWeekBonusItemView : IView<IWeekBonusItemViewModel> {
    }

    public enum WeekBonusItemState {
        Earlier,
        Today,
        Tomorrow,
        Later
    }

}
