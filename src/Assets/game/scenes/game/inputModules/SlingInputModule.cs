/*
 * Turns a vertical drag into a throw. A single touch that is not on UI starts the Accelerating
 * state and records start and end points. Dragging moves the end point and recomputes force from
 * the vertical distance between the two points. Lifting the finger gives Throw if the force
 * reaches the minimum. State, points and the press flag are atoms so views can follow the drag,
 * and the press flag is derived from the state.
 */
using Assets.game.model.knife;
using CodeWriter.Async;
using System;
using UnityEngine;

namespace Assets.game.scenes.game.inputModules {
    /// <summary>
    /// Модуль ввода, работающий как рогатка.
    /// </summary>
    public class SlingInputModule : IPointerInputModule {
        private readonly float m_referenceHeight;
        private readonly float m_heightMultiplier;
        private readonly float m_minForce;
        private readonly float m_maxForce;
        private bool m_active = false;
        private Atom<InputModuleState> m_state;
        private Atom<float> m_force;
        private Atom<bool> m_isPointerPressed;
        private Atom<Vector2> m_startPoint;
        private Atom<Vector2> m_endPoint;

        //==========IInputModule================
        public IAtom<float> force01 { get; private set; }
        public IAtom<float> force { get { return m_force; } }
        public event Action<InputModuleState> stateChanged;
        public InputModuleState state => m_state.value;
        public InputModuleType type { get { return InputModuleType.Sling; } }
        //=======IPointerInputModule=============
        public IAtom<bool> isPointerPressed => m_isPointerPressed;
        public IAtom<Vector2> startPoint => m_startPoint;
        public IAtom<Vector2> endPoint => m_endPoint;
        //======================================
        public SlingInputModule(float referenceHeight, float heightMultiplier, float minForce, float maxForce) {
            m_referenceHeight = referenceHeight;
            m_heightMultiplier = heightMultiplier;
            m_minForce = minForce;
            m_maxForce = maxForce;
            // The pull returns the value written to the atom if there is one, otherwise None; the
            // two point atoms below work the same way with zero.
            m_state = Atom.New<InputModuleState>((next) => {
                return next.GetValueOrDefault(InputModuleState.None);
            }, AtomRefreshStrategy.Smart);
            // Derived from m_state, so it is true exactly while the state is Accelerating.
            m_isPointerPressed = Atom.New<bool>((next) => {
                return m_state.value == InputModuleState.Accelerating;
            }, AtomRefreshStrategy.Smart);
            m_startPoint = Atom.New<Vector2>((next) => {
                return next.GetValueOrDefault(Vector2.zero);
            }, AtomRefreshStrategy.Smart);
            m_endPoint = Atom.New<Vector2>((next) => {
                return next.GetValueOrDefault(Vector2.zero);
            }, AtomRefreshStrategy.Smart);
            m_force = Atom.Value(0f, AtomRefreshStrategy.Smart);
            force01 = Atom.Func(() => Mathf.InverseLerp(m_minForce, m_maxForce, m_force.value), AtomRefreshStrategy.Smart);
        }

        public void Update() {
            // While inactive, the state goes to None and the force to zero each frame, but the
            // start and end points keep their last values.
            if (!m_active) {
                SetState(InputModuleState.None);
                m_force.value = 0f;
                return;
            }

            InputModuleState currentState = m_state.value;
            // Once a pull has started, UI under the finger no longer cancels it, so a drag may
            // cross interface elements.
            bool ignoreUI = currentState == InputModuleState.Accelerating;
            FingerState fingerState = FingerUtils.GetFingerState(ignoreUI);
            switch (fingerState) {
                // A lost, cancelled or multi-touch finger aborts the pull and clears the force;
                // the same branch also ends a Throw state left from the previous frame.
                case FingerState.None:
                    if (currentState != InputModuleState.None)
                    {
                        m_force.value = 0f;
                        SetState(InputModuleState.None);
                    }
                    break;
                case FingerState.Down:
                    // Only a new press from the idle state starts a pull; both points begin at the
                    // press, so the starting force is zero.
                    if (currentState == InputModuleState.None)
                    {
                        SetState(InputModuleState.Accelerating);
                        // Точка начала ввода
                        m_startPoint.value = Input.mousePosition;
                        m_endPoint.value = Input.mousePosition;
                    }
                    break;
                case FingerState.Up:
                    if (currentState == InputModuleState.Accelerating)
                    {
                        // The end point is taken at release. If the force falls short, the state
                        // stays Accelerating until the finger is next reported as None.
                        m_endPoint.value = Input.mousePosition;
                        m_force.value = GetForce(m_startPoint.value, m_endPoint.value);
                        if (m_force.value >= m_minForce)
                        {
                            SetState(InputModuleState.Throw);
                            return;
                        }
                    }
                    break;
                case FingerState.Pressed:
                    // The end point follows the finger even when no pull is in progress.
                    m_endPoint.value = Input.mousePosition;
                    if (currentState == InputModuleState.Accelerating)
                    {
                        m_force.value = GetForce(m_startPoint.value, m_endPoint.value);
                    }
                    break;
            }
        }

        /// <summary>
        /// Uses a fixed divisor of 200 instead of elapsed time; e.g. reference 1000 on a 2000-pixel
        /// screen and a 600-pixel upward drag give 600 / 2 / 200 = 1.5, times the multiplier.
        /// Results below the minimum become 0 and results above the maximum become the maximum.
        /// </summary>
        private float GetForce(Vector2 startPoint, Vector2 endPoint) {
            Vector2 v = endPoint - startPoint;
            float dpiFactor = Screen.height / m_referenceHeight;
            float force = v.y / dpiFactor / 200f * m_heightMultiplier;
            if (force < m_minForce) {
                force = 0f;
            }
            if (force > m_maxForce) {
                force = m_maxForce;
            }
            return force;
        }

        public void Activate() {
            m_active = true;
        }

        public void Deactivate() {
            m_active = false;
        }

        public void SetKnifeMode(KnifeMode knifeMode) {
            // Переход на другую скорость в таком режиме не обрабатывается
        }

        /// <summary>
        /// Writes the state atom, and through it the press flag, and raises stateChanged only when
        /// the state actually changes.
        /// </summary>
        private void SetState(InputModuleState state) {
            if (m_state.value == state) {
                return;
            }

            m_state.value = state;
            if (stateChanged != null) {
                stateChanged(state);
            }
        }
    }
}
