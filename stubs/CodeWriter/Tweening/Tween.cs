// Stands in for the framework's tweening (CodeWriter.Tweening): tweens, sequences and parallel groups played over the frame loop by GameObject.StartTween.
using System;
using System.Collections.Generic;
using CodeWriter.Async;
using UnityEngine;

namespace CodeWriter.Tweening
{
    public enum TweenStartMode
    {
        AutoChoice,
        Resume
    }

    public abstract class TweenBase
    {
        public Action externStart;
        public Action externComplete;
        public Action externCancel;

        public bool isRunning { get; private set; }

        internal void Begin()
        {
            isRunning = true;
            if (externStart != null)
                externStart();
            OnBegin();
        }

        // Advances by dt; returns the time left over once finished, or -1 while still running.
        internal float Step(float dt)
        {
            if (!isRunning)
                return -1;
            float rest = OnStep(dt);
            if (rest < 0 || !isRunning)
                return -1;
            Finish();
            return rest;
        }

        public void Complete()
        {
            if (!isRunning)
                return;
            OnComplete();
            if (isRunning)
                Finish();
        }

        public void Cancel()
        {
            if (!isRunning)
                return;
            isRunning = false;
            OnCancel();
            if (externCancel != null)
                externCancel();
        }

        void Finish()
        {
            isRunning = false;
            if (externComplete != null)
                externComplete();
        }

        protected abstract void OnBegin();
        protected abstract float OnStep(float dt);
        protected abstract void OnComplete();
        protected virtual void OnCancel() { }
    }

    sealed class TimedTween : TweenBase
    {
        readonly float m_duration;
        readonly TweenEase m_ease;
        readonly Func<Action<float>> m_begin;
        Action<float> m_apply;
        float m_elapsed;

        public TimedTween(float duration, TweenEase ease, Func<Action<float>> begin)
        {
            m_duration = duration;
            m_ease = ease ?? Easings.Linear;
            m_begin = begin;
        }

        protected override void OnBegin()
        {
            m_elapsed = 0;
            m_apply = m_begin != null ? m_begin() : null;
        }

        protected override float OnStep(float dt)
        {
            m_elapsed += dt;
            if (m_elapsed >= m_duration)
            {
                OnComplete();
                return m_elapsed - m_duration;
            }
            if (m_apply != null)
                m_apply(m_ease(m_elapsed / m_duration));
            return -1;
        }

        protected override void OnComplete()
        {
            if (m_apply != null)
                m_apply(1);
        }
    }

    public class TweenSequence : TweenBase
    {
        readonly List<TweenBase> m_tweens = new List<TweenBase>();
        int m_index;

        public TweenSequence(TweenBase[] tweens)
        {
            m_tweens.AddRange(tweens);
        }

        public void Add(TweenBase tween)
        {
            m_tweens.Add(tween);
        }

        protected override void OnBegin()
        {
            m_index = 0;
            if (m_tweens.Count > 0)
                m_tweens[0].Begin();
        }

        protected override float OnStep(float dt)
        {
            while (m_index < m_tweens.Count)
            {
                float rest = m_tweens[m_index].Step(dt);
                if (rest < 0 || !isRunning)
                    return -1;
                dt = rest;
                if (++m_index < m_tweens.Count)
                    m_tweens[m_index].Begin();
            }
            return dt;
        }

        protected override void OnComplete()
        {
            for (; m_index < m_tweens.Count && isRunning; m_index++)
            {
                if (!m_tweens[m_index].isRunning)
                    m_tweens[m_index].Begin();
                m_tweens[m_index].Complete();
            }
        }

        protected override void OnCancel()
        {
            if (m_index < m_tweens.Count)
                m_tweens[m_index].Cancel();
        }
    }

    public class TweenParallel : TweenBase
    {
        readonly List<TweenBase> m_tweens = new List<TweenBase>();

        public TweenParallel(TweenBase[] tweens)
        {
            m_tweens.AddRange(tweens);
        }

        public void Add(TweenBase tween)
        {
            m_tweens.Add(tween);
            if (isRunning)
                tween.Begin();
        }

        protected override void OnBegin()
        {
            foreach (var tween in m_tweens.ToArray())
                tween.Begin();
        }

        protected override float OnStep(float dt)
        {
            float left = dt;
            bool running = false;
            foreach (var tween in m_tweens.ToArray())
            {
                if (!tween.isRunning)
                    continue;
                float rest = tween.Step(dt);
                if (rest < 0)
                    running = true;
                else
                    left = Math.Min(left, rest);
            }
            return running ? -1 : left;
        }

        protected override void OnComplete()
        {
            foreach (var tween in m_tweens.ToArray())
                tween.Complete();
        }

        protected override void OnCancel()
        {
            foreach (var tween in m_tweens.ToArray())
                tween.Cancel();
        }
    }

    public static class Tween
    {
        public static TweenBase idle()
        {
            return delay(0);
        }

        public static TweenBase delay(float seconds)
        {
            return new TimedTween(seconds, null, null);
        }

        public static TweenBase invoke(Action action)
        {
            return new TimedTween(0, null, () => { action(); return null; });
        }

        public static TweenSequence sequence(params TweenBase[] tweens)
        {
            return new TweenSequence(tweens);
        }

        public static TweenParallel parallel(params TweenBase[] tweens)
        {
            return new TweenParallel(tweens);
        }

        public static TweenBase scaleTo(Transform transform, Vector3 to, float duration)
        {
            return new TimedTween(duration, null, () => {
                var from = transform.localScale;
                return t => transform.localScale = Vector3.LerpUnclamped(from, to, t);
            });
        }

        public static TweenBase scaleFromTo(Transform transform, Vector3 from, Vector3 to, float duration, TweenEase ease = null)
        {
            return new TimedTween(duration, ease, () => t => transform.localScale = Vector3.LerpUnclamped(from, to, t));
        }

        public static TweenBase moveRectFromTo(RectTransform transform, Vector2 from, Vector2 to, float duration, TweenEase ease = null)
        {
            return new TimedTween(duration, ease, () => t => transform.anchoredPosition = Vector2.LerpUnclamped(from, to, t));
        }

        // The game rotates in Space.Self only.
        public static TweenBase rotateTo(Transform transform, Quaternion to, float duration, Space space)
        {
            return new TimedTween(duration, null, () => {
                var from = transform.localRotation;
                return t => transform.localRotation = Quaternion.Lerp(from, to, t);
            });
        }

        public static TweenBase fromTo(float from, float to, float duration, TweenEase ease, Action<float> update)
        {
            return new TimedTween(duration, ease, () => t => update(Mathf.LerpUnclamped(from, to, t)));
        }

        public static TweenBase fromTo(Color from, Color to, float duration, TweenEase ease, Action<Color> update)
        {
            return new TimedTween(duration, ease, () => t => update(Color.Lerp(from, to, t)));
        }

        public static TweenBase fromTo(Func<float> from, Func<float> to, float duration, TweenEase ease = null, Action<float> update = null)
        {
            return new TimedTween(duration, ease, () => {
                float a = from(), b = to();
                return t => { if (update != null) update(Mathf.LerpUnclamped(a, b, t)); };
            });
        }
    }

    public static class TweenGameObjectExtensions
    {
        static readonly List<KeyValuePair<GameObject, TweenBase>> s_running = new List<KeyValuePair<GameObject, TweenBase>>();
        static Timer s_timer;

        public static void StartTween(this GameObject go, TweenBase tween, TweenStartMode mode = TweenStartMode.AutoChoice)
        {
            if (tween.isRunning)
            {
                if (mode == TweenStartMode.Resume)
                    return;
                tween.Cancel();
            }
            s_running.RemoveAll(p => p.Value == tween);
            s_running.Add(new KeyValuePair<GameObject, TweenBase>(go, tween));
            if (s_timer == null)
                s_timer = Timer.RunPeriodic(0, Tick);
            tween.Begin();
            tween.Step(0);
        }

        // Once a frame: advances every running tween; a tween whose GameObject is destroyed is cancelled.
        static void Tick()
        {
            float dt = Time.unscaledDeltaTime;
            foreach (var pair in s_running.ToArray())
            {
                try
                {
                    if (pair.Key == null)
                        pair.Value.Cancel();
                    else
                        pair.Value.Step(dt);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    pair.Value.Cancel();
                }
            }
            s_running.RemoveAll(p => !p.Value.isRunning);
            if (s_running.Count == 0)
            {
                s_timer.Dispose();
                s_timer = null;
            }
        }
    }
}
