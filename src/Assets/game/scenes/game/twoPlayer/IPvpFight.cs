/*
 * Contract for a timed two-player match: each side has player info, local game behaviours and a
 * score, with seconds left, a playing flag, and events for score changes, time changes and the
 * end.
 */
using Assets.game.logic.playground.common;

namespace Assets.game.scenes.game.twoPlayer
{
    public enum PvpFightPlayerSide
    {
        Local = 0,
        Remote = 1
    }

    public delegate void ScoreChanged(PvpFightPlayerSide playerSide, int score);
    public delegate void TimeLeftChanged(int secondsLeft);
    /// <summary>
    /// The winner is nullable, so handlers must accept an end with no side given.
    /// </summary>
    public delegate void GameEnded(PvpFightPlayerSide? winner);
    public delegate void GameStarted();

    public interface IPvpFight
    {
        PvpFightPlayerInfo localPlayerInfo { get; }
        PvpFightPlayerInfo remotePlayerInfo { get; }

        ILocalGameBehaviour[] localPlayerBehaviours { get; }
        ILocalGameBehaviour[] remotePlayerBehaviours { get; }

        int timeLeft { get; }
        bool isPlaying { get; }

        event ScoreChanged scoreChanged;
        event TimeLeftChanged timeLeftChanged;
        event GameEnded gameEnded;

        void Start();
        int GetScore(PvpFightPlayerSide playerSide);
    }
}
