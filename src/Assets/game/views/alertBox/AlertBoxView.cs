/*
 * Shows an alert box from its model: title and message text, optional positive and negative
 * buttons, and a timer indicator, with button clicks forwarded to the model's callbacks.
 */
using Assets.game.views.alertBox;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace Assets.game.views.alertBox
{
    public class AlertBoxView : LegacyUIAnimatedView<IAlertBoxModel>
    {
        public Button m_closeButton;

        [Header("Texts")]
        public TMP_Text m_title;
        public TMP_Text m_message;

        [Header("Timer")]
        public GameObject m_timerIndicator;

        [Header("Positive")]
        public GameObject m_positiveRoot;
        public Button m_positioveButton;
        public TMP_Text m_positiveText;

        [Header("Negative")]
        public GameObject m_negativeRoot;
        public Button m_negativeButton;
        public TMP_Text m_negativeText;

        protected override void Awake()
        {
            base.Awake();

            // The lambdas read model at click time, so they act on the current model rather than
            // the one present during Awake.
            m_closeButton.onClick.AddListener(() => { model.OnClose(); });
            m_positioveButton.onClick.AddListener(() => { model.positive.OnClick(); });
            m_negativeButton.onClick.AddListener(() => { model.negative.OnClick(); });
        }

        protected override void Render()
        {
            m_title.text = model.title.value;
            m_message.text = model.message.value;

            // A null positive or negative entry hides that button's whole root, and its text is
            // read only when the entry is present.
            bool hasPositive = model.positive != null;
            m_positiveRoot.SetActive(hasPositive);
            if (hasPositive)
            {
                m_positiveText.text = model.positive.text.value;
            }

            bool hasNegative = model.negative != null;
            m_negativeRoot.SetActive(hasNegative);
            if (hasNegative)
            {
                m_negativeText.text = model.negative.text.value;
            }

            // The timer atom only toggles the indicator object.
            m_timerIndicator.SetActive(model.timer.value);
        }
    }
}
