/*
 * One search callback and no data.
 */
namespace Assets.game.views.pvpMenu
{
  public interface IPvpMenuViewModel
  {
    void OnSearchClick();
  }
}
