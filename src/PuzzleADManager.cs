/*
 * Shows rewarded videos for a named ad position. When none can be shown, it counts the failure and
 * picks a tip. After a shown video closes, it runs the caller's callback and reports the view to
 * the server, storing the returned total ad count.
 */
using RenteNor.ad;
using RenteNor.Config;
using RenteNor.Singleton;
using UnityEngine;

/// <summary>
/// 激励广告，先不做插屏广告。
/// </summary>
public class PuzzleADManager : SingletonMonoBehaviour<PuzzleADManager>
{
    private int failedShowCount;

    public void ShowRewardVideo(string position, System.Action callback = null) {
        if (!AdManager.Instance.canShowRewardAd(true)) {
            failedShowCount++;
            // Once failures reach rewardADTipsCount, the restart tip takes priority over the
            // network check; the counter resets only when a video is shown.
            if (failedShowCount >= ConfigManager<PuzzleConfig>.Instance.GetConfig().rewardADTipsCount) {
                TipsManager.Instance.ShowTips("视频还没准备好，请尝试重启游戏");
            } else if (Application.internetReachability == NetworkReachability.NotReachable) {
                TipsManager.Instance.ShowTips("连接失败，请检查您的网络");
            } else {
                TipsManager.Instance.ShowTips("视频还没准备好，请稍后再试");
            }
            return;
        }

        failedShowCount = 0;
        AdShowListener listener = new AdShowListener();
        listener.onCloseListener = delegate(string id) {
            if (callback != null) {
                callback();
            }

            //发送看视频消息

            new CGCountAD().SendMessage().AddMessageEvent(delegate(GCBase data) {
                var gc=data as GCCountAD;
                SceneDataManager.Instance.loginData.user.totalAdCount = gc.totalAdCount;
            });
        };
        AdManager.Instance.ShowRewardBasedVideoWithKey(listener, position);
    }
    
}
