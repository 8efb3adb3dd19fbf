/*
 * Settings and quest panel: Awake wires each button and the quality slider to model calls, and
 * Render copies the model's texts, quality and quest values into the widgets.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.settings {
    public sealed class SettingsView : LegacyUIAnimatedView<ISettingsViewModel> {
        [Header("Texts")]
        public TMP_Text m_soundText;
        public TMP_Text m_effectsText;
        public TMP_Text m_langText;
        public TMP_Text m_socialName;
        public TMP_Text m_socialText;
        public TMP_Text m_vkText;
        public TMP_Text m_versionInfoText;

        [Header("Buttons")]
        public Button m_soundButton;
        public Button m_effectsButton;
        public Button m_langButton;
        public Button m_restoreButton;
        public Button m_socialButton;
        public Button m_vkButton;
        public Button m_authorsButton;
        public Button m_homeButton;
        public Button m_resetAccountButton;

        [Header("Sliders")]
        public Slider m_qualitySlider;

        [Header("Quest")]
        public TMP_Text m_questTitle;
        public TMP_Text m_questText;
        public TMP_Text m_questNumber;
        public Slider m_questSlider;
        public Button m_skipQuestButton;

        protected override void Awake() {
            base.Awake();

            // Fixed label set once here; no model value writes it.
            m_socialName.text = "GooglePlay";

            m_soundButton.onClick.AddListener(() => model.OnSoundClick());
            m_effectsButton.onClick.AddListener(() => model.OnEffectsClick());
            m_langButton.onClick.AddListener(() => model.OnLangClick());
            m_restoreButton.onClick.AddListener(() => model.OnRestoreClick());
            m_socialButton.onClick.AddListener(() => model.OnSocialClick());
            // These three buttons are optional; Unity's object check skips wiring when a reference
            // is not assigned.
            if (m_authorsButton)
                m_authorsButton.onClick.AddListener(() => model.OnAuthorsClick());
            if (m_homeButton)
                m_homeButton.onClick.AddListener(() => model.OnHomeClick());
            if (m_resetAccountButton)
                m_resetAccountButton.onClick.AddListener(() => model.OnResetClick());

            // Slider values are rounded to the nearest integer before being stored; for example,
            // 2.6 becomes 3.
            m_qualitySlider.onValueChanged.AddListener(v => model.quality.value = Mathf.RoundToInt(v));

            m_skipQuestButton.onClick.AddListener(() => model.OnSkipQuestClick());
        }

        protected override void Render() {
            m_soundText.text = model.sound.value;
            m_effectsText.text = model.effects.value;
            m_langText.text = model.lang.value;
            m_versionInfoText.text = model.versionInfo.value;
            m_socialText.text = model.social.value;

            // Assigning a changed value raises onValueChanged, so this write also sets
            // model.quality through the listener above.
            m_qualitySlider.value = model.quality.value;

            // Quests
            m_questTitle.text = model.questTitle.value;
            m_questText.text = model.questText.value;
            m_questNumber.text = model.questNumber.value;
            m_questSlider.value = model.questProgress.value;

            // Skip button
            m_skipQuestButton.gameObject.SetActive(model.questCanClose.value);
        }
    }
}
