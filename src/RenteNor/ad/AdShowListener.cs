using System;

namespace RenteNor.ad
{
    /// <summary>
    /// onClose means the ad was closed with its reward earned; onDissmiss means closed without one.
    /// </summary>
    public class AdShowListener
    {
        public Action<string> onCloseListener;

        public void onAdShow(string unitId)
        {
            UnityEngine.Debug.Log("Ad show:" + unitId);
        }

        public void onClose(string unitId)
        {
            UnityEngine.Debug.Log("Ad close:" + unitId);
            if (onCloseListener != null)
            {
                onCloseListener(unitId);
            }
        }

        public void onDissmiss(string unitId)
        {
            UnityEngine.Debug.Log("Ad dismiss:" + unitId);
        }

        public void onError(string unitId, string message)
        {
            UnityEngine.Debug.Log("Ad show error:" + unitId + " " + message);
        }
    }
}
