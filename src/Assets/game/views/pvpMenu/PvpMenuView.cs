/*
 * Forwards the search button click to the bound model's OnSearchClick.
 */
using UnityEngine.UI;

namespace Assets.game.views.pvpMenu
{
  public sealed class PvpMenuView : LegacyUIAnimatedView<IPvpMenuViewModel>
  {
    public Button m_serchButton;

    protected override void Awake()
    {
      base.Awake();
      m_serchButton.onClick.AddListener(() => model.OnSearchClick());
    }
  }
}
