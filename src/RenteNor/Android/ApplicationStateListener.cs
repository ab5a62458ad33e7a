/*
 * Relays a foreground notification from the Android proxy class into Unity: onForeground queues
 * work on the main-thread dispatcher, which shows the interstitial under key "Comeback" whenever
 * the ad manager allows one.
 */
using UnityEngine;
using RenteNor.ad;
using RenteNor.Thread;
using RenteNor.Singleton;

namespace RenteNor.Android
{
    public class ApplicationStateListener : AndroidJavaProxy
    {
        public ApplicationStateListener() : base("cn.jalrorio.game.android.ApplicationStateListener")
        {

        }

        public virtual void onForeground()
        {
            SingletonMonoBehaviour<UnityMainThreadDispatcher>.Instance.Enqueue(() =>
            {
                if (SingletonMonoBehaviour<AdManager>.Instance.canShowInterstitialAd())
                {
                    SingletonMonoBehaviour<AdManager>.Instance.ShowInterstitialWithKey(new AdShowListener(), "Comeback");
                }
            });
        }
    }
}
