/*
 * Displays one store entry's amount and price and forwards its buy button to the model's
 * OnBuyClick.
 */
using UnityEngine.UI;
using TMPro;

namespace Assets.game.views.store {
    public sealed class StoreItemView : LegacyUIView<IStoreItemModel> {
        public TMP_Text m_amount;
        public TMP_Text m_price;
        public Button m_buyButton;

        protected override void Awake() {
            base.Awake();
            // Registered once; reads the model at click time.
            m_buyButton.onClick.AddListener(() => model.OnBuyClick());
        }

        protected override void Render() {
            m_amount.text = model.amount.value;
            m_price.text = model.price.value;
        }
    }
}
