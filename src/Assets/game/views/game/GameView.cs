/*
 * Binds the main game screen to its model. On activation each sub-view gets its part of the model,
 * on deactivation those bindings are reset, and each render writes the score text. The settings
 * button is hooked once in Awake and reads the model only when clicked, so it always talks to the
 * currently bound model.
 */
using TMPro;
using UnityEngine.UI;

namespace Assets.game.views.game
{
    public sealed class GameView : LegacyUIAnimatedView<IGameModel>
    {
        public GamePointerView m_pointerView;
        public SpeedsPanelView m_speedsPanelView;
        public QuestPanelView m_questPanelView;
        public EventsPanelView m_eventsPanelView;
        public SkillPanelView m_skillPanelView;
        public TMP_Text m_score;
        public Button m_settingsButton;

        /// <summary>
        /// These properties expose the sub-views so other code can reach them without going through
        /// the model.
        /// </summary>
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

        protected override void Awake()
        {
            base.Awake();

            // Registered once in Awake rather than on activation, so the listener is never added
            // twice. It reads the model at click time.
            m_settingsButton.onClick.AddListener(() =>
            {
                model.OnSettingsClick();
            });
        }

        protected override void Activate()
        {
            base.Activate();

            m_pointerView.SetModel(model.pointer);
            m_speedsPanelView.SetModel(model.speedsPanel);
            m_questPanelView.SetModel(model.questPanel);
            m_eventsPanelView.SetModel(model.eventsPanel);
            m_skillPanelView.SetModel(model.skillPanel);
        }

        protected override void Deactivate()
        {
            base.Deactivate();

            // These resets mirror the SetModel calls in Activate, so no sub-view keeps a model
            // after this screen deactivates.
            m_pointerView.ResetModel();
            m_speedsPanelView.ResetModel();
            m_questPanelView.ResetModel();
            m_eventsPanelView.ResetModel();
            m_skillPanelView.ResetModel();
        }

        protected override void Render()
        {
            base.Render();

            m_score.text = model.score.value;
        }
    }
}
