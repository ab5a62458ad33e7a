using System;
using System.Collections.Generic;

namespace DalnoRa.Game.Common
{
    /// <summary>
    /// Lives and booster-shop settings.
    /// </summary>
    [Serializable]
    public class GameConfiguration
    {
        public int maxLives = 5;

        /// <summary>
        /// Seconds until one more life comes back while below maxLives.
        /// </summary>
        public int timeToNextLife = 1200;

        /// <summary>
        /// Boosters granted per purchase.
        /// </summary>
        public Dictionary<BoosterType, int> ingameBoosterAmount = new Dictionary<BoosterType, int>
        {
            { BoosterType.HorizontalBomb, 1 },
            { BoosterType.VerticalBomb, 1 },
            { BoosterType.Dynamite, 1 },
            { BoosterType.ColorBomb, 1 }
        };

        /// <summary>
        /// Gold price of one purchase.
        /// </summary>
        public Dictionary<BoosterType, int> ingameBoosterCost = new Dictionary<BoosterType, int>
        {
            { BoosterType.HorizontalBomb, 100 },
            { BoosterType.VerticalBomb, 100 },
            { BoosterType.Dynamite, 150 },
            { BoosterType.ColorBomb, 200 }
        };
    }
}
