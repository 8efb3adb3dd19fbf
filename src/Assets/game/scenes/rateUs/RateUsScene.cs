/*
 * Shows a rating prompt and reports the outcome through the completer. Rating sends the chosen
 * star value, which is null if none was picked. Cancelling sends null.
 */
using CodeWriter.Async;

using Assets.game.views.rateUs;

namespace Assets.game.scenes.rateUs
{
    class RateUsScene : SingleViewScene<RateUsView, RateUsViewModel>
    {
        private Atom<int?> m_stars = Atom.Value<int?>(null, AtomRefreshStrategy.Persistent);
        private bool m_completed;

        public RateUsScene(Completer<int?> completer)
        {
            CreateView(Defines.UI.RateUs, new RateUsViewModel()
            {
                stars = m_stars,
                onRateUsClick = () =>
                {
                    m_completed = true;
                    completer.Complete(m_stars.value);
                },
                onCancel = () =>
                {
                    m_completed = true;
                    completer.Complete(null);
                }
            });
        }

        protected override void OnBack()
        {
            // The back action is ignored until one of the two buttons has completed the completer,
            // so the caller always receives a result before back can take effect.
            if (!m_completed)
            {
                return;
            }

            base.OnBack();
        }
    }
}
