/*
 * Receives rewarded video events from the SDK and keeps the busy flag and timeout that
 * UparpuAdAdapter.preloadRewardVideoAd checks, using the same bookkeeping as the interstitial
 * callback. It also latches whether a reward was earned during a show. When a show closes, the
 * adapter's show listener gets onClose if a reward was earned and onDissmiss otherwise. Load and
 * play failures clear busy and go to the load and show listeners.
 */
using System.Collections.Generic;
using AnyThinkAds.Api;
using RenteNor.Singleton;
using RenteNor.Thread;
using RenteNor.Tracking;
using RenteNor.Utils;
using UnityEngine;

public class UparpuRewardCallback : ATRewardedVideoListener {
    
    private UparpuAdAdapter _adAdapter;
    private bool _isBusy;
    private long startBusyTime;
    /// <summary>
    /// Reset by the adapter before each load and show; set by onReward or by the close callback's
    /// own flag.
    /// </summary>
    public bool isRewarded = false;

    public bool isBusy {
        get {
            return _isBusy;
        }
        set {
            // Only a false-to-true change records the start time; setting false zeroes it.
            if (value == true && _isBusy == false) {
                startBusyTime = GameUtils.CurrentTimeMillis();
            }

            if (value == false) {
                startBusyTime = 0;
            }

            this._isBusy = value;
        }
    }
    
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
    
    public UparpuRewardCallback(UparpuAdAdapter adAdapter) {
        _adAdapter = adAdapter;
    }

    public void onRewardedVideoAdLoaded(string unitId) {
        Debug.Log("UparpuRewardCallback onRewardedVideoAdLoaded");
    }

    public void onRewardedVideoAdLoadFail(string unitId, string code, string message) {
        Debug.Log($"UparpuRewardCallback onRewardedVideoAdLoadFail {code} {message}");
        isBusy = false;

        // Goes to the listener stored by the latest preloadRewardVideoAd, if any.
        if (_adAdapter.rewardLoadListener != null) {
            _adAdapter.rewardLoadListener.onError(unitId, message);
        }
    }

    public void onRewardedVideoAdPlayStart(string unitId, ATCallbackInfo callbackInfo) {
        Debug.Log("UparpuRewardCallback onRewardedVideoAdPlayStart");
        SingletonMonoBehaviour<DataTrackingManager>.Instance.trackEvent("Uparpu_RewardedVideo_Show",
            new Dictionary<string, string>() {{"position", _adAdapter.lastRewardPosition}});
        if (_adAdapter.rewardShowListener != null) {
            _adAdapter.rewardShowListener.onAdShow(unitId);
        }
    }

    public void onRewardedVideoAdPlayEnd(string unitId, ATCallbackInfo callbackInfo) {
        Debug.Log("UparpuRewardCallback onRewardedVideoAdPlayEnd");
    }

    public void onRewardedVideoAdPlayFail(string unitId, string code, string message) {
        Debug.Log($"UparpuRewardCallback onRewardedVideoAdPlayFail {code} {message}");
        isBusy = false;

        if (_adAdapter.rewardShowListener != null) {
            _adAdapter.rewardShowListener.onError(unitId, message);
        }
    }

    public void onRewardedVideoAdPlayClosed(string unitId, bool isReward, ATCallbackInfo callbackInfo) {
        Debug.Log("UparpuRewardCallback onRewardedVideoAdPlayClosed isReward:" + isReward);
        // The close work runs queued on the main thread rather than inside the SDK callback.
        UnityMainThreadDispatcher.Instance.Enqueue(
            () => {
                isBusy = false;
                // OR-ing keeps a reward already latched by onReward, so a close that reports
                // isReward false still counts as rewarded.
                isRewarded |= isReward;
                if (isRewarded) {
                    if (_adAdapter.rewardShowListener != null) {
                        _adAdapter.rewardShowListener.onClose(unitId);
                    }
                } else {
                    if (_adAdapter.rewardShowListener != null) {
                        _adAdapter.rewardShowListener.onDissmiss(unitId);
                    }
                }
            }
        );
        
    }

    public void onRewardedVideoAdPlayClicked(string unitId, ATCallbackInfo callbackInfo) {
        Debug.Log("UparpuRewardCallback onRewardedVideoAdPlayClicked");
        SingletonMonoBehaviour<DataTrackingManager>.Instance.trackEvent("Uparpu_RewardedVideo_Click",
            new Dictionary<string, string>() {{"position", _adAdapter.lastRewardPosition}});
    }

    public void onReward(string unitId, ATCallbackInfo callbackInfo) {
        Debug.Log("UparpuRewardCallback onReward");
        // Latched here and read when the close callback runs.
        isRewarded = true;
    }
}
