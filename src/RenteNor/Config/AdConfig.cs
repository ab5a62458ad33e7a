/*
 * Serializable ad-network settings: unit IDs, feature switches and timing values; interstitial and
 * reward IDs may list several units separated by commas.
 */
using UnityEngine;
using System;

namespace RenteNor.Config
{
    [System.Serializable]
    public class AdConfig
    {
        public string adID;

        public string appID = "";

        public string rewardID = "";

        public string interstitialID = "";

        public string bannerID = "";

        public string nativeID = "";

        public string appKey = "";

        public string testDevices = "";

        public string extraInfo = "";

        public bool enableInterstitial;

        public bool enableReward;

        public bool enableBanner;

        public bool enableNative;

        public bool debug;

        public int loadTimeout = 0;

        public int reportInterval = 10000;

        public bool enableErrorReport;

        public bool enableReenterAd;

        public bool enableSplash;

        public string[] getInterstitialIDs()
        {
            // Split neither trims nor drops empties: "a, b" gives "a" and " b", and an empty field
            // gives one empty string.
            return interstitialID.Split(',');
        }

        public string[] getRewardIDs()
        {
            return rewardID.Split(',');
        }

        /// <summary>
        /// False at the default of zero.
        /// </summary>
        public bool checkLoadTimeout()
        {
            return loadTimeout > 0;
        }
    }
}
