using DalnoRa.Core;
using UnityEngine;

namespace DalnoRa.Game.Common
{
    /// <summary>
    /// Holds the level-game settings, the lives and the level last picked. It lives on a
    /// DontDestroyOnLoad object, made on first use when no scene holds one.
    /// </summary>
    public class PuzzleMatchManager : MonoBehaviour
    {
        private static PuzzleMatchManager instance;

        public static PuzzleMatchManager Instance
        {
            get
            {
                if (instance == null)
                {
                    new GameObject("PuzzleMatchManager").AddComponent<PuzzleMatchManager>().Setup();
                }
                return instance;
            }
        }

        public GameConfiguration gameConfig;

        public LivesSystem livesSystem;

        /// <summary>
        /// Highest level with a level file (Resources "Levels/&lt;n&gt;"); levels above it are faker
        /// levels.
        /// </summary>
        public int gameMaxLevel;

        /// <summary>
        /// Level number picked on the start popup, faker levels included; used by tracking.
        /// </summary>
        public int lastSelectedFakerLevel;

        public CashRecord lastCashRecord;

        private void Awake()
        {
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }
            Setup();
        }

        private void Setup()
        {
            if (instance == this)
            {
                return;
            }
            instance = this;
            DontDestroyOnLoad(gameObject);
            gameConfig = new GameConfiguration();
            livesSystem = new LivesSystem(gameConfig);
            gameMaxLevel = 0;
            while (FileUtils.FileExists("Levels/" + (gameMaxLevel + 1)))
            {
                gameMaxLevel++;
            }
        }

        private void Update()
        {
            livesSystem.Update();
        }

        public string GetRewardName(BoosterType type)
        {
            switch (type)
            {
                case BoosterType.HorizontalBomb:
                    return "横向炸弹";
                case BoosterType.VerticalBomb:
                    return "纵向炸弹";
                case BoosterType.Dynamite:
                    return "炸弹";
                case BoosterType.ColorBomb:
                    return "彩色炸弹";
            }
            return type.ToString();
        }
    }
}
