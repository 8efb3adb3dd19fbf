// Stands in for the framework's UI animation assets (CodeWriter.Tweening.Unity): a fade and scale of a view's CanvasGroup and RectTransform.
using UnityEngine;

namespace CodeWriter.Tweening.Unity
{
    public interface IUIAnimationInjector
    {
        Object GetInjection<T>(string name) where T : Object;
    }

    public class UIAnimationAsset : ScriptableObject
    {
        [SerializeField] float m_duration = 0.25f;
        [SerializeField] EasingType m_easing;
        [SerializeField] float m_alphaFrom = 1;
        [SerializeField] float m_alphaTo = 1;
        [SerializeField] Vector3 m_scaleFrom = Vector3.one;
        [SerializeField] Vector3 m_scaleTo = Vector3.one;

        public TweenBase CreateTween(IUIAnimationInjector injector)
        {
            var ease = m_easing.GetEase();
            var group = injector.GetInjection<CanvasGroup>("canvasGroup") as CanvasGroup;
            var rect = injector.GetInjection<RectTransform>("rectTransform") as RectTransform;
            var tween = Tween.parallel();
            if (group != null)
                tween.Add(Tween.fromTo(m_alphaFrom, m_alphaTo, m_duration, ease, a => group.alpha = a));
            if (rect != null)
                tween.Add(Tween.scaleFromTo(rect, m_scaleFrom, m_scaleTo, m_duration, ease));
            tween.Add(Tween.delay(m_duration));
            return tween;
        }
    }

    public class UIAnimation : MonoBehaviour, IUIAnimationInjector
    {
        [SerializeField] UIAnimationAsset m_animation;
        // the clip's closing animation event: a method of the animated view, called when the animation ends
        [SerializeField] string m_completeMessage;

        TweenBase m_tween = Tween.idle();

        public void Play()
        {
            m_tween.Cancel();
            if (m_animation == null)
                return;
            m_tween = m_animation.CreateTween(this);
            if (!string.IsNullOrEmpty(m_completeMessage))
                m_tween.externComplete = () => SendMessageUpwards(m_completeMessage);
            gameObject.StartTween(m_tween);
        }

        public Object GetInjection<T>(string name) where T : Object
        {
            return GetComponent(typeof(T));
        }
    }
}
