namespace Assets.game.logic.playground.common
{
    public enum SkillType
    {
        None,
        /// <summary>Extra gold on a perfect landing (knives.json "skill_gold").</summary>
        Gold
    }
}
