// Stand-in for the AnyThink (TopOn) Unity ads SDK (AnyThinkAds.Api): ads load at once and play through when shown.
using System.Collections.Generic;

namespace AnyThinkAds.Api
{
    public interface ATSDKInitListener
    {
        void initSuccess();
        void initFail(string message);
    }

    public interface ATRewardedVideoListener
    {
        void onRewardedVideoAdLoaded(string unitId);
        void onRewardedVideoAdLoadFail(string unitId, string code, string message);
        void onRewardedVideoAdPlayStart(string unitId, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayEnd(string unitId, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayFail(string unitId, string code, string message);
        void onRewardedVideoAdPlayClosed(string unitId, bool isReward, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayClicked(string unitId, ATCallbackInfo callbackInfo);
        void onReward(string unitId, ATCallbackInfo callbackInfo);
    }

    public interface ATInterstitialAdListener
    {
        void onInterstitialAdLoad(string unitId);
        void onInterstitialAdLoadFail(string unitId, string code, string message);
        void onInterstitialAdShow(string unitId, ATCallbackInfo callbackInfo);
        void onInterstitialAdFailedToShow(string unitId);
        void onInterstitialAdClose(string unitId, ATCallbackInfo callbackInfo);
        void onInterstitialAdClick(string unitId, ATCallbackInfo callbackInfo);
        void onInterstitialAdStartPlayingVideo(string unitId, ATCallbackInfo callbackInfo);
        void onInterstitialAdEndPlayingVideo(string unitId, ATCallbackInfo callbackInfo);
        void onInterstitialAdFailedToPlayVideo(string unitId, string code, string message);
    }

    public interface ATBannerAdListener
    {
        void onAdLoad(string unitId);
        void onAdLoadFail(string unitId, string code, string message);
        void onAdImpress(string unitId, ATCallbackInfo callbackInfo);
        void onAdClick(string unitId, ATCallbackInfo callbackInfo);
        void onAdAutoRefresh(string unitId, ATCallbackInfo callbackInfo);
        void onAdAutoRefreshFail(string unitId, string code, string message);
        void onAdClose(string unitId);
        void onAdCloseButtonTapped(string unitId, ATCallbackInfo callbackInfo);
    }

    // Describes the ad that was shown.
    public class ATCallbackInfo
    {
    }

    public class ATRect
    {
        public int x, y, width, height;

        public ATRect(int x, int y, int width, int height, bool usesPixel)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class ATSDKAPI
    {
        public static void initSDK(string appId, string appKey, ATSDKInitListener listener)
        {
            // Init always succeeds in this stub, synchronously inside initSDK; the real SDK
            // initializes in the background and can report initFail instead.
            if (listener != null) listener.initSuccess();
        }
    }

    public class ATRewardedVideo
    {
        public static readonly ATRewardedVideo Instance = new ATRewardedVideo();
        readonly HashSet<string> ready = new HashSet<string>();
        ATRewardedVideoListener listener;

        public void setListener(ATRewardedVideoListener listener)
        {
            this.listener = listener;
        }

        public bool hasAdReady(string unitId)
        {
            return ready.Contains(unitId);
        }

        public void loadVideoAd(string unitId, Dictionary<string, string> extra)
        {
            // Loading is instant and can't fail in this stub, firing onRewardedVideoAdLoaded
            // before returning; the real SDK loads over the network and may call
            // onRewardedVideoAdLoadFail.
            ready.Add(unitId);
            listener?.onRewardedVideoAdLoaded(unitId);
        }

        public void showAd(string unitId)
        {
            if (!ready.Remove(unitId))
            {
                listener?.onRewardedVideoAdPlayFail(unitId, "-1", "no ad ready");
                return;
            }
            if (listener == null) return;
            ATCallbackInfo info = new ATCallbackInfo();
            // No video plays in this stub: start, end, reward and close fire back to back, always
            // with the reward granted. The real SDK reports these as the user watches and closes
            // the ad.
            listener.onRewardedVideoAdPlayStart(unitId, info);
            listener.onRewardedVideoAdPlayEnd(unitId, info);
            listener.onReward(unitId, info);
            listener.onRewardedVideoAdPlayClosed(unitId, true, info);
        }
    }

    public class ATInterstitialAd
    {
        public static readonly ATInterstitialAd Instance = new ATInterstitialAd();
        readonly HashSet<string> ready = new HashSet<string>();
        ATInterstitialAdListener listener;

        public void setListener(ATInterstitialAdListener listener)
        {
            this.listener = listener;
        }

        public bool hasInterstitialAdReady(string unitId)
        {
            return ready.Contains(unitId);
        }

        public void loadInterstitialAd(string unitId, Dictionary<string, string> extra)
        {
            // As with rewarded video, an interstitial is ready at once in this stub; the real load
            // is asynchronous and can fail.
            ready.Add(unitId);
            listener?.onInterstitialAdLoad(unitId);
        }

        public void showInterstitialAd(string unitId)
        {
            if (!ready.Remove(unitId))
            {
                listener?.onInterstitialAdFailedToShow(unitId);
                return;
            }
            if (listener == null) return;
            ATCallbackInfo info = new ATCallbackInfo();
            listener.onInterstitialAdShow(unitId, info);
            listener.onInterstitialAdClose(unitId, info);
        }
    }

    public class ATBannerAd
    {
        public static readonly ATBannerAd Instance = new ATBannerAd();
        readonly HashSet<string> loaded = new HashSet<string>();
        ATBannerAdListener listener;

        // Banners on screen, and the rect each was last placed at.
        public readonly Dictionary<string, ATRect> shown = new Dictionary<string, ATRect>();
        readonly Dictionary<string, ATRect> rects = new Dictionary<string, ATRect>();

        public void setListener(ATBannerAdListener listener)
        {
            this.listener = listener;
        }

        public void loadBannerAd(string unitId, Dictionary<string, object> extra)
        {
            loaded.Add(unitId);
            listener?.onAdLoad(unitId);
        }

        public void showBannerAd(string unitId, ATRect rect)
        {
            rects[unitId] = rect;
            showBannerAd(unitId);
        }

        public void showBannerAd(string unitId)
        {
            if (!loaded.Contains(unitId))
            {
                listener?.onAdLoadFail(unitId, "-1", "banner not loaded");
                return;
            }
            rects.TryGetValue(unitId, out ATRect rect);
            shown[unitId] = rect;
            listener?.onAdImpress(unitId, new ATCallbackInfo());
        }

        public void hideBannerAd(string unitId)
        {
            shown.Remove(unitId);
        }
    }
}
