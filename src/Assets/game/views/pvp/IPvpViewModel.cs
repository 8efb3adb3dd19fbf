/*
 * Two plain integer counts, not atoms, and a close callback.
 */
namespace Assets.game.views.pvp
{
  public interface IPvpViewModel
  {
    int CollectionComplete { get; }
    int CollectionCount { get; }
    void OnClose();
  }
}
