/*
 * Pairs the knife name and level name describing one player of a PvP fight.
 */
namespace Assets.game.scenes.game.twoPlayer
{
    public struct PvpFightPlayerInfo
    {
        public string knife;
        public string level;

        public PvpFightPlayerInfo(string knife, string level)
        {
            this.knife = knife;
            this.level = level;
        }
    }
}
