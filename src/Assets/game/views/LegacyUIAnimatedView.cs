/*
 * Adds animated show and hide to the base view, switching the GameObject's active state around
 * tweens built from serialized animation assets. Each asset gets this view as its injector, so it
 * can pull the serialized RectTransform or CanvasGroup through GetInjection. Show and Hide raise
 * m_onShown before any animation and share one tween slot.
 */
using System;
using CodeWriter.Async;
using CodeWriter.Tweening;
using CodeWriter.Tweening.Unity;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.game.views
{
  public abstract class LegacyUIAnimatedView<TModel> : LegacyUIView<TModel>, IAnimatedView, IUIAnimationInjector
  {
    [HeaderAttribute("Animation")]
    [SerializeField] RectTransform m_rectTransform;
    [SerializeField] CanvasGroup m_canvasGroup;
    [SerializeField] UIAnimationAsset m_showAnimation;
    [SerializeField] UIAnimationAsset m_hideAnimation;
    [SerializeField] UnityBoolEvent m_onShown;

    /// <summary>
    /// Tween slot shared by Show and Hide, passed by ref so StartTweenAsFuture can update it.
    /// </summary>
    TweenBase m_tween;

    public virtual Future Show()
    {
      m_onShown.Invoke(true);
      if (m_showAnimation == null)
        return Future.Sync(() => gameObject.SetActive(true));

      var tween = m_showAnimation.CreateTween(this);
      // Show activates the object when its tween starts, and Hide deactivates only on completion,
      // so each animation plays while the object is visible.
      tween.externStart = () => gameObject.SetActive(true);
      return gameObject.StartTweenAsFuture(tween, ref m_tween);
    }

    public virtual Future Hide()
    {
      m_onShown.Invoke(false);
      if (m_hideAnimation == null)
        return Future.Sync(() => gameObject.SetActive(false));

      var tween = m_hideAnimation.CreateTween(this);
      tween.externComplete = () => gameObject.SetActive(false);
      return gameObject.StartTweenAsFuture(tween, ref m_tween);
    }

    /// <summary>
    /// Resolves by requested type only: the name appears only in the error message, and any type
    /// other than RectTransform or CanvasGroup throws.
    /// </summary>
    public UnityEngine.Object GetInjection<T>(string name) where T : UnityEngine.Object
    {
      var type = typeof(T);
      if (type == typeof(RectTransform))
        return m_rectTransform;
      if (type == typeof(CanvasGroup))
        return m_canvasGroup;
      throw new ArgumentException("Injection with name " + name + " of type " + typeof(T).Name + " not found");
    }
  }
}
