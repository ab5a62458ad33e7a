using DG.Tweening;
using UnityEngine;

namespace DalnoRa.Game.UI
{
    public class LevelAvatar : MonoBehaviour
    {
        private Tweener floating;

        /// <summary>
        /// Bobs the marker up and down for ever; further calls keep the running animation.
        /// </summary>
        public void StartFloatingAnimation()
        {
            if (floating != null)
            {
                return;
            }
            floating = transform.DOLocalMoveY(transform.localPosition.y + 20f, 0.8f)
                .SetEase(Ease.Linear)
                .SetLoops(-1, LoopType.Yoyo);
        }
    }
}
