/*
 * Implements IAnalytics by sending each game event to AppMetrica through its shared Instance, with
 * each method making one ReportEvent call that has a fixed event name and a small parameter
 * dictionary. Several methods share an event name and differ only in the parameter key: WatchAd
 * carries "rewarded" or "interstitial", Purchase carries "starterpack" or "ticket", and Open
 * carries "view" or "starterpack". Some values are nested dictionaries keyed by knife rarity or by
 * "collection".
 */
using System.Collections.Generic;
using Assets.game.model.knife;

namespace Assets.game.logic.analytics.AppMetrica
{
    /// <summary>
    /// Holds no state; every call builds a fresh parameter dictionary.
    /// </summary>
    public class AppMetricaAnalytics : IAnalytics
    {

        /// <summary>
        /// Event names exactly as sent; renaming a value changes the event name seen in reports.
        /// </summary>
        private const string EVENT_TUTORIAL = "Tutorial";
        private const string EVENT_WATCHAD = "WatchAd";
        /// <summary>
        /// Used for knife purchases in PurchaseKnife, separate from the plain Purchase event.
        /// </summary>
        private const string EVENT_PURCHASETICKETS = "PurchaseForTickets";
        /// <summary>
        /// Shared by PurchaseStarterpack and PurchaseTicket, told apart by the "starterpack" or
        /// "ticket" key.
        /// </summary>
        private const string EVENT_PURCHASE = "Purchase";
        private const string EVENT_SPINROULETTE = "SpinRoulette";
        private const string EVENT_GRABROULETTEAWARD = "GrabRouletteAward";
        private const string EVENT_GRABSETAWARD = "GrabSetAward";
        private const string EVENT_GAMEOVER = "GameOver";
        private const string EVENT_GRABHOURBONUS = "GrabHourBonus";
        private const string EVENT_OPENSTORE = "OpenStore";
        private const string EVENT_CHANGESPEED = "ChangeSpeed";
        private const string EVENT_OPEN = "Open";
        private const string EVENT_RATEUSSETRATE = "RateUsSetRate";
        private const string EVENT_RATEUSCANCELLED = "RateUsCancelled";
        private const string EVENT_KNIFEUNLOCKED = "KnifeUnlocked";
        private const string EVENT_QUESTCOMPLETE = "QuestComplete";
        private const string EVENT_QUESTSKIP = "QuestSkip";
        private const string EVENT_TAKEDAILYBONUS = "TakeDailyBonus";
        private const string EVENT_TAKEDAILYBONUSFAILED = "TakeDailyBonusFailed";
        private const string EVENT_GRABCHEST = "GrabChest";

        public void PurchaseStarterpack(string key)
        {
            // global:: is needed because this class lives in a namespace named AppMetrica, which
            // would otherwise shadow the SDK's top-level AppMetrica class.
            global::AppMetrica.Instance.ReportEvent(EVENT_PURCHASE, new Dictionary<string, object>()
            {
                {"starterpack", key}
            });
        }

        public void TutorialUpdate(string step, TutorialStepState state)
        {
            // The step name itself is the parameter key and the state name its value, so each
            // tutorial step shows up as its own key.
            global::AppMetrica.Instance.ReportEvent(EVENT_TUTORIAL, new Dictionary<string, object>()
            {
                {step, state.ToString()}
            });
        }

        public void ChangeSpeed(KnifeMode mode)
        {
            // Speed is sent as the mode's key string from KnifeUtils, not as the enum value.
            global::AppMetrica.Instance.ReportEvent(EVENT_CHANGESPEED, new Dictionary<string, object>()
            {
                {"speed", KnifeUtils.GetKnifeModeKey(mode)}
            });
        }

        public void QuestComplete(int questNumber)
        {
            global::AppMetrica.Instance.ReportEvent(EVENT_QUESTCOMPLETE, new Dictionary<string, object>
            {
                { "QuestNumber", questNumber }
            });
        }

        public void QuestSkip(int questNumber)
        {
            global::AppMetrica.Instance.ReportEvent(EVENT_QUESTSKIP, new Dictionary<string, object>
            {
                { "QuestNumber", questNumber }
            });
        }

        public void RateUsCancelled()
        {
            // Sent with no parameters.
            global::AppMetrica.Instance.ReportEvent(EVENT_RATEUSCANCELLED);
        }

        public void RateUsSetRate(int rate)
        {
            global::AppMetrica.Instance.ReportEvent(EVENT_RATEUSSETRATE, new Dictionary<string, object>()
            {
                {"rate", rate},
            });
        }

        /// <summary>
        /// Shared by OpenView and OpenStarterpack; the key says what kind of thing was opened.
        /// </summary>
        private void Open(string key, string viewName)
        {
            global::AppMetrica.Instance.ReportEvent(EVENT_OPEN, new Dictionary<string, object>()
            {
                { key, viewName }
            });
        }

        public void OpenView(string viewName)
        {
            Open("view", viewName);
        }

        public void TakeDailyBonus(int day)
        {
            global::AppMetrica.Instance.ReportEvent(EVENT_TAKEDAILYBONUS, new Dictionary<string, object>
            {
                { "current_day", day }
            });
        }

        public void TakeDailyBonusFailed(int currentDay, double offsetServerTime, double timeNextReward)
        {
            // Sends the day and both timing values as given, with no conversion.
            global::AppMetrica.Instance.ReportEvent(EVENT_TAKEDAILYBONUSFAILED, new Dictionary<string, object>
            {
                {"current_day", currentDay},
                {"offset_time", offsetServerTime},
                {"time_to_reward", timeNextReward}
            });
        }

        public void OpenStarterpack(string key)
        {
            Open("starterpack", key);
        }

        public void PurchaseKnife(KnifeRarity rarity, string item)
        {
            // Nested dictionary mapping the rarity key to the item, so reports group purchases by
            // rarity under "knife".
            var knifeParam = new Dictionary<string, object>()
            {
                {KnifeUtils.GetRarityKey(rarity), item}
            };
            global::AppMetrica.Instance.ReportEvent(EVENT_PURCHASETICKETS, new Dictionary<string, object>()
            {
                {"knife", knifeParam}
            });
        }

        public void KnifeUnlocked(string item)
        {
            global::AppMetrica.Instance.ReportEvent(EVENT_KNIFEUNLOCKED, new Dictionary<string, object>()
            {
                {"knife", item}
            });
        }

        public void PurchaseTicket(string item)
        {
            global::AppMetrica.Instance.ReportEvent(EVENT_PURCHASE, new Dictionary<string, object>
            {
                {"ticket", item}
            });
        }

        /// <summary>
        /// The gold argument is not sent; only the location is.
        /// </summary>
        public void WatchGameDoubleRewardedAd(int gold)
        {
            ReportRewardedAd("gameDoubleReward");
        }

        public void WatchGameRewardedAd(int gold)
        {
            ReportRewardedAd("game");
        }

        public void WatchRouletteRewardedAd()
        {
            ReportRewardedAd("roulette");
        }

        public void WatchInterstitialAdGame()
        {
            ReportInterstitialAd("game");
        }

        public void WatchInterstitialAdAtStart()
        {
            ReportInterstitialAd("atStart");
        }

        public void WatchDailyBonusRewardedAd()
        {
            ReportRewardedAd("dailybonus");
        }

        public void WatchCollectionRewardedAd(string item)
        {
            // Unlike ReportRewardedAd, the "rewarded" value here is a nested dictionary naming the
            // collection rather than a location string.
            var collectionParams = new Dictionary<string, object>()
            {
                {"collection", item}
            };
            global::AppMetrica.Instance.ReportEvent(EVENT_WATCHAD, new Dictionary<string, object>()
            {
                {"rewarded", collectionParams}
            });
        }

        /// <summary>
        /// Interstitial and rewarded ads share the WatchAd event and differ only in this parameter
        /// key.
        /// </summary>
        private void ReportInterstitialAd(string location)
        {
            global::AppMetrica.Instance.ReportEvent(EVENT_WATCHAD, new Dictionary<string, object>()
            {
                {"interstitial", location}
            });
        }

        private void ReportRewardedAd(string location)
        {
            global::AppMetrica.Instance.ReportEvent(EVENT_WATCHAD, new Dictionary<string, object>()
            {
                {"rewarded", location}
            });
        }

        public void SpinRouletteTicket()
        {
            // Always reports a count of 1 under "ticket".
            global::AppMetrica.Instance.ReportEvent(EVENT_SPINROULETTE, new Dictionary<string, object>()
            {
                {"ticket", 1}
            });
        }

        public void SpinRouletteGold(int gold)
        {
            global::AppMetrica.Instance.ReportEvent(EVENT_SPINROULETTE, new Dictionary<string, object>()
            {
                {"gold", gold}
            });
        }

        public void GameOver(int flips)
        {
            global::AppMetrica.Instance.ReportEvent(EVENT_GAMEOVER, new Dictionary<string, object>()
            {
                {"flips", flips}
            });
        }

        public void WatchGameContinueAfterFail()
        {
            ReportRewardedAd("continueAfterFail");
        }

        public void WatchQuestSkip()
        {
            ReportRewardedAd("questSkip");
        }

        public void RouletteWinKnife(KnifeRarity rarity, string item)
        {
            var knifeParam = new Dictionary<string, object>()
            {
                {KnifeUtils.GetRarityKey(rarity), item}
            };
            // Same nested rarity-to-item scheme as PurchaseKnife, under the GrabRouletteAward
            // event.
            global::AppMetrica.Instance.ReportEvent(EVENT_GRABROULETTEAWARD, new Dictionary<string, object>()
            {
                {"knife", knifeParam}
            });
        }

        public void GrabCollectionReward(string item)
        {
            global::AppMetrica.Instance.ReportEvent(EVENT_GRABSETAWARD, new Dictionary<string, object>()
            {
                {"set", item}
            });
        }

        public void GrabHourBonus()
        {
            global::AppMetrica.Instance.ReportEvent(EVENT_GRABHOURBONUS);
        }

        public void OpenStore()
        {
            global::AppMetrica.Instance.ReportEvent(EVENT_OPENSTORE);
        }

        public void OpenRouletteChest(string awardKey)
        {
            // Uses the GrabChest event, with the award key stored under "Roulette".
            global::AppMetrica.Instance.ReportEvent(EVENT_GRABCHEST, new Dictionary<string, object>()
            {
                {"Roulette", awardKey}
            });
        }
    }
}
