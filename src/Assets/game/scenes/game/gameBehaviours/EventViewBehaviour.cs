/*
 * Feeds the events panel with per-throw messages. It counts flips since the last throw and shows
 * each new count. It marks a failed throw, adding a so-close message when the fail info says so.
 * On success it shows a perfect flip, a score step or a plain success, then the total gold as
 * localized text. Each callback does nothing until Setup gives it a panel.
 */
using Assets.game.logic.playground.common;
using Assets.game.logic.playground.common.behaviours;
using Assets.game.views.game;
using CodeWriter.Localization;

namespace Assets.game.scenes.game.gameBehaviours {
    class EventViewBehaviour : LocalGameBehaviourBase {
        private EventsPanelView m_eventsPanel;
        private int m_flipCountAfterLastThrow;

        public void Setup(EventsPanelView eventsPanel) {
            m_eventsPanel = eventsPanel;
        }

        public override void PostKnifeThrowing(ILocalGame game) {
            if (m_eventsPanel == null) {
                return;
            }

            // Reset on each throw so the counts passed to OnFlip and OnPerfectFlip cover only the
            // current flight.
            m_flipCountAfterLastThrow = 0;
        }

        public override void PostKnifeFlip(ILocalGame game) {
            if (m_eventsPanel == null) {
                return;
            }

            m_flipCountAfterLastThrow++;
            m_eventsPanel.OnFlip(m_flipCountAfterLastThrow);
        }

        public override void PostKnifeThrowFail(ILocalGame game, FailInfo failInfo) {
            if (m_eventsPanel == null) {
                return;
            }

            if (failInfo.soCloseFlip) {
                m_eventsPanel.OnSoClose();
            }
            m_eventsPanel.OnFailFlip();
        }
        
        public override void PostKnifeThrowSuccess(ILocalGame game, ThrowInfo info) {
            if (m_eventsPanel == null) {
                return;
            }

            bool isPerfectFlip = info.perfectRow >= 1;
            // A perfect flip wins over a score step, and an extraStep of -1 means no step; e.g.
            // perfectRow 0 with extraStep 2 shows the step.
            if (isPerfectFlip) {
                m_eventsPanel.OnPerfectFlip(m_flipCountAfterLastThrow, info.perfectRow);
            } else if (info.extraStep != -1) {
                m_eventsPanel.OnScoreStep(info.extraStep);
            } else {
                m_eventsPanel.OnSuccessFlip();
            }

            // Sum of the three gold parts, e.g. 3 + 5 + 0 = 8, passed as the "num" argument of the
            // GAME_AWARD string.
            int totalGold = info.flipsGold + info.perfectGold + info.extraStepGold;
            m_eventsPanel.OnAward(Localization.Localize("GAME_AWARD", "num", totalGold));
        }
    }
}
