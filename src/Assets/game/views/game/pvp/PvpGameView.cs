/*
 * Drives the PvP game screen. On activation it passes the model's pointer, speeds, events and
 * skill parts to the matching sub-views, resets them on deactivation, and renders the scores,
 * name, rating and time as strings. Show plays the intro animation once the base show has
 * finished. RaiseIntroCompleted reports the end of the intro back to the model.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CodeWriter.Async;
using CodeWriter.Localization;
using CodeWriter.Tweening.Unity;

namespace Assets.game.views.game.pvp
{
    public sealed class PvpGameView : LegacyUIAnimatedView<IPvpGameModel>
    {
        public GamePointerView m_pointerView;
        public SpeedsPanelView m_speedsPanelView;
        public EventsPanelView m_eventsPanelView;
        public SkillPanelView m_skillPanelView;

        [Header("Texts")]
        public TMP_Text m_leftScore;
        public TMP_Text m_rightScore;
        public TMP_Text m_leftName;
        public TMP_Text m_leftRating;
        public TMP_Text m_time;

        public UIAnimation m_introAnimation;

        public SkillPanelView skillPanel
        {
            get { return m_skillPanelView; }
        }

        public SpeedsPanelView speedsPanel
        {
            get { return m_speedsPanelView; }
        }

        public EventsPanelView eventsPanel
        {
            get { return m_eventsPanelView; }
        }

        public override Future Show()
        {
            // The intro starts only after the base Show future completes, so it never overlaps the
            // screen's own show animation.
            return base.Show().Then(() =>
            {
                m_introAnimation.Play();
            });
        }

        protected override void Activate()
        {
            base.Activate();

            m_pointerView.SetModel(model.pointer);
            m_speedsPanelView.SetModel(model.speedsPanel);
            m_eventsPanelView.SetModel(model.eventsPanel);
            m_skillPanelView.SetModel(model.skillPanel);
        }

        protected override void Deactivate()
        {
            base.Deactivate();

            m_pointerView.ResetModel();
            m_speedsPanelView.ResetModel();
            m_eventsPanelView.ResetModel();
            m_skillPanelView.ResetModel();
        }

        protected override void Render()
        {
            base.Render();

            m_leftScore.text = model.leftScore.value;
            m_rightScore.text = model.rightScore.value;
            m_leftName.text = model.leftName.value;
            m_leftRating.text = model.leftRating.value;
            m_time.text = model.time.value;
        }

        public void RaiseIntroCompleted()
        {
            // Does nothing when no model is bound, so an intro that ends after the model is reset
            // is ignored.
            if (model != null)
            {
                model.OnIntroCompleted();
            }
        }
    }
}
