/*
 * Forwards each knife speed mode change that a local game reports to the analytics service, which
 * is resolved from the locator when the behaviour is built.
 */
using Assets.game.logic.analytics;
using Assets.game.logic.playground.common;
using Assets.game.logic.playground.common.behaviours;
using Assets.game.model.knife;
using CodeWriter.Quests;
using CodeWriter.Unity;

namespace Assets.game.scenes.game.gameBehaviours {
    class AnalyticsGameBehaviour : LocalGameBehaviourBase {
        protected readonly IAnalytics m_analytics = Locator.Resolve<IAnalytics>();

        public override void PostKnifeModeChanged(ILocalGame game, KnifeMode knifeMode) {
            m_analytics.ChangeSpeed(knifeMode);
        }
    }
}
