/*
 * Owns one ad adapter and guards each call on it: before InitAd runs with a config, the checks
 * return false and the shows report an error or do nothing. Update repeats the timed preload of
 * reward and interstitial ads, and game config flags add reward preloads around checks and shows.
 */
using System;
using RenteNor.Config;
using RenteNor.Singleton;
using UnityEngine;

namespace RenteNor.ad
{
    /// <summary>
    /// Drives the ad adapter built from the first ad config: preloads at init, before shows when the
    /// game config asks for it, and again every adLoadInterval seconds.
    /// </summary>
    public class AdManager : SingletonMonoBehaviour<AdManager>
    {
        private IAdAdapter adAdapter;
        private IGameConfig gameConfig;
        /// <summary>
        /// Set only in preloadAds, so reward preloads from the check and show paths don't delay the
        /// next timed one.
        /// </summary>
        private float lastLoadTime;

        public void InitAd(AdConfig[] adConfigs, PuzzleConfig config)
        {
            // Kept even when there are no ad configs; nothing reads it until adAdapter exists.
            gameConfig = config;
            if (adConfigs == null || adConfigs.Length == 0)
            {
                UnityEngine.Debug.Log("No ad config, ads stay off!");
                return;
            }
            // Only the first config is used.
            AdConfig adConfig = adConfigs[0];
            adAdapter = new UparpuAdAdapter();
            adAdapter.init(adConfig.appID, adConfig.appKey, adConfig);
            preloadAds();
            if (adConfig.enableBanner)
            {
                adAdapter.showBannerAd(0, 0, false, new AdShowListener());
            }
        }

        private void Update()
        {
            // With an interval of 30 and a preload at 100 s, the next one comes in the first frame
            // at or after 130 s; an interval of 0 or less preloads every frame.
            if (adAdapter != null && Time.time - lastLoadTime >= gameConfig.getAdLoadInterval())
            {
                preloadAds();
            }
        }

        private void preloadAds()
        {
            lastLoadTime = Time.time;
            adAdapter.preloadRewardVideoAd(true, new AdLoadListener());
            adAdapter.preloadInterstitialAd(Screen.width, Screen.height, true, new AdLoadListener());
        }

        /// <summary>
        /// With loadIfNotReady, a missing ad starts loading so a later call can succeed.
        /// </summary>
        public bool canShowRewardAd(bool loadIfNotReady)
        {
            if (adAdapter == null)
            {
                return false;
            }
            if (gameConfig.shouldPreLoadBeforeCheck())
            {
                adAdapter.preloadRewardVideoAd(true, new AdLoadListener());
            }
            bool can = adAdapter.canShowRewardAd();
            // The load only helps a later call; this call still returns false.
            if (!can && loadIfNotReady)
            {
                adAdapter.preloadRewardVideoAd(true, new AdLoadListener());
            }
            return can;
        }

        public void ShowRewardBasedVideoWithKey(AdShowListener listener, string position)
        {
            if (adAdapter == null)
            {
                // The listener gets an error with an empty unit id in place of an ad.
                listener.onError("", "ads not initialized");
                return;
            }
            if (gameConfig.shouldPreloadAdBeforeShow())
            {
                adAdapter.preloadRewardVideoAd(true, new AdLoadListener());
            }
            if (gameConfig.shouldPreloadAdAfterClose())
            {
                // The earlier close callback is kept and run first. The preload is attached to
                // onCloseListener, which onDissmiss never calls, so an ad closed without its
                // reward gets no reload here.
                Action<string> onClose = listener.onCloseListener;
                listener.onCloseListener = id =>
                {
                    if (onClose != null)
                    {
                        onClose(id);
                    }
                    adAdapter.preloadRewardVideoAd(true, new AdLoadListener());
                };
            }
            adAdapter.showRewardVideo(listener, position);
        }

        public bool canShowInterstitialAd()
        {
            return adAdapter != null && adAdapter.canShowInterstitialAd();
        }

        public void ShowInterstitialWithKey(AdShowListener listener, string key)
        {
            if (adAdapter != null)
            {
                adAdapter.showInterstitialAd(listener, key);
            }
        }

        public void hideBanner()
        {
            if (adAdapter != null)
            {
                adAdapter.hideBanner();
            }
        }
    }
}
