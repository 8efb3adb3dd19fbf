/*
 * Contracts a game scene reads: knife and level defs, atoms for knife mode, knife state and
 * scores, the running game, and factories for its background, knife and knife body models; the
 * local variant adds input and force01.
 */
using Assets.game.logic.playground.common;
using Assets.game.model.knife;
using Assets.game.model.level;
using Assets.game.views.background;
using Assets.game.views.game;
using CodeWriter.Async;

namespace Assets.game.scenes.game
{
    public interface IGameInteractor
    {
        KnifeDef knifeDef { get; }
        LevelDef levelDef { get; }
        IAtom<KnifeMode> knifeMode { get; }
        IAtom<KnifeState> knifeState { get; }
        IAtom<int> score { get; }
        IAtom<int> scoreOnCurrentMode { get; }
        IGame game { get; }

        IBackgroundModel CreateBackgroundModel();
        IKnifeModel CreateKnifeModel();
        IKnifeBodyViewModel CreateKnifeBodyModel();
    }

    public interface ILocalGameInteractor : IGameInteractor
    {
        /// <summary>
        /// Hides the base game with the narrower ILocalGame type; code that holds an
        /// IGameInteractor still gets the base member, so implementers supply both.
        /// </summary>
        new ILocalGame game { get; }
        IInputModule input { get; }
        IAtom<float> force01 { get; }
    }

    public interface IGameInteractorControl
    {
    }
}
