namespace Assets.game.logic.playground.common
{
    /// <summary>The outcome of a good landing.</summary>
    public class ThrowInfo
    {
        /// <summary>Points gained by this throw.</summary>
        public readonly int score;
        /// <summary>Perfect landings in a row, this one included; 0 when this one was not perfect.</summary>
        public readonly int perfectRow;
        /// <summary>Index of the score step reached by this throw, -1 when none.</summary>
        public readonly int extraStep;
        public readonly int flipsGold;
        public readonly int perfectGold;
        public readonly int extraStepGold;
        public readonly SkillType skill;
        public readonly int skillGold;

        public ThrowInfo(int score, int perfectRow, int extraStep, int flipsGold, int perfectGold, int extraStepGold, SkillType skill, int skillGold)
        {
            this.score = score;
            this.perfectRow = perfectRow;
            this.extraStep = extraStep;
            this.flipsGold = flipsGold;
            this.perfectGold = perfectGold;
            this.extraStepGold = extraStepGold;
            this.skill = skill;
            this.skillGold = skillGold;
        }
    }

    /// <summary>The outcome of a bad landing.</summary>
    public class FailInfo
    {
        /// <summary>The knife nearly landed.</summary>
        public readonly bool soCloseFlip;

        public FailInfo(bool soCloseFlip)
        {
            this.soCloseFlip = soCloseFlip;
        }
    }
}
