/*
 * String keys for quest rules, grouped as properties, tags and filters. Each value is its member
 * name in lower camel case, so GameLosses is "gameLosses" and EndOfGame is "endOfGame".
 */
namespace Assets.game
{
    public static class QuestDefines
    {
        public static class Properties
        {
            public const string Gold = "gold";
            public const string Flips = "flips";
            public const string Score = "score";
            public const string GameLosses = "gameLosses";
        }

        public static class Tags
        {
            public const string EndOfSingleSpeedFlipsRow = "endOfSingleSpeedFlipsRow";
            public const string EndOfPerfectFlipsRow = "endOfPerfectFlipsRow";
            public const string EndOfGame = "endOfGame";
        }

        public static class Filters
        {
            /// <summary>
            /// The four speed filters follow the four KnifeMode names, and SoCloseFlip follows
            /// FailInfo.soCloseFlip.
            /// </summary>
            public const string PerfectFlip = "perfectFlip";
            public const string SlowSpeed = "slowSpeed";
            public const string NormalSpeed = "normalSpeed";
            public const string FastSpeed = "fastSpeed";
            public const string VeryFastSpeed = "veryFastSpeed";
            public const string SoCloseFlip = "soCloseFlip";
        }
    }
}
