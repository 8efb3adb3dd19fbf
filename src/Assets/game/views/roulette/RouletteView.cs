/*
 * Top-level roulette screen: it binds the roller and skinner box subviews to the model's child
 * models on activation and clears them on deactivation. Render copies fees and button states from
 * the model and switches the ad button's sprites according to canAdsRoll. The two play buttons
 * forward their clicks to the model.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.roulette {
    public sealed class RouletteView : LegacyUIAnimatedView<IRouletteModel> {
        public RouletteSkinnerBoxView m_skinnerBox;
        public RouletteRollerView m_roller;
        public TMP_Text m_ticketFeeText;
        public TMP_Text m_goldFeeText;
        public Button m_playTicketButton;
        public Button m_playGoldButton;
        public RouletteAdButtonSpriteSwap m_adButtonSpriteSwap;

        public RouletteSkinnerBoxView skinnerBox {
            get {
                return m_skinnerBox;
            }
        }

        protected override void Awake() {
            base.Awake();
            // Listeners are added once in Awake and read the current model at click time.
            m_playTicketButton.onClick.AddListener(OnPlayTicketClick);
            m_playGoldButton.onClick.AddListener(OnPlayGoldClick);
        }

        protected override void Activate() {
            m_roller.SetModel(model.roller);
            m_skinnerBox.SetModel(model.skinnerBox);
        }

        protected override void Deactivate() {
            m_roller.ResetModel();
            m_skinnerBox.ResetModel();
        }

        protected override void Render() {
            m_goldFeeText.text = model.goldFee.value;
            m_ticketFeeText.text = model.ticketFee.value;
            m_playGoldButton.interactable = model.goldRollInteractable.value;
            m_playTicketButton.interactable = model.ticketRollInteractable.value;
            // Swap returns early on an unchanged value, so repeated renders keep the saved default
            // sprites.
            m_adButtonSpriteSwap.Swap(model.canAdsRoll.value);
        }

        private void OnPlayTicketClick() {
            model.OnTicketPlay();
        }

        private void OnPlayGoldClick() {
            model.OnGoldPlay();
        }
    }
}
