// Stands in for the framework's easing functions (CodeWriter.Tweening.Easings, EasingType, EasingsUtils).
using UnityEngine;

namespace CodeWriter.Tweening
{
    public delegate float TweenEase(float t);

    public enum EasingType
    {
        Linear,
        OutSine,
        OutBackSafe
    }

    public static class Easings
    {
        public static float Linear(float t)
        {
            return t;
        }

        public static float SineEaseOut(float t)
        {
            return Mathf.Sin(t * Mathf.PI / 2);
        }

        public static float BackEaseOut(float t)
        {
            const float s = 1.70158f;
            t -= 1;
            return t * t * ((s + 1) * t + s) + 1;
        }
    }

    public static class EasingsUtils
    {
        public static float Lerp(float a, float b, float t, TweenEase ease)
        {
            return Mathf.LerpUnclamped(a, b, ease != null ? ease(t) : t);
        }

        public static TweenEase GetEase(this EasingType type)
        {
            switch (type)
            {
                case EasingType.OutSine: return Easings.SineEaseOut;
                case EasingType.OutBackSafe: return t => Mathf.Min(Easings.BackEaseOut(t), 1);
                default: return Easings.Linear;
            }
        }
    }
}
