namespace Assets.game.logic.playground.common.behaviours.replays
{
    public enum ReplayRecordType : byte
    {
        Mode = 1,
        Throw = 2,
        Landing = 3
    }

    /// <summary>One step of a replay: a knife mode set, a throw (force) or a landing (knife rotation), at a game time.</summary>
    public struct ReplayRecord
    {
        public ReplayRecordType type;
        public float time;
        public float value;
    }
}
