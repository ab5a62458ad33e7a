/*
 * The ad network surface AdManager drives: init once, preload reward and interstitial ads, show
 * them or a banner, and ask whether one is ready.
 */
using RenteNor.Config;

namespace RenteNor.ad
{
    public interface IAdAdapter
    {
        void init(string appID, string appKey, AdConfig config);
        void preloadRewardVideoAd(bool vertical, AdLoadListener listener);
        void preloadInterstitialAd(int width, int height, bool vertical, AdLoadListener listener);
        void showBannerAd(int width, int height, bool showAtTop, AdShowListener listener);
        void hideBanner();
        void showInterstitialAd(AdShowListener listener, string position);
        void showRewardVideo(AdShowListener listener, string position);
        bool canShowRewardAd();
        bool canShowInterstitialAd();
    }
}
