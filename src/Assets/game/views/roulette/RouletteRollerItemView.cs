/*
 * Renders one roller cell as either a knife on a rarity background or a gold or ticket amount. It
 * also exposes the cell's vertical position and height, which RouletteRollerView uses to lay out
 * and scroll its cells.
 */
using CodeWriter.Unity;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Assets.game.views.roulette {
    public sealed class RouletteRollerItemView : LegacyUIView<IRouletteRollerItemModel> {
        public TMP_Text m_amountText;
        public Image m_knifeImage;
        public Image m_goldImage;
        public Image m_ticketImage;
        public ImageSet m_backgroundImageSet;

        public float position {
            get {
                return rectTransform.anchoredPosition.y;
            }
            set {
                // Setting position also resets x to 0.
                rectTransform.anchoredPosition = Vector2.up * value;
            }
        }

        public float height {
            get {
                return rectTransform.sizeDelta.y;
            }
        }

        protected override void Render() {
            var type = model.type.value;
            var knife = type == "knife";
            var gold = type == "gold";
            var ticket = type == "ticket";
            // The amount text is shown for both currency types.
            var text = gold || ticket;

            m_knifeImage.gameObject.SetActive(knife);
            m_amountText.gameObject.SetActive(text);
            m_goldImage.gameObject.SetActive(gold);
            m_ticketImage.gameObject.SetActive(ticket);

            // Any type other than knife, gold or ticket hides all four elements and leaves the
            // background as it was.
            if (knife) {
                m_backgroundImageSet.SetImage(model.knifeRarity.value);
                m_knifeImage.sprite = model.knifeSprite.value;
            } else if (text) {
                m_backgroundImageSet.SetImage("default");
                m_amountText.text = model.amount.value;
            }
        }
    }
}
