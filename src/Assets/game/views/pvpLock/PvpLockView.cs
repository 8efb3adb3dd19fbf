/*
 * Shows the PvP lock message and forwards its button click to the model's OnCloseClick, reading
 * model at click time.
 */
using TMPro;
using UnityEngine.UI;

namespace Assets.game.views.pvpLock
{
  public sealed class PvpLockView : LegacyUIAnimatedView<IPvpLockModel>
  {
    public TMP_Text m_text;
    public Button m_button;

    protected override void Awake()
    {
      base.Awake();
      m_button.onClick.AddListener(() => model.OnCloseClick());
    }

    protected override void Render()
    {
      base.Render();
      m_text.text = model.text.value;
    }
  }
}
