/*
 * Shows the bonus time left and a grab button, and fires the ready and locked events with opposite
 * flags only when the ready state changes between renders.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

namespace Assets.game.views.mainMenu
{
  public class MainMenuBonusView : LegacyUIView<IMainMenuBonusViewModel>
  {
    public Button m_button;
    public TMP_Text m_timeLeftText;

    [HeaderAttribute("Events")]
    public UnityBoolEvent m_onReady;
    public UnityBoolEvent m_onLocked;

    /// <summary>
    /// Null until the first render, so the first render always fires both events.
    /// </summary>
    bool? m_prevReady;

    protected override void Awake()
    {
      base.Awake();
      m_button.onClick.AddListener(() => model.OnGrab());
    }

    protected override void Render()
    {
      base.Render();
      m_timeLeftText.text = model.timeLeft.value;

      var ready = model.ready.value;
      if (!m_prevReady.HasValue || m_prevReady.Value != ready)
      {
        m_prevReady = ready;
        if (ready)
        {
          m_onReady.Invoke(true);
          m_onLocked.Invoke(false);
        }
        else
        {
          m_onReady.Invoke(false);
          m_onLocked.Invoke(true);
        }
      }
    }
  }
}
