/*
 * Receives banner events from the SDK for one UparpuAdAdapter. A finished load marks the banner as
 * loaded and, if a show was requested earlier, calls showBannerAd again. Impressions and clicks
 * become tracking events; the other events are only logged.
 */
using System.Collections.Generic;
using AnyThinkAds.Api;
using RenteNor.Singleton;
using RenteNor.Tracking;
using UnityEngine;

public class UparpuBannerCallback : ATBannerAdListener {

    private UparpuAdAdapter _adAdapter;

    public UparpuBannerCallback(UparpuAdAdapter adAdapter) {
        _adAdapter = adAdapter;
    }
    
    public void onAdLoad(string unitId) {
        Debug.Log("UparpuBannerCallback onAdLoad");
        
        _adAdapter.bannerLoaded = true;
        // needShowBanner stays set when showBannerAd returned early, so a show requested before
        // the load completes happens here; showBannerAd computes its own size, so the zeros passed
        // are not used.
        if (_adAdapter.needShowBanner) {
            _adAdapter.showBannerAd(0, 0, false, null);
        }
    }

    public void onAdLoadFail(string unitId, string code, string message) {
        Debug.Log($"UparpuBannerCallback onAdLoadFail {code} {message}");
    }

    public void onAdImpress(string unitId, ATCallbackInfo callbackInfo) {
        // The position attached is the adapter's lastRewardPosition.
        SingletonMonoBehaviour<DataTrackingManager>.Instance.trackEvent("Uparpu_Banner_Show",
            new Dictionary<string, string>() {{"position", _adAdapter.lastRewardPosition}});
        Debug.Log("UparpuBannerCallback onAdImpress ");
    }

    public void onAdClick(string unitId, ATCallbackInfo callbackInfo) {
        SingletonMonoBehaviour<DataTrackingManager>.Instance.trackEvent("Uparpu_Banner_Click",
            new Dictionary<string, string>() {{"position", _adAdapter.lastRewardPosition}});
        Debug.Log("UparpuBannerCallback onAdClick ");
    }

    public void onAdAutoRefresh(string unitId, ATCallbackInfo callbackInfo) {
        Debug.Log("UparpuBannerCallback onAdAutoRefresh ");
    }

    public void onAdAutoRefreshFail(string unitId, string code, string message) {
        Debug.Log($"UparpuBannerCallback onAdAutoRefreshFail {code} {message}");
    }

    public void onAdClose(string unitId) {
        Debug.Log("UparpuBannerCallback onAdClose");
    }

    public void onAdCloseButtonTapped(string unitId, ATCallbackInfo callbackInfo) {
        Debug.Log("UparpuBannerCallback onAdCloseButtonTapped" + unitId);
    }
}
