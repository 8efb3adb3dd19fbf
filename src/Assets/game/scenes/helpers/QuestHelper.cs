/*
 * Turns the current quest state into display texts and a progress fraction, with fixed fallbacks
 * when there is no current quest.
 */
using Assets.game.logic.quests;
using CodeWriter.Localization;
using CodeWriter.Unity;

namespace Assets.game.scenes.helpers
{
    class QuestHelper
    {
        private readonly Quests m_quests = Locator.Resolve<Quests>();

        public QuestHelper()
        {
        }

        public string GetQuestLocalizedTitle()
        {
            if (m_quests.currentQuest == null)
                return string.Empty;
            return Localization.Localize("QUEST_TITLE",
                "current", m_quests.currentQuestNum,
                "total", m_quests.totalQuestsNum
                );
        }

        public string GetQuestLocalizedDescription()
        {
            // With no quest the description is a coming-soon text, while title and progress are
            // empty.
            if (m_quests.currentQuest == null)
                return Localization.Localize("NEW_QUEST_COMING_SOON");
            return m_quests.currentQuest.settings.localization.Localize();
        }

        public string GetQuestLocalizedProgress()
        {
            if (m_quests.currentQuest == null)
                return string.Empty;
            return Localization.Localize("QUEST_PROGRESS",
                "current", m_quests.currentQuestValue,
                "total", m_quests.currentQuestTotal
                );
        }

        public float GetQuestProgress01()
        {
            // No current quest reads as a full bar; otherwise, say 3 of 4, the result is 0.75.
            if (m_quests.currentQuest == null)
                return 1;
            return ((float)m_quests.currentQuestValue) / m_quests.currentQuestTotal;
        }

        /// <summary>
        /// Closable only while a quest is current.
        /// </summary>
        public bool CanClose()
        {
            return m_quests.currentQuest != null;
        }
    }
}
