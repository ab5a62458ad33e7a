using System;

namespace DalnoRa.Game.Common
{
    /// <summary>
    /// Keeps GameData.numlives and GameData.nextlifetime: below maxLives one life comes back every
    /// timeToNextLife seconds. Works on the current player's GameData once Init has run after login.
    /// </summary>
    public class LivesSystem
    {
        private readonly GameConfiguration config;
        private bool initialized;

        public LivesSystem(GameConfiguration config)
        {
            this.config = config;
        }

        private static GameData Data
        {
            get { return SceneDataManager.Instance.GetGameData(); }
        }

        /// <summary>
        /// Called when the player's GameData is chosen; adds the lives regained while away.
        /// </summary>
        public void Init()
        {
            initialized = true;
            Regenerate();
        }

        /// <summary>
        /// Takes one life. Dropping below the maximum starts the timer for the next one.
        /// </summary>
        public void RemoveLife()
        {
            GameData data = Data;
            if (data.numlives <= 0)
            {
                return;
            }
            if (data.numlives >= config.maxLives)
            {
                data.nextlifetime = DateTime.Now.AddSeconds(config.timeToNextLife).ToBinary().ToString();
            }
            data.numlives--;
        }

        public void Update()
        {
            if (initialized && SceneDataManager.Instance != null)
            {
                Regenerate();
            }
        }

        private void Regenerate()
        {
            GameData data = Data;
            if (data.numlives >= config.maxLives)
            {
                return;
            }
            long binary;
            DateTime next = long.TryParse(data.nextlifetime, out binary) ? DateTime.FromBinary(binary) : DateTime.Now;
            DateTime now = DateTime.Now;
            while (data.numlives < config.maxLives && next <= now)
            {
                data.numlives++;
                next = next.AddSeconds(config.timeToNextLife);
            }
            data.nextlifetime = next.ToBinary().ToString();
        }
    }
}
