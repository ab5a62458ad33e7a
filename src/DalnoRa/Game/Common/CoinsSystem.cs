using System;
using UnityEngine;

namespace DalnoRa.Game.Common
{
    /// <summary>
    /// A system that lets callers subscribe to changes in the number of coins that the user
    /// has in the game.
    /// </summary>
    public class CoinsSystem : MonoBehaviour
    {
        /// <summary>
        /// Null while no callback is subscribed.
        /// </summary>
        private Action<int> onCoinsUpdated;
        public void BuyCoins(int amount)
        {

        }

        public void SpendCoins(int amount)
        {

        }

        public void Subscribe(Action<int> callback)
        {
            // Subscribing the same callback twice makes it run twice, and it must be unsubscribed
            // twice.
            onCoinsUpdated += callback;
        }

        public void Unsubscribe(Action<int> callback)
        {
            if (onCoinsUpdated != null)
            {
                onCoinsUpdated -= callback;
            }
        }
    }
}
