/*
 * When the app returns to the foreground and the puzzle config enables reenter ads, this listener
 * asks the splash plugin to check for a splash.
 */
using UnityEngine;
using RenteNor.Android;
using RenteNor.Thread;
using RenteNor.Config;
namespace NewLogic
{
    public class NewApplicationStateListener : ApplicationStateListener
    { 
        public override void onForeground()
        {
            if (ConfigManager<PuzzleConfig>.Instance.GetConfig().enableReenterAd)
            {
                Debug.Log("onForeground!");
                // The callback comes from the Java side, so the check is queued to run on Unity's
                // main thread in a later Update.
                UnityMainThreadDispatcher.Instance.Enqueue(() => {
                    NewLogic.SplashPlugin.GetInstance().CheckSplash();
                });
            
            }
       
        }

    }
}
