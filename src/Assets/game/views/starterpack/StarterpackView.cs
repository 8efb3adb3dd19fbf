/*
 * Starter pack offer: the close and buy buttons forward to the model, and Render fills the title,
 * price, ticket count and knife icon from its atoms.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Assets.game.views.starterpack {
    public class StarterpackView : LegacyUIAnimatedView<IStarterpackViewModel> {
        public Button m_closeButton;
        public Button m_buyButton;
        public Image m_knifeImage;
        public TMP_Text m_ticketsText;
        public TMP_Text m_titleText;
        public TMP_Text m_priceText;

        protected override void Awake() {
            base.Awake();
            // Registered once; each listener reads the model at click time.
            m_closeButton.onClick.AddListener(() => model.OnCloseClick());
            m_buyButton.onClick.AddListener(() => model.OnBuyClick());
        }

        protected override void Render() {
            m_titleText.text = model.title.value;
            m_priceText.text = model.price.value;
            m_ticketsText.text = model.tickets.value;
            m_knifeImage.sprite = model.knifeIcon.value;
        }
    }
}
