/*
 * Turns a vertical swipe into a throw. A press that is not over UI records the pointer position
 * and time. A release that is also not over UI computes force from the vertical distance, scaled
 * to screen height, divided by the swipe duration. A force at or above the minimum is capped at
 * the maximum and reported as Throw for that one frame. Every other frame resets the force to zero
 * and the state to None, and an inactive module also drops any press in progress.
 */
using Assets.game.model.knife;
using CodeWriter.Async;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.game.scenes.game.inputModules {
    public class MobileInputModule : IInputModule {
        private readonly float m_referenceHeight;
        private readonly float m_heightMultiplier;
        private readonly float m_minForce;
        private readonly float m_maxForce;
        private bool m_active = false;
        private Vector2 m_touchStartPoint;
        private float m_touchStartTime;
        private float m_touchDragTime;
        private bool m_touchStarted;
        private InputModuleState m_state = InputModuleState.None;
        private readonly Atom<float> m_force = Atom.Value(0f, AtomRefreshStrategy.Smart);
        //==========IInputModule================
        public IAtom<float> force01 { get; private set; }
        public IAtom<float> force { get { return m_force; } }
        public event Action<InputModuleState> stateChanged;
        public InputModuleState state { get { return m_state; } }
        public InputModuleType type { get { return InputModuleType.Swipe; } }
        //======================================
        public MobileInputModule(float referenceHeight, float heightMultiplier, float minForce, float maxForce) {
            m_referenceHeight = referenceHeight;
            m_heightMultiplier = heightMultiplier;
            m_minForce = minForce;
            m_maxForce = maxForce;
            // Maps force into 0..1 between min and max, e.g. min 2, max 10 and force 6 give 0.5.
            force01 = Atom.Func(() => Mathf.InverseLerp(m_minForce, m_maxForce, m_force.value), AtomRefreshStrategy.Smart);
        }

        public void Update() {
            if (!m_active) {
                SetState(InputModuleState.None);
                m_force.value = 0f;
                m_touchStarted = false;
                return;
            }

            if (Input.GetMouseButtonDown(0)) {
                // A press that starts over UI is ignored until the next press.
                m_touchStarted = !IsPointerOverUI();
                if (m_touchStarted) {
                    m_touchStartPoint = Input.mousePosition;
                    m_touchStartTime = Time.unscaledTime;
                }
            } else if (Input.GetMouseButtonUp(0)) {
                if (m_touchStarted && !IsPointerOverUI()) {
                    Vector2 v = (Vector2)Input.mousePosition - m_touchStartPoint;
                    m_touchDragTime = Time.unscaledTime - m_touchStartTime;
                    float dpiFactor = Screen.height / m_referenceHeight;
                    // dpiFactor rescales pixels to the reference height, and force is distance per
                    // millisecond times the multiplier; e.g. reference 1000 on a 2000-pixel screen
                    // gives factor 2, so a 400-pixel swipe over 0.2 s gives 400 / 2 / 200 = 1,
                    // times the multiplier.
                    m_force.value = v.y / dpiFactor / (m_touchDragTime * 1000f) * m_heightMultiplier;
                    if (m_force.value >= m_minForce) {
                        m_force.value = Mathf.Min(m_force.value, m_maxForce);
                        SetState(InputModuleState.Throw);
                        return;
                    }
                }
            }
            // Reached when no release happened, the press began over UI, or the force fell short,
            // so Throw never lasts beyond one frame.
            m_force.value = 0f;
            SetState(InputModuleState.None);
        }

        public void Activate() {
            m_active = true;
        }

        public void Deactivate() {
            m_active = false;
        }

        public void SetKnifeMode(KnifeMode knifeMode) {
            // Переход на другую скорость не обрабатывается
        }

        // a touch is tested by its finger's pointer, the mouse by the parameterless check
        private static bool IsPointerOverUI() {
            return Input.touchCount > 0 ? EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId) : EventSystem.current.IsPointerOverGameObject();
        }

        /// <summary>
        /// stateChanged fires only when the state actually changes.
        /// </summary>
        private void SetState(InputModuleState state) {
            if (m_state == state) {
                return;
            }

            m_state = state;
            if (stateChanged != null) {
                stateChanged(state);
            }
        }
    }
}
