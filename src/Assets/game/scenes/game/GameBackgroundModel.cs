/*
 * Exposes two background visibility flags as atoms: the shadow flag is a settable value that
 * starts true, and the ground flag is recomputed from the interactor's knife state.
 */
using Assets.game.logic.playground.common;
using Assets.game.views.background;
using CodeWriter.Async;

namespace Assets.game.scenes.game
{
    public class GameBackgroundModel : IBackgroundModel
    {
        public GameBackgroundModel(IGameInteractor interactor)
        {
            isShadowVisible = Atom.Value(true);
            // Ground shows only while the knife is Grounded or Flying; any other state hides it.
            isGroundVisible = Atom.Func(() =>
            {
                var state = interactor.knifeState.value;
                return state == KnifeState.Grounded || state == KnifeState.Flying;
            });
        }

        public IAtom<bool> isGroundVisible { get; private set; }
        public IAtom<bool> isShadowVisible { get; private set; }       
    }
}
