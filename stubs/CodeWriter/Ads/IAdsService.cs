// Stands in for the framework's ads service interface (CodeWriter.Ads.IAdsService).
using CodeWriter.Async;

namespace CodeWriter.Ads
{
    public interface IAdsService
    {
        bool isInterstitialAdAvailable { get; }
        bool isRewardedAdAvailable { get; }
        bool isRewardedAdLoading { get; }
        void CacheInterstitial();
        void CacheRewarded();
        void ShowBanner();
        void HideBanner(bool force);
        Future ShowInterstitialAd();
        Future ShowRewardedAd();
    }
}
