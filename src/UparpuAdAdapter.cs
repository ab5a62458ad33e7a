/*
 * Routes the game's IAdAdapter calls to the AT ad SDK's rewarded, interstitial and banner ads.
 * init stores the AdConfig, starts the SDK with an InitListener, and registers one callback object
 * per ad type. Those callbacks hold the busy state and read this adapter's public listener,
 * position and banner fields. The preload methods skip when an ad is ready or a load is in flight,
 * and clear a busy flag that has outlasted the configured timeout. They also hook load errors into
 * per-type counters, which ErrorReport sends as tracking events at most once per reportInterval
 * seconds and then resets.
 */
using System;
using System.Collections.Generic;
using RenteNor.ad;
using AnyThinkAds.Api;
using RenteNor.Config;
using RenteNor.Singleton;
using RenteNor.Thread;
using RenteNor.Tracking;
using RenteNor.Utils;
using UnityEngine;

/// <summary>
/// SDK init listener that sets the adapter's initialized flag on success; a failure is only logged.
/// </summary>
public class InitListener : ATSDKInitListener {
    
    private UparpuAdAdapter _adAdapter;

    public InitListener(UparpuAdAdapter adAdapter) {
        _adAdapter = adAdapter;
    }

    public void initSuccess() {
        Debug.Log("Uparpu Init Success!");
        _adAdapter.initialized = true;
    }

    public void initFail(String message) {
        Debug.Log("Uparpu Init Fail! " + message);
    }
}


public class UparpuAdAdapter : IAdAdapter{
    
    private AdConfig _adConfig;
    
    /// <summary>
    /// Starts as true, so preload and show calls go ahead before initSuccess arrives.
    /// </summary>
    public bool initialized = true;
    /// <summary>
    /// True until the first showBannerAd that gets past its checks; that is the only call that
    /// passes a position rect.
    /// </summary>
    public bool firstShowBanner = true;
    /// <summary>
    /// Set by UparpuBannerCallback.onAdLoad; showBannerAd does nothing until then.
    /// </summary>
    public bool bannerLoaded = false;
    /// <summary>
    /// Set by showBannerAd even when it returns early, so the banner callback can show the banner
    /// once loading finishes; hideBanner clears it.
    /// </summary>
    public bool needShowBanner = false;

    private UparpuRewardCallback _rewardCallback;
    private UparpuInterstitialCallback _interstitialCallback;
    private UparpuBannerCallback _bannerCallback;

    public AdShowListener rewardShowListener;
    public AdShowListener interstitialShowListener;
    public AdLoadListener rewardLoadListener;
    public AdLoadListener interstitialLoadListener;
    
    public string lastRewardPosition;
    public string lastInterstitialPosition;

    /// <summary>
    /// Load error counts keyed by unit id joined to message, created lazily and replaced with empty
    /// dictionaries once ErrorReport sends them.
    /// </summary>
    private Dictionary<string, int> rewardErrorDic;
    private Dictionary<string, int> interstitialErrorDic;
    /// <summary>
    /// Defaults to DateTime.MinValue, so the first ErrorReport call that has errors passes the
    /// interval check.
    /// </summary>
    private DateTime lastSendErrorTime;


    #region Native

    AndroidJavaClass nativePlugin;
    AndroidJavaObject nativeInstance;

    #endregion
    
    
    public void init(string appID, string appKey, AdConfig config) {
        UnityMainThreadDispatcher.Instance.Enqueue(
            () => {
                
            }
        );

        _adConfig = config;
        
        // The listener gets this adapter so that initSuccess can set initialized.
        ATSDKAPI.initSDK(appID, appKey, new InitListener(this));
        
        _rewardCallback = new UparpuRewardCallback(this);
        _interstitialCallback = new UparpuInterstitialCallback(this);
        _bannerCallback = new UparpuBannerCallback(this);
        // Each ad type's SDK singleton reports to its own callback object, which keeps that type's
        // busy state.
        ATRewardedVideo.Instance.setListener(_rewardCallback);
        ATInterstitialAd.Instance.setListener(_interstitialCallback);
        ATBannerAd.Instance.setListener(_bannerCallback);
        
        if (config.enableNative) {
            TopOnNativePlugin.GetInstance().InitSDK(appID, appKey, config.nativeID);
        }

        if (_adConfig.enableBanner) {
            // Loading at init lets a later showBannerAd find bannerLoaded already set.
            loadBannerAd();
        }
    }
    
    /// <summary>
    /// Counts one load error under the key id+message, e.g. id "r1" with message "timeout" gives
    /// key "r1timeout", counted 1, 2, ... on repeats; nothing is counted while error reporting is
    /// off.
    /// </summary>
    void RewardErrorReport(string id, string message) {
        if (!_adConfig.enableErrorReport) {
            return;
        }

        if (rewardErrorDic == null) {
            rewardErrorDic = new Dictionary<string, int>();
        }

        if (!rewardErrorDic.ContainsKey(id + message)) {
            rewardErrorDic.Add(id + message, 1);
        } else {
            rewardErrorDic[id + message]++;
        }
    }
    
    void InterstitialErrorReport(string id, string message) {
        if (!_adConfig.enableErrorReport) {
            return;
        }

        if (interstitialErrorDic == null) {
            interstitialErrorDic = new Dictionary<string, int>();
        }

        if (!interstitialErrorDic.ContainsKey(id + message)) {
            interstitialErrorDic.Add(id + message, 1);
        } else {
            interstitialErrorDic[id + message]++;
        }
    }
    
    /// <summary>
    /// Sends each count as its own tracking event, with the key as the parameter name and the count
    /// as text, then clears that dictionary. lastSendErrorTime moves only when something is sent.
    /// With reportInterval 60, calls within 60 seconds of a send do nothing.
    /// </summary>
    public void ErrorReport() {
        if (_adConfig.enableErrorReport) {
            if ((DateTime.Now - lastSendErrorTime).TotalSeconds > _adConfig.reportInterval) {
                if (rewardErrorDic != null && rewardErrorDic.Count > 0) {
                    lastSendErrorTime =DateTime.Now;
                    foreach (var key in rewardErrorDic.Keys) {
                        SingletonMonoBehaviour<DataTrackingManager>.Instance.trackEvent("RewardError",
                            new Dictionary<string, string>()
                            {
                                {key, rewardErrorDic[key] + ""}
                            });
                    }

                    rewardErrorDic = new Dictionary<string, int>();
                }
                
                if (interstitialErrorDic != null && interstitialErrorDic.Count > 0) {
                    lastSendErrorTime = DateTime.Now;
                    foreach (var key in interstitialErrorDic.Keys) {
                        SingletonMonoBehaviour<DataTrackingManager>.Instance.trackEvent("InterstitialError",
                            new Dictionary<string, string>()
                            {
                                {key, interstitialErrorDic[key] + ""}
                            });
                    }

                    interstitialErrorDic = new Dictionary<string, int>();
                }
            }
        }
    }
    
    public void preloadRewardVideoAd(bool vertical, AdLoadListener listener) {
        if (!initialized) {
            return;
        }
        
        if (!_adConfig.enableReward) {
            return;
        }

        ErrorReport();
        
        if (ATRewardedVideo.Instance.hasAdReady(_adConfig.rewardID)) {
            UnityEngine.Debug.Log("uparpu reward ad is ready, skip load!");
            return;
        }
        
        // A load still busy after loadTimeout seconds is treated as lost: the flag is cleared and
        // a timeout event is tracked, so the load below can proceed.
        if (_adConfig.checkLoadTimeout() && _rewardCallback.isBusyTimeOut(_adConfig.loadTimeout)) {
            UnityEngine.Debug.Log("uparpu reward load time out, clear busy state!");
            _rewardCallback.isBusy = false;
            SingletonMonoBehaviour<DataTrackingManager>.Instance.trackEvent("RewardBusyTimeout", null);
        }
        
        if (_rewardCallback.isBusy) {
            UnityEngine.Debug.Log("uparpu reward ad is busy, skip load!");
            return;
        }

        rewardLoadListener = listener;
        if (rewardLoadListener.onErrorListener != null) {
            // Adding RewardErrorReport to the caller's error delegate lets error reports through
            // that delegate also be counted for ErrorReport.
            rewardLoadListener.onErrorListener += RewardErrorReport;
        } else {
            rewardLoadListener.onErrorListener = RewardErrorReport;
        }

        UnityEngine.Debug.Log("preload uparpu reward Ad!");

        Dictionary<string, string> localInfoDictionary = new Dictionary<string, string>();
        // Setting busy before loadVideoAd starts the timeout clock; isRewarded is reset so an
        // earlier reward does not carry over.
        _rewardCallback.isBusy = true;
        _rewardCallback.isRewarded = false;
        ATRewardedVideo.Instance.loadVideoAd(_adConfig.rewardID, localInfoDictionary);
    }

    /// <summary>
    /// Follows the same order as preloadRewardVideoAd: readiness, timeout and busy checks, then
    /// hooking errors to InterstitialErrorReport and marking busy before the load.
    /// </summary>
    public void preloadInterstitialAd(int width, int height, bool vertical, AdLoadListener listener) {
        if (!initialized) {
            return;
        }
        
        if (!_adConfig.enableInterstitial) {
            return;
        }


        ErrorReport();

        if (ATInterstitialAd.Instance.hasInterstitialAdReady(_adConfig.interstitialID)) {
            UnityEngine.Debug.Log("uparpu interstitial ad is ready, skip load!");
            return;
        }

        if (_adConfig.checkLoadTimeout() && _interstitialCallback.isBusyTimeOut(_adConfig.loadTimeout)) {
            UnityEngine.Debug.Log("uparpu interstitial load time out, clear busy state!");
            _interstitialCallback.isBusy = false;
            SingletonMonoBehaviour<DataTrackingManager>.Instance.trackEvent("InterstitialBusyTimeout", null);
        }

        if (_interstitialCallback.isBusy) {
            UnityEngine.Debug.Log("uparpu interstitial ad is busy, skip load!");
            return;
        }

        interstitialLoadListener = listener;
        if (interstitialLoadListener.onErrorListener != null) {
            interstitialLoadListener.onErrorListener += InterstitialErrorReport;
        } else {
            interstitialLoadListener.onErrorListener = InterstitialErrorReport;
        }


        UnityEngine.Debug.Log("preload uparpu interstitial Ad!");

        Dictionary<string, string> localInfoDictionary = new Dictionary<string, string>();
        _interstitialCallback.isBusy = true;

        ATInterstitialAd.Instance.loadInterstitialAd(_adConfig.interstitialID, localInfoDictionary);

    }


    /// <summary>
    /// Clearing needShowBanner stops UparpuBannerCallback.onAdLoad from showing the banner again.
    /// </summary>
    public void hideBanner() {
        needShowBanner = false;
        ATBannerAd.Instance.hideBannerAd(getConfig().bannerID);
    }
    
    public void loadBannerAd() {
        Dictionary<string, object> localInfoDictionary = new Dictionary<string, object>();
        ATBannerAd.Instance.loadBannerAd(_adConfig.bannerID, localInfoDictionary);
    }

    /// <summary>
    /// Records the request first, then returns until the SDK is initialized, a banner has loaded
    /// and banners are enabled. The width and height arguments are replaced: the banner is 85% of
    /// screen width at a 320:50 aspect, centred horizontally, with its y at screenHeight minus its
    /// height. Example: a 1080x1920 screen gives width 918, height 50*918/320 = 143 by integer
    /// division, x 81 and y 1777.
    /// </summary>
    public void showBannerAd(int width, int height, bool showAtTop, AdShowListener listener) {
        needShowBanner = true;
        if (!initialized) {
            return;
        }
        
        if (!bannerLoaded) {
            return;
        }

        if (!_adConfig.enableBanner) {
            return;
        }
        
        float screenWidth = GameUtils.screenBoundsWidth();
        float screenHeight = GameUtils.screenBoundsHeight();
        Debug.Log("Show BannerAd screenWidth:" + screenWidth + ", screenHeight:" + screenHeight);
        width = 320;
        height = 50;
        //将banner的适配到屏幕宽的85%
        width = (int) (screenWidth * 0.85f);
        height = 50 * width / 320;
        
        float rect_x = (screenWidth - width) / 2;

        float rect_y = screenHeight - height;

        ATRect rect = new ATRect((int)rect_x, (int)rect_y, width, height, true);//do not scale

        //show
        if (firstShowBanner) {
            firstShowBanner = false;
            ATBannerAd.Instance.showBannerAd(_adConfig.bannerID, rect);
        }
        else {
            ATBannerAd.Instance.showBannerAd(_adConfig.bannerID);
        }
    }
    
    public void showInterstitialAd(AdShowListener listener,string position) {
        if (canShowInterstitialAd()) {
            // Listener and position are stored only when an ad is ready, and the callbacks for
            // this show read them from the adapter.
            interstitialShowListener = listener;
            lastInterstitialPosition = position;
            ATInterstitialAd.Instance.showInterstitialAd(_adConfig.interstitialID);
        }
    }
    
    public void showRewardVideo(AdShowListener listener,string position) {
        if (canShowRewardAd()) {
            rewardShowListener = listener;
            lastRewardPosition = position;
            // Reset so that the close callback judges the reward from this show alone.
            _rewardCallback.isRewarded = false;
            ATRewardedVideo.Instance.showAd(_adConfig.rewardID);
        }

    }
    
    public bool canShowAd(String codeID) {
        return true;
    }
    
    /// <summary>
    /// Readiness comes straight from the SDK; when rewards are disabled it reports false without
    /// asking the SDK.
    /// </summary>
    public bool canShowRewardAd() {
        if (!_adConfig.enableReward) {
            return false;
        }
        
        bool can = ATRewardedVideo.Instance.hasAdReady(_adConfig.rewardID);
        UnityEngine.Debug.Log("Uparpu canShowRewardAd rewardID:" + _adConfig.rewardID + " canShow:" + can);
        return can;
    }
    
    public bool canShowInterstitialAd() {
        if (!_adConfig.enableInterstitial) {
            return false;
        }
        
        bool can = ATInterstitialAd.Instance.hasInterstitialAdReady(_adConfig.interstitialID);
        UnityEngine.Debug.Log("Uparpu canShowInterstitialAd interstitialID:" + _adConfig.interstitialID + " canShow:" + can);
        return can;
    }
    
    public void showNative(float left, float top, float width, float height,string position) {
        // Arguments go in the order width, height, top, left, 0, position, with each dimension
        // truncated to int.
        nativeInstance.Call("LoadNativeADAutoShow", (int) width, (int) height, (int)top, (int)left, 0,position);
    }
    
    
    public void hideNative() {
        nativeInstance.Call("DestroyNative");
    }

    public AdConfig getConfig() {
        return _adConfig;
    }
}
