/*
 * Holds the game's shared constants: notification ids, tutorial keys, leaderboard ids, audio
 * names, service lookup names, system resource paths, config file names, UI prefab paths and audio
 * tags. The Audio, Config and UI classes register their values through small helpers while their
 * static fields initialize, which fills a list per class in declaration order. Those lists can
 * then be walked without naming each constant. Because registration happens in field initializers,
 * the textual order of fields inside these classes matters.
 */
using System.Collections.Generic;
using CodeWriter.Unity;
using Assets.game.model.knife;
using Assets.game.model.level;

namespace Assets.game
{
    public static class Defines
    {
        /// <summary>
        /// Integer ids for notification kinds: ads bonus is 1 and week bonus is 2.
        /// </summary>
        public static class Notification
        {
            public static int AdsBonusId = 1;
            public static int WeekBonusId = 2;
        }

        /// <summary>
        /// Tutorial keys; code compares the string values, not the field names, and several values
        /// differ from their field names.
        /// </summary>
        public static class Tutorial
        {
            public static string Game = "game2";
            public static string GameGetGift = "gameGetGift";
            public static string GameSpeed = "gameSpeed";
            public static string RouletteAds = "rouletteAds";

            public static string SocialLogin = "socialLogin";

            public static string SpinRoulette = "openRoulette";

            public static string GrabKnifeSet = "grabKnifeSet";

            public static string SocialConnect = "socialConnect";
        }

        /// <summary>
        /// Leaderboard ids whose values match their field names exactly.
        /// </summary>
        public static class Leaderboards
        {
            public static string Score = "Score";
            public static string ScoreByKM1 = "ScoreByKM1";
            public static string ScoreByKM2 = "ScoreByKM2";
            public static string ScoreByKM3 = "ScoreByKM3";
            public static string ScoreByKM4 = "ScoreByKM4";
        }
        
		public static class Audio
		{
			/// <summary>
			/// Adds the prefixed path to PATHS but returns the bare name. For example,
			/// Reg("MenuTheme") stores "Audios/MenuTheme" in PATHS and assigns "MenuTheme" to the
			/// field.
			/// </summary>
			static string Reg(string name)
			{
				PATHS.Add("Audios/" + name);
				return name;
			}

			/// <summary>
			/// Static field initializers run top to bottom, so this list exists before the Reg
			/// calls below run. Moving it under them would make Reg hit a null list during type
			/// initialization.
			/// </summary>
			public static List<string> PATHS = new List<string>();

            public static string MENU_THEME = Reg("MenuTheme");
            public static string GAME_THEME = Reg("GameTheme");
            public static string ROULETTE_THEME = Reg("RouletteTheme");

            public static string STORE_GRAB = Reg("StoreGrab");

			public static string KNIFE_FLY_SLOW = Reg("KnifeFlySlow");
			public static string KNIFE_FLY_NORMAL = Reg("KnifeFlyNormal");
			public static string KNIFE_FLY_FAST = Reg("KnifeFlyFast");
			public static string KNIFE_FLY_VERYFAST = Reg("KnifeFlyVeryFast");

			public static string KNIFE_GROUND_SUCCESS = Reg("KnifeSuccessGround");
			public static string KNIFE_GROUND_FAIL = Reg("KnifeFailGround");

			public static string KNIFE_THROW = Reg("KnifeThrow");

			public static string PERFECT_FLIP = Reg("PerfectFlip");

			public static string CURRENCY = Reg("Currency");


			/// <summary>
			/// Built from the four fly sounds after they are assigned, indexed 0 slow through 3
			/// very fast. It has to stay below them or its entries would be null.
			/// </summary>
			public static string[] KNIFE_FLY = new string[]{KNIFE_FLY_SLOW, KNIFE_FLY_NORMAL, KNIFE_FLY_FAST, KNIFE_FLY_VERYFAST};
		}

        /// <summary>
        /// Keys for named service lookups; the Switcher values pick the three roulette switchers
        /// that the spin handler resolves.
        /// </summary>
        public static class ServiceNames
        {
            public static string LocalStorage = "localstorage";
            public static string RouletteSkinnerBox = "rouletteSkinnerBox";
            public static class Switcher
            {
                public static string ROULETTE_CATEGORY = "categorySwitcher";
                public static string ROULETTE_ITEM = "itemSwitcher";
                public static string ROULETTE_KNIVES = "knivesSwitcher";
            }
        }

        /// <summary>
        /// Resource paths under system/, except the cloud build manifest, which is a bare file
        /// name.
        /// </summary>
        public static class System
        {
            public static string App = "system/AppSettings";

            public static string HockeyApp = "system/HockeyApp";
            public static string WebConfig = "system/WebConfig";
            public static string Localization = "system/Localization";
            public static string GooglePlay = "system/GooglePlay";
            public static string GameCenter = "system/GameCenter";

            public static string UnityStore = "system/UnityStore";

            public static string QuestSystem = "system/QuestSystem";

            public static string UnityCloudBuildManifest = "UnityCloudBuildManifest.json";
        }

        public static class Config
        {
            /// <summary>
            /// Appends the file name to All and returns it unchanged, so All lists every config
            /// file in declaration order.
            /// </summary>
            static string Name(string name)
            {
                All.Add(name);
                return name;
            }

			/// <summary>
			/// Declared above the Name calls so it is created before they add to it.
			/// </summary>
			public static List<string> All = new List<string>();

			public static string Settings = Name("settings.json");
			public static string Knives = Name("knives.json");
			public static string Levels = Name("levels.json");
			public static string KnifeSets = Name("knivesSets.json");
			public static string WeekBonus = Name("weekBonus.json");

            public static string Account = Name("Account.json");

            public static string Roulette = Name("roulette.json");
            public static string RouletteSkinnerBox = Name("roulette_skinnerbox.json");

            public static string Ads = Name("ads.json");
            public static string AdsAdmob = Name("ads_admob.json");
            public static string AdsTimeBonus = Name("adsTimeBonus.json");

            public static string VkPromo = Name("vkpromo.json");

            public static string Starterpack = Name("starterpack.json");
            public static string Quests = Name("quests.json");

            public static string Store = Name("Store.json");

            public static string StandaloneInputSettings = Name("StandaloneInputSettings.json");
        }

        public static class UI
        {
            /// <summary>
            /// Same registration as in Config: the prefab path goes into All and is returned
            /// unchanged.
            /// </summary>
            static string Name(string name)
            {
                All.Add(name);
                return name;
            }

			public static List<string> All = new List<string>();

			/// <summary>
			/// Assigned directly rather than through Name, so Preloader is the only path in this
			/// class left out of All.
			/// </summary>
			public static string Preloader = "prefabs/preloader";
			public static string Loader = Name("prefabs/loader");
			public static string StartVideo = Name("prefabs/startVideo");
			public static string Tutorial = Name("prefabs/tutorial");
            public static string MainMenu = Name("prefabs/mainmenu");
            public static string StoreGrab = Name("prefabs/storeGrab");
            public static string Roulette = Name("prefabs/roulette");
            public static string Collection = Name("prefabs/collection");
            public static string CollectionDetails = Name("prefabs/collection_details");
            public static string Currencies = Name("prefabs/Currencies");
            public static string Store = Name("prefabs/store");

            public static string QuestGrab = Name("prefabs/questGrab");

            public static string Game = Name("prefabs/gameplayui");
            public static string GameResult = Name("prefabs/gameresults");
            public static string ContinueAfterFail = Name("prefabs/gameContinueAfterFail");
            public static string GameTutorialTap = Name("prefabs/gametutorialTap");
            public static string GameTutorialSwipe = Name("prefabs/gametutorialSwipe");

            public static string Settings = Name("prefabs/settings");

            public static string Authors = Name("prefabs/authors");

            public static string AlertBox = Name("prefabs/AlertBox");

            public static string VkPromo = Name("prefabs/vkpromo");

            public static string VkLeaderboard = Name("prefabs/vkleaderboard");

            public static string Starterpack = Name("prefabs/starterpack");

            public static string QuestCompleted = Name("prefabs/questCompleted");
            public static string QuestNext = Name("prefabs/questNext");

            public static string RateUs = Name("prefabs/rateUs");

            public static string WeekBonus = Name("prefabs/weekBonus");

            public static string PvpView = Name("prefabs/pvpView");
            public static string Leaderboard = Name("prefabs/leaderboard");

            public static string PvpMenu = Name("prefabs/pvpMenu");
            public static string PvpSearch = Name("prefabs/pvpSearch");
            public static string PvpGame = Name("prefabs/pvpGame");

            public static string PvpLock = Name("prefabs/pvpLock");
        }

		/// <summary>
		/// Tag strings for audio groups; EFFECTS holds the singular "effect".
		/// </summary>
		public static class AudioTags
		{
			public static string MUSIC = "music";
			public static string EFFECTS = "effect";
		}
    }
}
