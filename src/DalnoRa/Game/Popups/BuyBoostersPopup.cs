/*
 * Shows the details of one purchasable booster and grants more of it, either for in-game gold or
 * after a rewarded video. SetBooster must run first: it stores the button that opened the popup,
 * and both purchase handlers read the booster type from it and push the new count back to it.
 * Amounts and costs come from the game config keyed by booster type, and the stored count lives in
 * the scene's game data.
 */
using DG.Tweening;
using DalnoRa.Core;
using DalnoRa.Game.Common;
using DalnoRa.Game.Scenes;
using DalnoRa.Game.Storage;
using DalnoRa.Game.UI;
using RenteNor;
using UnityEngine;
using UnityEngine.UI;

namespace DalnoRa.Game.Popups
{
    /// <summary>
    /// This class controls the buy boosters popup.
    /// </summary>
    public class BuyBoostersPopup : Popup
    {
        [SerializeField]
        private Sprite horizontalBombSprite;

        [SerializeField]
        private Sprite verticalBombSprite;
    
        [SerializeField]
        private Sprite dynamiteSprite;

        [SerializeField]
        private Sprite colorBombSprite;

        [SerializeField]
        private Text boosterNameText;

        [SerializeField]
        private Text boosterDescriptionText;

        [SerializeField]
        private Image boosterImage;

        [SerializeField]
        private Text boosterAmountText;
        
        [SerializeField]
        private Text boosterCostText;

        [SerializeField]
        private ParticleSystem coinParticles;
        
        /// <summary>
        /// Assigned only in SetBooster; it supplies the booster type and receives the updated count
        /// after a purchase.
        /// </summary>
        private BuyBoosterButton buyButton;
        
        /// <summary>
        /// Initialization.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
        }
        
        protected override void Start()
        {
            base.Start();
        }

        public void SetBooster(BuyBoosterButton button)
        {
            this.buyButton = button;
            // A type outside these four cases keeps whatever sprite and description the popup
            // already had.
            switch (button.boosterType)
            {
                case BoosterType.HorizontalBomb:
                    boosterImage.sprite = horizontalBombSprite;
                    boosterDescriptionText.text = "消除同一行的所有砖块";
                    break;
                case BoosterType.VerticalBomb:
                    boosterImage.sprite = verticalBombSprite;
                    boosterDescriptionText.text = "消除同一列的所有砖块";
                    break;
                case BoosterType.Dynamite:
                    boosterImage.sprite = dynamiteSprite;
                    boosterDescriptionText.text = "消除周围一圈的所有砖块";
                    break;
                case BoosterType.ColorBomb:
                    boosterImage.sprite = colorBombSprite;
                    boosterDescriptionText.text = "消除所选颜色的所有砖块";
                    break;
            }

            // Name, pack size and price are all looked up by the same booster type, so the popup
            // shows exactly what OnBuyButtonPressed will charge and grant.
            boosterNameText.text = PuzzleMatchManager.Instance.GetRewardName(button.boosterType);
            boosterAmountText.text =
                PuzzleMatchManager.Instance.gameConfig.ingameBoosterAmount[buyButton.boosterType].ToString();
            boosterCostText.text =
                PuzzleMatchManager.Instance.gameConfig.ingameBoosterCost[buyButton.boosterType]
                    .ToString();
        }

        /// <summary>
        /// Buys a booster.
        /// </summary>
        public void OnBuyButtonPressed()
        {
            // Read before paying and captured by the callback below, so the new total is this
            // value plus the pack size.
            int numBoosters = SceneDataManager.Instance.GetGameData()
                .GetBoosterNumById((int) buyButton.boosterType);

            // Buying with gold happens only when the popup's parent scene is a GameScene;
            // elsewhere the button does nothing.
            if (parentScene as GameScene != null)
            {
                int cost = PuzzleMatchManager.Instance.gameConfig.ingameBoosterCost[buyButton.boosterType];
                double curCoins = SceneDataManager.Instance.loginData.user.currentGold;
                // For example, a cost of 100 with 80 gold shows the not-enough-money tip and
                // leaves the popup open.
                if (cost > curCoins)
                {
                    TipsManager.Instance.ShowNoEnoughMoney();
                    return;
                }

                SceneDataManager.Instance.loginData.SubGold(cost, () =>
                {
                    coinParticles.Play();
                    SoundManager.instance.PlaySound("CoinsPopButton", false);
                    // With 2 held and a pack of 3, the stored count becomes 5.
                    numBoosters += PuzzleMatchManager.Instance.gameConfig.ingameBoosterAmount[buyButton.boosterType];
                    SceneDataManager.Instance.GetGameData()
                        .SetBoosterNumById((int) buyButton.boosterType, numBoosters);
                    buyButton.UpdateAmount(numBoosters);
                    Close();
                });
            }
        }

        public void OnADButtonPressed()
        {
            // The reward path skips the gold and scene checks and reads the current count inside
            // the callback, when the video reward is granted.
            PuzzleADManager.Instance.ShowRewardVideo("BuyBoosters", () =>
                {
                    int numBoosters = SceneDataManager.Instance.GetGameData()
                        .GetBoosterNumById((int) buyButton.boosterType);
                    numBoosters += PuzzleMatchManager.Instance.gameConfig.ingameBoosterAmount[buyButton.boosterType];
                    SceneDataManager.Instance.GetGameData()
                        .SetBoosterNumById((int) buyButton.boosterType, numBoosters);
                    buyButton.UpdateAmount(numBoosters);
                    Close();
                });
        }
    }
}
