/*
 * An empty model interface; it declares no members.
 */
namespace Assets.game.views.gameSpeedTutorial
{
    public interface IGameSpeedTutorialModel
    {
    }
}
