/*
 * Rating dialog: star buttons write a star count into the model, and Render lights the matching
 * star image sets and enables the rate button once any star is chosen.
 */
using CodeWriter.Tweening;
using UnityEngine.UI;

namespace Assets.game.views.rateUs
{
    public sealed class RateUsView : LegacyUIAnimatedView<RateUsViewModel>
    {
        public Button m_rateUsButton;
        public Button m_cancelButton;
        public Button[] m_starButtons;
        public ImageSet[] m_starSets;

        protected override void Awake()
        {
            base.Awake();
            m_rateUsButton.onClick.AddListener(() => model.onRateUsClick.TryInvoke());
            m_cancelButton.onClick.AddListener(() => model.onCancel.TryInvoke());
            for (int i = 0; i < m_starButtons.Length; i++)
            {
                // Copied per iteration so each listener keeps its own count: button 0 sets 1 star.
                var star = i + 1;
                m_starButtons[i].onClick.AddListener(() => model.stars.value = star);
            }
        }

        protected override void Render()
        {
            base.Render();
            // Null counts as zero stars. For example, 3 stars gives 2, so sets 0 to 2 show on and
            // the rest off; null gives -1, which leaves all stars off and the rate button
            // disabled.
            var selectedStars = (model.stars.value ?? 0) - 1;
            for (int i = 0; i < m_starSets.Length; i++)
            {
                m_starSets[i].SetImage(i <= selectedStars ? "on" : "off");
            }
            m_rateUsButton.interactable = (selectedStars != -1);
        }
    }
}
