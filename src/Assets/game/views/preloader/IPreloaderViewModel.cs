/*
 * An empty model interface with nothing declared.
 */
namespace Assets.game.views.preloader
{
    public interface IPreloaderViewModel
    {
    }
}
