/*
 * Shows the search time from the model and a localized searching text. While a model is bound,
 * that text cycles through m_searchingTemplates every m_searchingInterval. Activate starts the
 * cycle and Deactivate disposes its timer.
 */
using CodeWriter.Async;
using CodeWriter.Localization;
using TMPro;
using UnityEngine;

namespace Assets.game.views.pvpSearch
{
  public sealed class PvpSearchTimerView : LegacyUIView<IPvpSearchTimerViewModel>
  {
    public TMP_Text m_time;
    public TMP_Text m_searchingText;
    public string[] m_searchingTemplates = new[] { "{0} ", "{0} .", "{0} ..", "{0} ...", };
    public float m_searchingInterval;

    string m_searching;
    Timer m_searchingTimer;

    protected override void Activate()
    {
      base.Activate();
      m_searching = Localization.Localize("PVP_SEARCH_TEXT"); 
      // Template 0 is shown at once, so ticks start at 1 and wrap: with four templates they go 1,
      // 2, 3, 0, 1. At least one template is required.
      var index = 1;
      m_searchingTimer = Timer.RunPeriodic(m_searchingInterval, () =>
      {
        SetSearchingText(index);
        index = (index + 1) % m_searchingTemplates.Length;
      });
      SetSearchingText(0);
    }

    protected override void Deactivate()
    {
      base.Deactivate();
      m_searchingTimer.Dispose();
    }

    protected override void Render()
    {
      base.Render();
      m_time.text = model.time.value;
    }

    void SetSearchingText(int index)
    {
      var template = m_searchingTemplates[index];
      m_searchingText.text = string.Format(template, m_searching);
    }
  }
}
