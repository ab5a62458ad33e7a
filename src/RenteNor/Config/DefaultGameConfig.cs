/*
 * Default game config entry as stored in a config group: a user label with its share percentage,
 * plus ad preload and reporting switches, each read through an interface getter.
 */
using UnityEngine;

namespace RenteNor.Config
{
    [System.Serializable]
    public class DefaultGameConfig : IGameConfig
    {
        /// <summary>
        /// Compared with the user's stored label by GameConfigGroup.GetConfigByLabel to pick this
        /// entry directly.
        /// </summary>
        public string userLabel = "UserA";
        /// <summary>
        /// Percentage weight out of 100 used when no label matches; the default 100 alone covers
        /// every roll.
        /// </summary>
        public int labelRatio = 100;
        public int adLoadInterval = 4;
        public bool preloadAdBeforeShow;
        public bool preloadAdAfterClose;
        public bool preloadBeforeCheck;
        public bool openErrorReport;
        public bool openDataTracker;
        public bool openDataTrackerBase;

        public string getUserLabel()
        {
            return userLabel;
        }

        public int getLabelRatio()
        {
            return labelRatio;
        }

        public int getAdLoadInterval()
        {
            return adLoadInterval;
        }

        public bool shouldPreloadAdBeforeShow()
        {
            return preloadAdBeforeShow;
        }

        public bool shouldPreloadAdAfterClose()
        {
            return preloadAdAfterClose;
        }

        public bool shouldPreLoadBeforeCheck()
        {
            return preloadBeforeCheck;
        }

        public bool shouldOpenErrorReport()
        {
            return openErrorReport;
        }

        public bool shouldOpenDataTracker()
        {
            return openDataTracker;
        }

        public bool shouldOpenDataTrackerBase()
        {
            return openDataTrackerBase;
        }
    }
}
