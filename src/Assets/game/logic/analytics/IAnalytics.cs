/*
 * Declares one method for each analytics event the game can report: purchases, tutorial steps,
 * knife speed changes, quests, the rating prompt, bonuses, roulette spins, and rewarded and
 * interstitial ads. Each method takes the item key, rarity, count or gold that its event needs.
 */
using Assets.game.model.knife;

namespace Assets.game.logic.analytics
{
    /// <summary>
    /// Tells which end of a tutorial step a TutorialUpdate call reports, so one step name can be
    /// reported at its start and again at its end.
    /// </summary>
    public enum TutorialStepState
    {
        Started,
        Completed
    }

    public interface IAnalytics
    {
        void PurchaseStarterpack(string item);
        void TutorialUpdate(string step, TutorialStepState state);
        void ChangeSpeed(KnifeMode mode);
        void QuestComplete(int questNumber);
        void QuestSkip(int questNumber);
        void RateUsCancelled();
        void RateUsSetRate(int rate);
        void OpenView(string viewName);
        void TakeDailyBonus(int day);
        void GrabCollectionReward(string item);
        void GrabHourBonus();
        void OpenStore();
        void PurchaseKnife(KnifeRarity rarity, string item);
        void KnifeUnlocked(string item);
        void PurchaseTicket(string item);
        void RouletteWinKnife(KnifeRarity rarity, string item);
        void SpinRouletteGold(int gold);
        void SpinRouletteTicket();
        void OpenStarterpack(string key);
        void WatchGameRewardedAd(int gold);
        void WatchGameDoubleRewardedAd(int gold);
        void WatchInterstitialAdGame();
        void WatchInterstitialAdAtStart();
        void WatchRouletteRewardedAd();
        void WatchCollectionRewardedAd(string item);
        void WatchDailyBonusRewardedAd();
        void OpenRouletteChest(string awardKey);
        void WatchGameContinueAfterFail();
        void WatchQuestSkip();
    }
}
