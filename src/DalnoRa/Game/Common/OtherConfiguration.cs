using System;
using System.Collections.Generic;

namespace DalnoRa.Game.Common
{
    [Serializable]
    public class OtherConfiguration
    {
        /// <summary>
        /// Weighted draw of the ad reward popup.
        /// </summary>
        public List<ADRewardItem> ADReward = new List<ADRewardItem>();

        /// <summary>
        /// One entry per wheel sector, in sector order.
        /// </summary>
        public List<WheelRewardItem> WheelRewards = new List<WheelRewardItem>();
    }

    [Serializable]
    public class ADRewardItem
    {
        public float rewardProbability;

        /// <summary>
        /// 1-based: 1 to 4 are BoosterType + 1, 6 and above is gold.
        /// </summary>
        public int rewardType;
        public int rewardNum;
    }

    [Serializable]
    public class WheelRewardItem
    {
        public string rewardDesc;

        /// <summary>
        /// 1 bomb, 6 gold, 7 red envelope.
        /// </summary>
        public int rewardType;
        public float rewardNum;
    }
}
