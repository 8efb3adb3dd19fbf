/*
 * Backs one speed button bound to a single knife mode. Enabled follows whether the current knife
 * definition lists that mode, active follows whether it is the selected mode, and clicks go to a
 * handler assigned from outside.
 */
using System;
using Assets.game.model.knife;
using Assets.game.views.game;
using CodeWriter.Async;

namespace Assets.game.scenes.game
{
    public class GameSpeedModel : ISpeedModel
    {
        private readonly KnifeMode m_knifeMode;

        public GameSpeedModel(ILocalGameInteractor game, KnifeMode knifeMode)
        {
            m_knifeMode = knifeMode;
            enabled = Atom.Func(() => Array.IndexOf(game.knifeDef.modes, m_knifeMode) != -1);
            active = Atom.Func(() => game.knifeMode.value == m_knifeMode);
        }

        public IAtom<bool> enabled { get; private set; }
        public IAtom<bool> active { get; private set; }
        public Action onSpeedClick { get; set; }

        public void OnSpeedClick()
        {
            onSpeedClick.TryInvoke();
        }
    }
}
