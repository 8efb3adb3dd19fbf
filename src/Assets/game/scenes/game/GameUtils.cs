using Assets.game.model.knife;

namespace Assets.game.scenes.game {
    static class GameUtils {
        /// <summary>
        /// Starting-mode priority, first match wins. If the knife has none of these modes,
        /// Array.Find returns default(KnifeMode).
        /// </summary>
        private static readonly KnifeMode[] m_preferredModeOrder = {
            KnifeMode.Normal,
            KnifeMode.Slow,
            KnifeMode.Fast,
            KnifeMode.VeryFast
        };

        /// <summary>
        /// Отдает игровой режим, в котором должен стартовать нож по-умолчанию
        /// </summary>
        public static KnifeMode GetPreferredMode(KnifeDef knifeDef) {
            // Если у ножа есть нужный режим, то ставим его
            return System.Array.Find(m_preferredModeOrder, m => System.Array.IndexOf(knifeDef.modes, m) != -1);
        }
    }
}
