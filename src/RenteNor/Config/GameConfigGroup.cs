/*
 * JSON root of the game config: per-label configs plus third-party loader switches, and the rule
 * that picks one config for a user.
 */
using UnityEngine;

namespace RenteNor.Config
{
    [System.Serializable]
    public class GameConfigGroup<T> where T:IGameConfig
    {
        public T[] configs;
        public bool enableConfigLoader;
        public float configLoaderTimeout = 3;

        public T GetConfigByLabel(string label)
        {
            for (int i = 0; i < configs.Length; i++)
            {
                var config = configs[i];
                if (config.getUserLabel().Equals(label))
                {
                    return config;
                }
            }
            // Weighted roll from 0 to 99: ratios 30 and 70 with roll 45 pass 30 and stop at total
            // 100, the second entry; rolls past the sum fall back to the first.
            int ratio = Random.Range(0, 100);
            var total = 0;
            for (int i = 0; i < configs.Length; i++)
            {
                var config = configs[i];
                total += config.getLabelRatio();
                if (ratio < total)
                {
                    return config;
                }
            }
            return configs[0];
        }
    }
}
