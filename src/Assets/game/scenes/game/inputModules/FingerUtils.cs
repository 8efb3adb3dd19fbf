using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.game.scenes.game.inputModules {
    /// <summary>
    /// Статус панели.
    /// </summary>
    public enum FingerState {
        /// <summary>
        /// Нет нажатия.
        /// </summary>
        None,

        /// <summary>
        /// Нажатие пошло.
        /// </summary>
        Down,

        /// <summary>
        /// Нажатие есть.
        /// </summary>
        Pressed,

        /// <summary>
        /// Нажатие закончилось.
        /// </summary>
        Up
    }

    /// <summary>
    /// Утилиты пальца.
    /// </summary>
    public static class FingerUtils {
        /// <summary>
        /// Отдает состояние пальца.
        /// </summary>
        /// <param name="ignoreUI">Игнорировать ли пальцы, нажатые на интерфейсе.</param>
        public static FingerState GetFingerState(bool ignoreUI = false) {
            // Если больше одного пальца - ничего не работает
            if (Input.touchCount != 1) {
                // Zero touches also land here, so no touch and multi-touch both read as None.
                return FingerState.None;
            }

            // Если на UI жмут - ничего не работает
            if (!ignoreUI && EventSystem.current.IsPointerOverGameObject(0)) {
                // When ignoreUI is false, EventSystem.current must exist in the scene, since it is
                // read without a check.
                return FingerState.None;
            }

            // Распознаем состояние пальца
            switch (Input.GetTouch(0).phase) {
                case TouchPhase.Began:
                    return FingerState.Down;
                case TouchPhase.Ended:
                    return FingerState.Up;
                case TouchPhase.Canceled:
                    // A cancelled touch reads as no touch, not as Up, so it never completes a
                    // gesture.
                    return FingerState.None;
                case TouchPhase.Stationary:
                case TouchPhase.Moved:
                    return FingerState.Pressed;
                default:
                    // No other touch phase is expected. Any other value throws.
                    throw new System.InvalidProgramException();
            }
        }
    }
}
