/*
 * A no-op IAnalytics: every method has an empty body and ignores its arguments, so code that
 * reports events can run without any analytics backend.
 */
using Assets.game.model.knife;

namespace Assets.game.logic.analytics.Dummy
{
    /// <summary>
    /// Any member added to IAnalytics needs an empty body here too, or this class stops compiling.
    /// </summary>
    public sealed class DummyAnalytics : IAnalytics
    {
        /// <summary>
        /// The parameter is named item here but key in AppMetricaAnalytics; this matters only to
        /// callers that pass named arguments.
        /// </summary>
        public void PurchaseStarterpack(string item) {}

        public void TutorialUpdate(string step, TutorialStepState state) {}

        public void ChangeSpeed(KnifeMode mode) {}

        public void QuestComplete(int questNumber) {}

        public void QuestSkip(int questNumber) {}

        public void RateUsCancelled() {}

        public void RateUsSetRate(int rate) {}

        public void OpenView(string viewName) {}

        public void TakeDailyBonus(int day) {}

        public void TakeDailyBonusFailed(int currentDay, double offsetServerTime, double timeNextReward) {}

        public void GrabCollectionReward(string item) {}

        public void GrabHourBonus() {}

        public void OpenStore() {}

        public void PurchaseKnife(KnifeRarity rarity, string item) {}

        public void KnifeUnlocked(string item) {}

        public void PurchaseTicket(string item) {}

        public void RouletteWinKnife(KnifeRarity rarity, string item) {}

        public void SpinRouletteGold(int gold) {}

        public void SpinRouletteTicket() {}

        public void OpenStarterpack(string key) {}

        public void GameOver(int flips) {}

        public void WatchGameRewardedAd(int gold) {}

        public void WatchGameDoubleRewardedAd(int gold) {}

        public void WatchInterstitialAdGame() {}

        public void WatchInterstitialAdAtStart() {}

        public void WatchRouletteRewardedAd() {}

        public void WatchCollectionRewardedAd(string item) {}

        public void WatchDailyBonusRewardedAd() {}

        public void OpenRouletteChest(string awardKey) {}

        public void WatchGameContinueAfterFail() {}

        public void WatchQuestSkip() {}
    }

}
