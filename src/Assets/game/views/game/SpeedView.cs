/*
 * SpeedView is one speed button, bound to a model with an active flag, an enabled flag and a click
 * delegate. Render swaps the toggle icon and moves an active button to the end of its sibling
 * order, which draws it above the others. SetOpened slides the button between the layout position
 * captured in Awake and the parent's anchor origin, fading it and its optional description at the
 * same time. SpeedModel is the plain holder that supplies those values.
 */
using System;
using Assets.utils;
using CodeWriter.Async;
using CodeWriter.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.game.views.game
{
    public sealed class SpeedView : LegacyUIView<ISpeedModel>
    {
        public CanvasGroup m_group;
        public Button m_button;
        public ImageSet m_toggleIcon;
        public TMPro.TMP_Text m_desctiption;

        public float m_disableAlpha = 0.5f;
        public float m_hideDuration = 0.2f;

        private Vector2 m_initialPosition;

        protected override void Awake()
        {
            base.Awake();
            m_button.onClick.AddListener(OnClick);
            // The position captured here is the open layout position, and SetOpened returns to it.
            // The closed position is always Vector2.zero.
            m_initialPosition = rectTransform.anchoredPosition;
        }

        protected override void Render()
        {
            var isReadonly = model.enabled.value == false;
            var isActive = model.active.value;
            m_toggleIcon.SetImage(isActive ? "normal" : "disable");

            if (isActive)
            {
                // The active speed is moved to the end of the sibling order so it is drawn on top
                // of the others while they overlap in the closed stack.
                rectTransform.SetAsLastSibling();
            }
            else
            {
                rectTransform.SetAsFirstSibling();
            }
        }

        public void SetOpened(bool open)
        {
            var isActive = model.active.value;
            var isReadonly = model.enabled.value == false;
            // Example: opening a disabled speed gives m_disableAlpha (0.5). Closing gives 1 for
            // the active speed, which stays visible as the current choice, and 0 for every other
            // speed.
            var targetAlpha = open ? (isReadonly ? m_disableAlpha : 1) : (isActive ? 1 : 0);
            var targetPos = open ? m_initialPosition : Vector2.zero;
            // Both tweens start from the current position and alpha, so a call made halfway
            // through an earlier transition continues from where that transition left the button.
            var show = Tween
                .parallel(
                    Tween.moveRectFromTo(rectTransform, rectTransform.anchoredPosition, targetPos, m_hideDuration),
                    Tween.fromTo(
                        m_group.alpha,
                        targetAlpha,
                        m_hideDuration,
                        null,
                        val => { m_group.alpha = val; }));

            // The description is optional and is faded only when assigned. It shows fully when
            // open and is hidden when closed, whatever the active state.
            if (m_desctiption)
            {
                show.Add(Tween.fromTo(
                    m_desctiption.alpha,
                    open ? 1 : 0,
                    m_hideDuration,
                    null,
                    val => { m_desctiption.alpha = val; }));
            }

            gameObject.StartTween(show);
        }

        void OnClick()
        {
            model.OnSpeedClick();
        }
    }

    public class SpeedModel : ISpeedModel
    {
        public IAtom<bool> active { get; set; }
        public IAtom<bool> enabled { get; set; }
        public Action onSpeedClick { get; set; }

        public void OnSpeedClick()
        {
            onSpeedClick.TryInvoke();
        }
    }
}
