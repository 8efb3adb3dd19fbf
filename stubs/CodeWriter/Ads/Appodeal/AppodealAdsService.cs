// Stands in for the Appodeal ads SDK (CodeWriter.Ads.Appodeal): an ad becomes ready a short while after caching and completes once shown; a shown rewarded ad caches the next one; nothing is displayed.
using System;
using CodeWriter.Async;

namespace CodeWriter.Ads.Appodeal
{
    public class AppodealAdsService : IAdsService
    {
        const float LoadSeconds = 0.5f;
        const float ShowSeconds = 0.5f;

        bool m_interstitialLoading;
        bool m_rewardedLoading;

        /// <summary>
        /// appKey and isTest are ignored, so no SDK starts here, whereas Appodeal needs its app key
        /// to initialise.
        /// </summary>
        public AppodealAdsService(string appKey, bool isTest)
        {
        }

        public bool isInterstitialAdAvailable { get; private set; }
        public bool isRewardedAdAvailable { get; private set; }
        public bool isRewardedAdLoading { get { return m_rewardedLoading; } }

        public void CacheInterstitial()
        {
            if (isInterstitialAdAvailable || m_interstitialLoading)
                return;
            m_interstitialLoading = true;
            // Loading here always succeeds after half a second; real ad loads can fail.
            Timer.Delayed(LoadSeconds, () => {
                m_interstitialLoading = false;
                isInterstitialAdAvailable = true;
            });
        }

        public void CacheRewarded()
        {
            if (isRewardedAdAvailable || m_rewardedLoading)
                return;
            m_rewardedLoading = true;
            Timer.Delayed(LoadSeconds, () => {
                m_rewardedLoading = false;
                isRewardedAdAvailable = true;
            });
        }

        public void ShowBanner()
        {
        }

        public void HideBanner(bool force)
        {
        }

        public Future ShowInterstitialAd()
        {
            return Future.Run(() => {
                if (!isInterstitialAdAvailable)
                    throw new InvalidOperationException("No interstitial ad loaded");
                isInterstitialAdAvailable = false;
                return Future.Delayed(ShowSeconds);
            });
        }

        public Future ShowRewardedAd()
        {
            return Future.Run(() => {
                if (!isRewardedAdAvailable)
                    throw new InvalidOperationException("No rewarded ad loaded");
                isRewardedAdAvailable = false;
                CacheRewarded();
                return Future.Delayed(ShowSeconds);
            });
        }
    }
}
