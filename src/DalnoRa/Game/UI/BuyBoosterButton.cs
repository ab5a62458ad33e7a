using DalnoRa.Game.Common;
using UnityEngine;
using UnityEngine.UI;

namespace DalnoRa.Game.UI
{
    /// <summary>
    /// A booster slot of the level HUD with the count the player owns.
    /// </summary>
    public class BuyBoosterButton : MonoBehaviour
    {
        public BoosterType boosterType;

        [SerializeField]
        private Text amountText;

        public void UpdateAmount(int amount)
        {
            amountText.text = amount.ToString();
        }
    }
}
