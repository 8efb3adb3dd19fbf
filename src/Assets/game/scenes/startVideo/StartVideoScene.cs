/*
 * Start-video screen: when the view model raises OnStartPlayVideo, the scene polls the ads service
 * for the start interstitial. It shows the ad once ready, then opens the main menu, or opens the
 * menu after giving up.
 */
using Assets.game.logic;
using Assets.game.logic.ads;
using Assets.game.logic.analytics;
using Assets.game.views.startVideo;
using CodeWriter.Async;
using CodeWriter.Unity;

namespace Assets.game.scenes.startVideo
{
    class StartVideoScene : SingleViewScene<StartVideoView, IStartVideoViewModel>
    {
        protected readonly Ads m_ads = Locator.Resolve<Ads>();
        private readonly IAppRouter m_router = Locator.Resolve<IAppRouter>();
        protected readonly IAnalytics m_analytics = Locator.Resolve<IAnalytics>();
        public StartVideoScene()
        {
            CreateView(Defines.UI.StartVideo, CreateStartVideoViewModel());
        }
        private StartVideoViewModel CreateStartVideoViewModel()
        {
            var viewModel = new StartVideoViewModel();
            viewModel.OnStartPlayVideo += () =>
            {
                WaitForAds(9);
            };

            return viewModel;
        }

        private void WaitForAds(int secondsCounter)
        {
            // From 9 down to 1 there are nine readiness checks, one Future.Delayed(1) apart;
            // reaching 0 opens the main menu without showing an ad.
            if (secondsCounter == 0)
            {
                m_router.OpenMainMenu(SceneReferrer.Unknown);
                return;
            }

            if (m_ads.IsStartVideoInterstitialReady)
            {
                ShowFirstVideo();
            }
            else
            {
                Future.Delayed(1).Then(() =>
                {
                    WaitForAds(secondsCounter - 1);
                });
            }
        }

        private void ShowFirstVideo()
        {
            
            // Starting from Future.Value() runs the ad as a continuation; analytics and the main
            // menu follow only after it succeeds.
            Future.Value()
            .Then(m_ads.ShowStartVideoInterstitial)
            .Then(() =>
            {
                m_analytics.WatchInterstitialAdAtStart();
            })
            .Then(() =>m_router.OpenMainMenu(SceneReferrer.Unknown))
            .Catch(exc =>
            {
                // On failure the menu still opens after Future.Delayed(2), and rethrowing leaves
                // the chain faulted.
                Future.Delayed(2).Then(()=> m_router.OpenMainMenu(SceneReferrer.Unknown));

                throw exc;
            });

        }

    }
}
