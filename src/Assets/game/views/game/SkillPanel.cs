/*
 * SkillPanelView shows a skill icon while the model's icon atom holds a sprite and hides the root
 * when it is null. A button press goes to the model's OnClick, which calls the delegate given at
 * construction. OnSkillUsed raises a UnityEvent for effects wired in the scene, and
 * skillWorldPosition gives those effects the marker's world position.
 */
using System;
using Assets.utils;
using CodeWriter.Async;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.game.views.game
{
    public sealed class SkillPanelView : LegacyUIView<ISkillPanel>
    {
        public GameObject m_skillRoot;
        public Image m_skillImage;
        public Transform m_skillPoint;
        public Button m_skillButton;
        public UnityEvent m_onSkill = new UnityEvent();

        /// <summary>
        /// Converting the Transform position to Vector2 drops its z component.
        /// </summary>
        public Vector2 skillWorldPosition
        {
            get { return m_skillPoint.position; }
        }

        protected override void Awake()
        {
            base.Awake();
            // The lambda reads model at click time, so it reaches whichever model is bound when
            // the button is pressed.
            m_skillButton.onClick.AddListener(() => { model.OnClick(); });
        }

        protected override void Render()
        {
            base.Render();

            var skillIcon = model.icon.value;

            var showSkill = skillIcon != null;
            // SetActive is called only when visibility actually changes.
            if (showSkill != m_skillRoot.activeSelf)
            {
                m_skillRoot.SetActive(showSkill);
            }

            if (showSkill)
            {
                // The sprite is not cleared when the skill is hidden, so the last icon reappears
                // until a new one is assigned.
                m_skillImage.sprite = skillIcon;
            }
        }

        public void OnSkillUsed()
        {
            m_onSkill.Invoke();
        }
    }

    public class SkillPanel : ISkillPanel
    {
        public SkillPanel(
            IAtom<Sprite> icon,
            Action onClick)
        {
            this.icon = icon;
            this.onClick = onClick;
        }

        public IAtom<Sprite> icon { get; private set; }

        public Action onClick { get; private set; }

        public void OnClick()
        {
            // A null onClick makes the click do nothing.
            onClick?.Invoke();
        }
    }
}
