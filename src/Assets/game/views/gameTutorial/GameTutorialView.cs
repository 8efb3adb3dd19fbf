/*
 * GameTutorialView copies the tutorial text and counter atoms into labels on Render. Its Enter
 * methods fire animator triggers for each tutorial step, so the trigger strings must match the
 * parameter names in the animator controller exactly, spelling included. DisableFinger hides the
 * pointing finger, and nothing here shows it again.
 */
using CodeWriter.Async;
using TMPro;
using UnityEngine;

namespace Assets.game.views.gameTutorial
{
    public sealed class GameTutorialView : LegacyUIAnimatedView<IGameTutorialModel>
    {
        public TMP_Text m_text;
        public Animator m_animator;
        public GameObject m_finger;
        public TMP_Text m_counter;

        protected override void Render()
        {
            m_text.text = model.text.value;
            m_counter.text = model.counter.value;
        }

        public void DisableFinger()
        {
            m_finger.SetActive(false);
        }

        public void EnterSwipeState()
        {
            m_animator.SetTrigger("Swipe");
        }

        public void EnterPressAndHoldState()
        {
            m_animator.SetTrigger("PressAndHold");
        }

        public void EnterReleaseToFlipState()
        {
            m_animator.SetTrigger("ReleaseToFlip");
        }

        public void EnterGoldForFlipState()
        {
            m_animator.SetTrigger("GoldForFlip");
        }

        public void EnterMoreComperessedState()
        {
            m_animator.SetTrigger("MoreComperessed");
        }
    }
}
