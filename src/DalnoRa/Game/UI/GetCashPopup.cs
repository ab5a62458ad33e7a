/*
 * Popup that sets a fixed description text in Awake and can float a hidden tips element upward
 * once per click, blocking a new run while one is still moving.
 */
using DG.Tweening;
using DalnoRa.Core;
using RenteNor.Config;
using RenteNor.Debug;
using RenteNor.Singleton;
using RenteNor.Tracking;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace DalnoRa.Game.UI
{
    /// <summary>
    /// A popup that describes the cash prize for completing all the levels.
    /// </summary>
    public class GetCashPopup : Popup
    {
        [SerializeField]
        private Text desc;

        [SerializeField]
        private RectTransform tips;

        /// <summary>
        /// Holds the running tween so ShowTips can ignore clicks while it is moving.
        /// </summary>
        private Tween tipAnim;

        /// <summary>
        /// Starting position captured in Awake, so every run begins from the same place.
        /// </summary>
        private Vector3 originPos;

        private void Awake()
        {
            desc.text = "完成开心点点消所有关卡即可获得红包奖励！\n\n奖金<color=#FF0000><size=70>1000</size></color>元（支付宝秒提到账）";
            // The position is stored before the tips are hidden, so later runs can reset to it.
            originPos = tips.transform.localPosition;
            tips.gameObject.SetActive(false);
        }



        public void ShowTips()
        {
            // A click during a running animation is ignored instead of restarting it.
            if (tipAnim != null && tipAnim.IsPlaying())
            {
                return;
            }
            tips.transform.localPosition = originPos;
            tips.gameObject.SetActive(true);
            // Moves up 700 local units over 1.5 seconds, from the reset position.
            tipAnim = tips.DOLocalMoveY(tips.localPosition.y + 700, 1.5f);
            // The tips hide again once the move ends, ready for the next click.
            tipAnim.OnComplete(() =>
            {
                tips.gameObject.SetActive(false);
            });
        }


        public void OnClose()
        {
            Close();
        }

    }
}
