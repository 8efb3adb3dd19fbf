using Assets.game.logic.playground.common;
using Assets.game.logic.playground.common.behaviours;
using Assets.game.model.knife;
using CodeWriter.Quests;
using CodeWriter.Unity;

namespace Assets.game.scenes.game.gameBehaviours {
    /// <summary>
    /// Reports throw results to the quest system. Each success adds one flip and the throw's score,
    /// both under filters for a perfect flip and the current speed. Each fail adds a game loss,
    /// filtered by so-close, and resets end-of-game quests. A speed change resets single-speed row
    /// quests, and a success that isn't perfect resets perfect-row quests.
    /// </summary>
    class QuestsGameBehaviour : LocalGameBehaviourBase {
        protected readonly QuestSystem m_questSystem = Locator.Resolve<QuestSystem>();

        public override void PostKnifeModeChanged(ILocalGame game, KnifeMode knifeMode) {
            m_questSystem.ResetQuests(QuestDefines.Tags.EndOfSingleSpeedFlipsRow);
        }

        public override void PostKnifeThrowSuccess(ILocalGame game, ThrowInfo info) {
            bool isPerfectFlip = info.perfectRow >= 1;
            KnifeMode mode = game.knifeMode;
            // The filter array always has two slots; a slot is null when its condition doesn't
            // hold, e.g. a non-perfect Fast flip gives [null, FastSpeed].
            string[] filters = {
                isPerfectFlip ? QuestDefines.Filters.PerfectFlip : null,
                mode == KnifeMode.Slow ? QuestDefines.Filters.SlowSpeed :
                    mode == KnifeMode.Normal ? QuestDefines.Filters.NormalSpeed :
                    mode == KnifeMode.Fast ? QuestDefines.Filters.FastSpeed :
                    mode == KnifeMode.VeryFast ? QuestDefines.Filters.VeryFastSpeed : null,
            };
            m_questSystem.IncrementProperty(QuestDefines.Properties.Flips, 1, filters);
            m_questSystem.IncrementProperty(QuestDefines.Properties.Score, info.score, filters);
            if (!isPerfectFlip) {
                m_questSystem.ResetQuests(QuestDefines.Tags.EndOfPerfectFlipsRow);
            }
        }

        public override void PostKnifeThrowFail(ILocalGame game, FailInfo failInfo) {
            // The loss filter is a one-slot array, null unless the fail was a so-close flip.
            m_questSystem.IncrementProperty(QuestDefines.Properties.GameLosses, 1, new string[] { failInfo.soCloseFlip ? QuestDefines.Filters.SoCloseFlip : null });
            m_questSystem.ResetQuests(QuestDefines.Tags.EndOfGame);
        }
    }
}
