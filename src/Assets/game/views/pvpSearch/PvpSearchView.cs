/*
 * Shows the search screen and binds its timer child view to model.timer on Activate. It unbinds
 * that view on Deactivate, so the next activation can bind it again without SetModel throwing.
 * Cancel forwards to OnCancel.
 */
using UnityEngine.UI;

namespace Assets.game.views.pvpSearch
{
  public sealed class PvpSearchView : LegacyUIAnimatedView<IPvpSearchViewModel>
  {
    public PvpSearchTimerView m_timerView;
    public Button m_cancelButton;

    protected override void Awake()
    {
      base.Awake();
      m_cancelButton.onClick.AddListener(() => model.OnCancel());
    }

    protected override void Activate()
    {
      base.Activate();
      m_timerView.SetModel(model.timer);
    }

    protected override void Deactivate()
    {
      base.Deactivate();
      m_timerView.ResetModel();
    }
  }
}
