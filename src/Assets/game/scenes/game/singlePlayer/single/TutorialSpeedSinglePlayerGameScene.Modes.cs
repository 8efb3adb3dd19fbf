using System.Linq;
using Assets.game.model.knife;

namespace Assets.game.scenes.game.singlePlayer.single
{
    partial class TutorialSpeedSinglePlayerGameScene
    {
        // the active knife's speeds the player does not start with, slow to very fast
        private KnifeMode[] GetTutorialModes()
        {
            var knifeDef = this.localInteractor.knifeDef;
            var startMode = GameUtils.GetPreferredMode(knifeDef);
            // OrderBy sorts by KnifeMode's underlying values, so the order follows those values.
            return knifeDef.modes.Where(m => m != startMode).OrderBy(m => m).ToArray();
        }
    }
}
