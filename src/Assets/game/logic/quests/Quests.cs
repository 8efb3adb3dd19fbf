/*
 * Tracks the player's place in the quest system's ordered list through a stored index, and derives
 * the current quest's progress, rewards and skip cost from that index and the quests definition.
 * Moving on resets the next quest so its progress starts from then. Skipping takes watched ads
 * counted per quest number in the ads store. Game start and end bracket a session, and the end
 * resets the quests tagged to end with a game or a row.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.game.logic.ads;
using Assets.game.logic.adsStore;
using Assets.game.logic.analytics;
using Assets.game.model.quests;
using Assets.game.model.shared.award;
using CodeWriter.Async;
using CodeWriter.Quests;
using CodeWriter.Storage;
using CodeWriter.Unity;

namespace Assets.game.logic.quests
{
    public enum QuestSkipResult
    {
        NeedMoreAds,
        Succes
    }

    // The quest line of the framework's quest system, one quest at a time, in order
    public class Quests
    {
        /// <summary>
        /// Ads needed to skip one quest, passed to the ads store together with the per-quest key.
        /// </summary>
        private const int ADS_TO_SKIP = 2;

        private readonly QuestsDef m_def;
        private readonly QuestSystem m_questSystem = Locator.Resolve<QuestSystem>();
        private readonly IStorage m_storage = Locator.Resolve<IStorage>();
        private readonly Ads m_ads = Locator.Resolve<Ads>();
        private readonly AdsStore m_adsStore = Locator.Resolve<AdsStore>();
        private readonly IAnalytics m_analytics = Locator.Resolve<IAnalytics>();
        private readonly Atom<int> m_currentIndex;
        private bool m_inGame;

        public Quests(QuestsDef def)
        {
            m_def = def;
            // The index is kept in storage under quests.cur, starts at 0, and is read and written
            // through its value.
            m_currentIndex = m_storage.IntValue("quests.cur", 0);
        }

        public Quest currentQuest
        {
            // Null once the index has moved past the last quest.
            get { return m_currentIndex.value < m_questSystem.quests.Count ? m_questSystem.quests[m_currentIndex.value] : null; }
        }

        public int currentQuestNum { get { return m_currentIndex.value + 1; } }
        public int totalQuestsNum { get { return m_questSystem.quests.Count; } }
        /// <summary>
        /// Progress is capped at the target, so 12 of 10 shows as 10; this property and
        /// currentQuestTotal need a current quest.
        /// </summary>
        public int currentQuestValue { get { return System.Math.Min(currentQuest.value, currentQuest.target); } }
        public int currentQuestTotal { get { return currentQuest.target; } }

        public int questCompleteGold { get { return m_def.awardGold; } }
        /// <summary>
        /// Skipping costs more further along the line: with skip gold 50 and a progression of 10,
        /// the fourth quest (index 3) costs 80.
        /// </summary>
        public int skipQuestGold { get { return m_def.skipGold + m_def.skipGoldProgression * m_currentIndex.value; } }
        public int adsToSkip { get { return m_adsStore.Left(skipAdsKey, ADS_TO_SKIP); } }

        /// <summary>
        /// Extra awards are keyed by the 1-based quest number, not by the index.
        /// </summary>
        public bool currentHasExtraAward { get { return m_def.extraAwards.ContainsKey(currentQuestNum); } }
        public IEnumerable<AwardDef> currentExtraAward { get { return m_def.extraAwards[currentQuestNum]; } }

        /// <summary>
        /// Ad counts are keyed per quest number, so ads watched for one quest don't count toward
        /// the next.
        /// </summary>
        private string skipAdsKey { get { return "skipQuest." + currentQuestNum; } }

        /// <summary>
        /// Returns the first quest number whose extra awards hold an equal award, and sets
        /// questTarget to 0 when none does.
        /// </summary>
        public bool IsQuestExtraAward(AwardDef awardDef, out int questTarget)
        {
            foreach (var kv in m_def.extraAwards)
            {
                if (kv.Value.Any(award => award.Equals(awardDef)))
                {
                    questTarget = kv.Key;
                    return true;
                }
            }

            questTarget = 0;
            return false;
        }

        // The next quest counts from the moment it becomes current
        public void NextQuest()
        {
            // After the last quest the index stays at the count, which leaves currentQuest null.
            if (currentQuest == null)
                return;

            m_currentIndex.value += 1;

            if (currentQuest != null)
                currentQuest.Reset();
        }

        public void CompleteQuest()
        {
            if (currentQuest != null)
                currentQuest.Complete();
        }

        public Future<QuestSkipResult> ShowAdsToSkip()
        {
            return m_ads
                .ShowSkipQuestRewarded()
                .Then(() =>
                {
                    m_analytics.WatchQuestSkip();
                    // The watched ad is recorded before adsToSkip is read, so the current ad
                    // already counts toward the skip.
                    m_adsStore.Add(skipAdsKey, 1);

                    if (adsToSkip > 0)
                        return Future.Value(QuestSkipResult.NeedMoreAds);

                    m_analytics.QuestSkip(currentQuestNum);
                    NextQuest();
                    return Future.Value(QuestSkipResult.Succes);
                });
        }

        public void OnGameStart()
        {
            m_inGame = true;
        }

        // Rows and single-game counts end with the game
        public void OnGameEnd()
        {
            // Only the first end after a start resets the row quests, and a second end call does
            // nothing.
            if (!m_inGame)
                return;

            m_inGame = false;
            m_questSystem.ResetQuests(QuestDefines.Tags.EndOfGame);
            m_questSystem.ResetQuests(QuestDefines.Tags.EndOfPerfectFlipsRow);
            m_questSystem.ResetQuests(QuestDefines.Tags.EndOfSingleSpeedFlipsRow);
        }
    }
}
