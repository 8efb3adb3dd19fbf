/*
 * Builds a PvpGameScene around either a CustomVsReplayFight, playing the given local knife and
 * level against a replay with a fixed 60, or an OnlinePvpFight.
 */
using Assets.game.model.replay;

namespace Assets.game.scenes.game.twoPlayer.pvp
{
    static class PvpSceneFactory
    {
        public static PvpGameScene CreateLocalVsReplay(string localKnife, string localLevel, ReplayDef replayDef)
        {
            var fight = new CustomVsReplayFight(localKnife, localLevel, replayDef, 60);
            return new PvpGameScene(fight);
        }

        public static PvpGameScene CreateLocalVsServer()
        {
            var fight = new OnlinePvpFight();
            return new PvpGameScene(fight);
        }
    }
}
