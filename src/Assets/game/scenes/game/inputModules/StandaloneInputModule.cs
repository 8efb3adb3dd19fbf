/*
 * Turns a single finger press into a throw force. While active, each Update reads the finger
 * state, and holding the finger moves a 0-to-1 value back and forth along a per-mode curve; force
 * maps that value between the minimum and maximum. A press moves None to Accelerating, and a
 * release ends in None for a short tap or Dismissed otherwise, each change raising stateChanged.
 * Update must run every frame, and SetKnifeMode must be called before a press so the matching
 * settings are picked.
 */
using System;
using Assets.game.model.knife;
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.scenes.game.inputModules
{
    public class StandaloneInputModule : IInputModule
    {
        private readonly float m_minForce;
        private readonly float m_maxForce;
        private readonly StandaloneInputModuleSettings m_settings;

        private bool m_active;
        private float m_startTime;
        private KnifeMode m_currentKnifeMode;
        private StandaloneInputModuleSettings.Setting m_currentSettings;
        private InputModuleState m_state;

        private Atom<float> m_force01;

        public StandaloneInputModule(float minForce, float maxForce, StandaloneInputModuleSettings settings)
        {
            m_minForce = minForce;
            m_maxForce = maxForce;
            m_settings = settings;
            m_state = InputModuleState.None;
            m_force01 = Atom.Value(0f);
            // force is recomputed from force01, so with min 10, max 30 and force01 0.25 it reads
            // 15.
            force = Atom.Func(() => Mathf.Lerp(m_minForce, m_maxForce, force01.value));
        }

        public IAtom<float> force { get; private set; }
        public event Action<InputModuleState> stateChanged;
        #region IInputModule
        public InputModuleType type { get { return InputModuleType.Tap; } }
        public InputModuleState state { get { return m_state; } }

        public IAtom<float> force01
        {
            get
            {
                return m_force01;
            }
        }
        #endregion

        public void Update()
        {
            // While inactive, any non-None state is reset and force01 cleared, so deactivating
            // during a press drops the charge.
            if (!m_active)
            {
                if (m_state != InputModuleState.None)
                {
                    m_force01.value = 0;
                    SetState(InputModuleState.None);
                }
                return;
            }

            switch (FingerUtils.GetFingerState())
            {
                case FingerState.None:
                    if (m_state != InputModuleState.None)
                    {
                        m_force01.value = 0;
                        SetState(InputModuleState.None);
                    }
                    break;
                case FingerState.Down:
                    if (m_state == InputModuleState.None)
                    {
                        SetState(InputModuleState.Accelerating);
                        m_startTime = Time.unscaledTime;
                        // Settings are fetched once per press, so a knife mode change during a
                        // hold applies only to the next press; GetSettings throws if the mode has
                        // no entry.
                        m_currentSettings = m_settings.GetSettings(m_currentKnifeMode);
                    }
                    break;
                case FingerState.Up:
                    if (m_state == InputModuleState.Accelerating)
                    {
                        var gesture = Time.unscaledTime - m_startTime;
                        // A release before tapTime counts as a tap and returns to None; a longer
                        // hold ends in Dismissed, which is left only when the finger state reads
                        // None, and force01 keeps its last value until then.
                        SetState(gesture < m_settings.tapTime ? InputModuleState.None : InputModuleState.Dismissed);
                    }
                    break;
                case FingerState.Pressed:
                    if (m_state == InputModuleState.Accelerating)
                    {
                        var t = Time.unscaledTime - m_startTime;
                        // PingPong makes the time bounce between 0 and period, so with period 1 a
                        // hold of 1.3 s gives 0.7. The curve then maps 0.7, and the result is
                        // clamped to 0..1.
                        t = Mathf.PingPong(t, m_currentSettings.period);
                        t = m_currentSettings.curve.Evaluate(t / m_currentSettings.period);
                        t = Mathf.Clamp01(t);
                        m_force01.value = t;
                    }
                    break;
            }
        }

        public void Activate()
        {
            m_active = true;
        }

        public void Deactivate()
        {
            m_active = false;
        }

        public void SetKnifeMode(KnifeMode knifeMode)
        {
            m_currentKnifeMode = knifeMode;
        }

        /// <summary>
        /// Returns false and raises nothing when the state is unchanged, so listeners see only real
        /// transitions.
        /// </summary>
        private bool SetState(InputModuleState state)
        {
            if (m_state == state)
                return false;

            m_state = state;
            if (stateChanged != null)
                stateChanged(state);

            return true;
        }
    }
}
