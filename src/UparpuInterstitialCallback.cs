/*
 * Receives interstitial events from the SDK and keeps the busy flag that
 * UparpuAdAdapter.preloadInterstitialAd checks before loading. A failed load, failed show, failed
 * video or close clears the flag. Load failures go to the adapter's load listener, while shows and
 * closes go to its show listener. Shows and clicks are tracked with the adapter's last
 * interstitial position.
 */
using System.Collections.Generic;
using AnyThinkAds.Api;
using RenteNor.Singleton;
using RenteNor.Tracking;
using RenteNor.Utils;
using UnityEngine;

public class UparpuInterstitialCallback : ATInterstitialAdListener {
    
    private UparpuAdAdapter _adAdapter;
    
    private bool _isBusy;
    private long startBusyTime;

    public bool isBusy {
        get {
            return _isBusy;
        }
        // The start time is recorded only on a false-to-true change, so setting true again keeps
        // the first start; setting false zeroes it, which isBusyTimeOut treats as not timing.
        set {
            if (value == true && _isBusy == false) {
                startBusyTime = GameUtils.CurrentTimeMillis();
            }

            if (value == false) {
                startBusyTime = 0;
            }

            this._isBusy = value;
        }
    }
    
    /// <summary>
    /// Example: a timeout of 30 gives 30000 ms, so a load marked busy at 1,000,000 ms reports a
    /// timeout from 1,030,000 ms on.
    /// </summary>
    public bool isBusyTimeOut(int timeoutInSeconds) {
        long timeoutInMillis = timeoutInSeconds * 1000;

        if (startBusyTime != 0 && isBusy == true) {
            long curInMillis = GameUtils.CurrentTimeMillis();
            if (curInMillis - startBusyTime >= timeoutInMillis) {
                return true;
            }
        }

        return false;
    }
    
    
    public UparpuInterstitialCallback(UparpuAdAdapter adAdapter) {
        _adAdapter = adAdapter;
    }
    
    public void onInterstitialAdLoad(string unitId) {
        Debug.Log("UparpuInterstitialCallback onInterstitialAdLoad unitID:" + unitId);
    }
    public void onInterstitialAdLoadFail(string unitId, string code, string message) {
        Debug.Log($"UparpuInterstitialCallback onInterstitialAdLoadFail {code} {message}");
        // Clearing busy lets the next preload try again without waiting for the timeout.
        isBusy = false;

        if (_adAdapter.interstitialLoadListener != null) {
            _adAdapter.interstitialLoadListener.onError(unitId, message);
        }
    }
    public void onInterstitialAdShow(string unitId, ATCallbackInfo callbackInfo) {
        Debug.Log("UparpuInterstitialCallback onInterstitialAdShow");
        SingletonMonoBehaviour<DataTrackingManager>.Instance.trackEvent("Uparpu_Interstitial_Show",
            new Dictionary<string, string>() {{"position", _adAdapter.lastInterstitialPosition}});

        _adAdapter.interstitialShowListener.onAdShow(unitId);
    }
    public void onInterstitialAdFailedToShow(string unitId) {
        Debug.Log("UparpuInterstitialCallback onInterstitialAdFailedToShow");
        isBusy = false;
    }
    public void onInterstitialAdClose(string unitId, ATCallbackInfo callbackInfo) {
        Debug.Log("UparpuInterstitialCallback onInterstitialAdClose");
        isBusy = false;
        _adAdapter.interstitialShowListener.onClose(unitId);
    }
    public void onInterstitialAdClick(string unitId, ATCallbackInfo callbackInfo) {
        Debug.Log("UparpuInterstitialCallback onInterstitialAdClick");
        SingletonMonoBehaviour<DataTrackingManager>.Instance.trackEvent("Uparpu_Interstitial_Click",
            new Dictionary<string, string>() {{"position", _adAdapter.lastInterstitialPosition}});
    }
    public void onInterstitialAdStartPlayingVideo(string unitId, ATCallbackInfo callbackInfo) {
        Debug.Log("UparpuInterstitialCallback onInterstitialAdStartPlayingVideo");
    }
    public void onInterstitialAdEndPlayingVideo(string unitId, ATCallbackInfo callbackInfo) {
        Debug.Log("UparpuInterstitialCallback onInterstitialAdEndPlayingVideo");
    }
    public void onInterstitialAdFailedToPlayVideo(string unitId, string code, string message) {
        Debug.Log("UparpuInterstitialCallback onInterstitialAdFailedToPlayVideo " + code + " " + message);
        isBusy = false;
    }
}
