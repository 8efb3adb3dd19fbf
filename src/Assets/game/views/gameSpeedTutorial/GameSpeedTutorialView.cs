/*
 * Shows a tutorial with one indicator object per game speed, activating only the one matching a
 * one-based speed number.
 */
using CodeWriter.Async;

namespace Assets.game.views.gameSpeedTutorial
{
    public sealed class GameSpeedTutorialView : LegacyUIAnimatedView<IGameSpeedTutorialModel>
    {
        public UnityEngine.GameObject[] m_speeds;

        public void SetSpeed(int speedNum)
        {
            for (int i = 0; i < m_speeds.Length; i++)
            {
                // Example: speedNum 2 shows m_speeds[1]; 0 hides all.
                m_speeds[i].SetActive(speedNum == i + 1);
            }
        }
    }
}
