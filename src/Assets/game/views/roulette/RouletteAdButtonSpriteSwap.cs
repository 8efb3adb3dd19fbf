/*
 * Swaps a button's normal and pressed sprites to an alternate pair while a flag is on, and
 * restores the sprites it saved when the flag goes off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.roulette {
    public sealed class RouletteAdButtonSpriteSwap : MonoBehaviour {
        public Button m_button;
        public Sprite m_normal;
        public Sprite m_pressed;

        bool m_state;
        Sprite m_defaultNormal;
        Sprite m_defaultPressed;

        public void Swap(bool state) {
            // Repeated calls with the same state return early, so the saved defaults are never
            // overwritten by the alternate sprites.
            if (state == m_state)
                return;
            
            m_state = state;

            if (state) {
                m_defaultNormal = m_button.image.sprite;
                m_defaultPressed = m_button.spriteState.pressedSprite;
                m_button.image.sprite = m_normal;
                // SpriteState is a struct, so it is copied, changed and then assigned back to the
                // button.
                var spriteState = m_button.spriteState;
                spriteState.pressedSprite = m_pressed;
                m_button.spriteState = spriteState;
            } else {
                m_button.image.sprite = m_defaultNormal;
                var spriteState = m_button.spriteState;
                spriteState.pressedSprite = m_defaultPressed;
                m_button.spriteState = spriteState;
            }
        }
    }
}
