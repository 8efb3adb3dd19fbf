using UnityEngine;

namespace Assets.game.views
{
  // Fits a screen-sized rect to a part of the screen: scale is the fraction of its designed size,
  // position shift is measured in its own (scaled) size.
  public sealed class ScreenSizeFilter : MonoBehaviour
  {
    RectTransform m_rect;
    Vector2 m_size;
    Vector2 m_position;
    Vector2 m_scale = Vector2.one;
    Vector2 m_shift;

    public void SetScale(Vector2 scale)
    {
      m_scale = scale;
      Apply();
    }

    public void SetPositionShift(Vector2 shift)
    {
      m_shift = shift;
      Apply();
    }

    void Apply()
    {
      // The designed size and position are captured once, on the first Apply. Later calls scale
      // from them instead of compounding. For example, 100x200 with scale (0.5, 1) and shift (1,
      // 0) gives 50x200, moved right by 50.
      if (m_rect == null)
      {
        m_rect = (RectTransform)transform;
        m_size = m_rect.sizeDelta;
        m_position = m_rect.anchoredPosition;
      }
      var size = Vector2.Scale(m_size, m_scale);
      m_rect.sizeDelta = size;
      m_rect.anchoredPosition = m_position + Vector2.Scale(m_shift, size);
    }
  }
}
