using RenteNor.Android;
using UnityEngine;

namespace RenteNor.ad
{
    /// <summary>
    /// Holds the listener the Java side calls when the app comes back to the foreground.
    /// </summary>
    public class ReenterAd
    {
        public static readonly ReenterAd Instance = new ReenterAd();

        private ApplicationStateListener stateListener;

        private ReenterAd()
        { }

        public ApplicationStateListener StateListener
        {
            get { return stateListener; }
            set
            {
                stateListener = value;
                AndroidJavaObject obj = new AndroidJavaClass("cn.jalrorio.game.android.ReenterAdPlugin").CallStatic<AndroidJavaObject>("getInstance");
                obj.Call("setStateListener", value);
            }
        }
    }
}
