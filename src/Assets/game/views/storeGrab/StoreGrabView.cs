/*
 * Shows a grab reward as exactly one of three groups and reports the grab button's position to the
 * model on click.
 */
using CodeWriter.Unity;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Assets.game.views.storeGrab {
    public sealed class StoreGrabView : LegacyUIAnimatedView<IStoreGrabModel> {
        public TMP_Text m_title;
        public Button m_grabButton;

        public CanvasGroup m_currencyGroup;
        public ImageSet m_currencyIcon;
        public TMP_Text m_amountText;

        public CanvasGroup m_knifeGroup;
        public Image m_knifeImage;

        public CanvasGroup m_levelGroup;
        public Image m_levelPreview;

        protected override void Awake() {
            base.Awake();
            m_grabButton.onClick.AddListener(OnGrabClick);
        }

        protected override void Render() {
            m_title.text = model.title.value;

            var knifeIcon = model.knifeIcon.value;
            var levelPreview = model.levelPreview.value;
            var hasKnife = knifeIcon != null;
            var hasPreview = levelPreview != null;
            // A knife takes priority over a level preview, and currency is shown only when both
            // sprites are null.
            var hasCurrency = !hasKnife && !hasPreview;

            // Groups are hidden by alpha and raycast blocking rather than being deactivated.
            m_currencyGroup.alpha = hasCurrency ? 1 : 0;
            m_currencyGroup.blocksRaycasts = hasCurrency;
            m_knifeGroup.alpha = hasKnife ? 1 : 0;
            m_knifeGroup.blocksRaycasts = hasKnife;
            m_levelGroup.alpha = hasPreview ? 1 : 0;
            m_levelGroup.blocksRaycasts = hasPreview;

            // Only the visible group's content is refreshed; hidden groups keep their earlier
            // sprites or text.
            if (hasKnife) {
                m_knifeImage.sprite = knifeIcon;
            } else if (hasPreview) {
                m_levelPreview.sprite = levelPreview;
            } else {
                m_amountText.text = model.currencyAmount.value;
                m_currencyIcon.SetImage(model.currencyIcon.value);
            }
        }

        private void OnGrabClick() {
            // The Vector3 position converts to Vector2 here, dropping z.
            model.OnGrabClick(m_grabButton.transform.position);
        }
    }
}
