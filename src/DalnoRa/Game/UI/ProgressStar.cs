using UnityEngine;
using UnityEngine.UI;

namespace DalnoRa.Game.UI
{
    /// <summary>
    /// This class controls each of the stars in the progress bar in the score screen.
    /// </summary>
    public class ProgressStar : MonoBehaviour
    {
        public Image image;
        public Sprite onSprite;
        public Sprite offSprite;
    
        // Use this for initialization
        private void Awake()
        {
            // Every star starts in its off state, so only Activate can light it.
            image.sprite = offSprite;
        }

        /// <summary>
        /// Activate only swaps the sprite, so calling it again changes nothing.
        /// </summary>
        public void Activate()
        {
            image.sprite = onSprite;
        }
    }
}
