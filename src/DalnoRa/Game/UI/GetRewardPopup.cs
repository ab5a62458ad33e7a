/*
 * Reward popup: Awake loads "other_configuration" and turns each ADReward probability into a
 * running total, and OnShow draws a random number below that total to choose an entry. OnShow then
 * adds the reward to the player's gold or booster stock and shows it. ShowOnlineReward only
 * displays a given sign reward by its kind. Both use GetBoosterSprite for booster icons.
 */
using DG.Tweening;
using FullSerializer;
using DalnoRa.Core;
using DalnoRa.Game.Common;
using ElbeRel.AudioManager;
using RenteNor.Config;
using RenteNor.Singleton;
using RenteNor.Tracking;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DalnoRa.Game.UI
{
    /// <summary>
    /// The popup that displays a granted reward.
    /// </summary>
    public class GetRewardPopup : Popup
    {
        OtherConfiguration _adRewardConfiguration;

        [SerializeField]
        private Text amountText;

        [SerializeField]
        private Image rewardImg;


        [SerializeField]
        private Sprite HorizontalSprite;
        [SerializeField]
        private Sprite DynamiteSprite;
        [SerializeField]
        private Sprite VerticalSprite;
        [SerializeField]
        private Sprite ColorBombSprite;

        [SerializeField]
        private Sprite GoldSprite;

        /// <summary>
        /// Sum of all rewardProbability values; upper bound of the random draw.
        /// </summary>
        float maxRange = 0;

        /// <summary>
        /// Maps each ADReward index to its cumulative upper bound, e.g. probabilities 0.5, 0.3, 0.2
        /// give {0:0.5, 1:0.8, 2:1.0}.
        /// </summary>
        Dictionary<int, float> rangeDic;

        private void Awake()
        {
            fsSerializer serializer = new fsSerializer();
            _adRewardConfiguration = FileUtils.LoadJsonFile<OtherConfiguration>(serializer, "other_configuration");
            rangeDic = new Dictionary<int, float>();
            // The probabilities need not add up to 1, because the draw is scaled to maxRange.
            for (int i = 0; i < _adRewardConfiguration.ADReward.Count; i++)
            {
                maxRange += _adRewardConfiguration.ADReward[i].rewardProbability;
                rangeDic.Add(i, maxRange);
            }
        }

        public void OnClose()
        {
            Close();
        }

        public void OnShow()
        {
            // Closes the popup without granting anything if no configuration is loaded.
            if (_adRewardConfiguration == null)
            {
                Close();
                return;
            }
            // With the example table, a draw of 0.9 fails at 0 and 1, then matches index 2 because
            // 0.9 is below 1.0 and above 0.8.
            float random = UnityEngine.Random.Range(0, maxRange);
            // If no entry matches, these defaults of type 1 and amount 1 are used.
            int rewardType = 1;
            int rewardNum = 1;
            for (int i = 0; i < rangeDic.Count; i++)
            {
                float low = 0;
                if (i > 1)
                {
                    low = rangeDic[i - 1];
                }

                // Both bounds are strict, so a draw exactly on a boundary matches neither
                // neighbouring range.
                if (random < rangeDic[i] && random > low)
                {
                    rewardType = _adRewardConfiguration.ADReward[i].rewardType;
                    rewardNum = _adRewardConfiguration.ADReward[i].rewardNum;
                    break;
                }
            }
            Debug.Log(rewardType);
            // Config types count from 1, so the decrement makes them zero-based for the booster id
            // and the BoosterType cast.
            rewardType--;
            // A zero-based type of 5 or more grants gold; lower types are booster ids.
            if (rewardType >= 5)
            {
                SceneDataManager.Instance.loginData.AddGold(rewardNum, true);
                amountText.text = "金币\n+" + rewardNum;
                rewardImg.sprite = GoldSprite;
            }
            else
            {
                // Reads the current count, adds the reward and writes the sum back.
                int boosterNum = SceneDataManager.Instance.GetGameData().GetBoosterNumById(rewardType);
                boosterNum += rewardNum;
                SceneDataManager.Instance.GetGameData().SetBoosterNumById(rewardType, boosterNum);
                amountText.text = PuzzleMatchManager.Instance.GetRewardName((BoosterType)rewardType) + "\n+" + rewardNum;
                rewardImg.sprite = GetBoosterSprite((BoosterType)rewardType);
            }
        }

        public void ShowOnlineReward(SignRewardData signRewardData)
        {
            // Kind 1 is shown as a red packet with a yuan amount, kind 2 as gold, and any other
            // kind as a booster named by arg. The counts are not changed here.
            if (signRewardData.kind == 1)
            {
                amountText.text = "红包\n+" + signRewardData.num + "元";
                rewardImg.sprite = RewardManager.Instance.GetRewardSprite(signRewardData);
            }
            else if (signRewardData.kind == 2)
            {
                amountText.text = "金币\n+" + signRewardData.num;
                rewardImg.sprite = RewardManager.Instance.GetRewardSprite(signRewardData);
            }
            else
            {
                amountText.text = PuzzleMatchManager.Instance.GetRewardName((BoosterType)signRewardData.arg) + "\n+" + signRewardData.num;
                rewardImg.sprite = GetBoosterSprite((BoosterType)signRewardData.arg);
            }
        }

        /// <summary>
        /// Only Dynamite, HorizontalBomb, VerticalBomb and ColorBomb have sprites; any other
        /// booster type returns null.
        /// </summary>
        public Sprite GetBoosterSprite(BoosterType boosterType)
        {
            Sprite sprite = null;
            switch (boosterType)
            {
                case BoosterType.Dynamite:
                    sprite = DynamiteSprite;
                    break;
                case BoosterType.HorizontalBomb:
                    sprite = HorizontalSprite;
                    break;
                case BoosterType.VerticalBomb:
                    sprite = VerticalSprite;
                    break;
                case BoosterType.ColorBomb:
                    sprite = ColorBombSprite;
                    break;
            }
            return sprite;
        }
    }
}
