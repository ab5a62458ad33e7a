/*
 * Shows one day of a sign-in reward grid and lets the player claim it. For normal cells, Awake
 * wires the claim button to send a sign request for the stored day. On reply, it copies the
 * returned sign list, cash and gold into the login data and grants that day's reward. Awake also
 * creates the fade tween on the today background. SetNormalRewardState then stores the day and
 * switches between claimable, claimed and locked visuals, and SetRewardInfo fills in the icon and
 * count or hides the cell.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using RenteNor.Singleton;
using UnityEngine.Events;
using Config;

public class SignRewardItem : MonoBehaviour {
    /// <summary>
    /// Stays -1 until SetNormalRewardState assigns a day, and clicks before then send nothing.
    /// </summary>
    private int day = -1;
    [SerializeField]
    private RewardType _rewardType;
    [SerializeField]
    private Image rewardImg;
    [SerializeField]
    private Text rewardNum;

    [Header("Normal")]
    [SerializeField]
    private GameObject haveGetBg;
    [SerializeField]
    private GameObject todayBg;
    [SerializeField]
    private Text rewardDay;
    [SerializeField]
    private Button getBtn;
    [SerializeField]
    private GameObject canGetParticle;

    public enum RewardType {
        normal,
        seven
    }

    private Tweener fadeAnim;

    void Awake() {
        if (_rewardType == RewardType.normal) {
            //签到
            getBtn.onClick.AddListener (
                () => {
                    if (day != -1) {
                        new CGSignTrigger (day).SendMessage (5000).
                        AddMessageEvent ((data) => {
                            GCSignTrigger gcTrigger = data as GCSignTrigger;
                            SceneDataManager.Instance.loginData.SetSignList (gcTrigger.signList);
                            SceneDataManager.Instance.loginData.SetCurrMoney ((float) gcTrigger.sumCash);
                            SceneDataManager.Instance.loginData.SetCurrGold (gcTrigger.currentGold);
                            RewardManager.Instance.AddReward (TemplateManager.Instance.GetData<SignRewardObject> (day).GetRewardData ());
                        });
                    }
                }
            );
        }
        if (_rewardType == RewardType.normal)
            fadeAnim = todayBg.GetComponent<Image> ().AddFadeAnim ();
    }

    private RewardState _rewardState;

    public void SetNormalRewardState(RewardState rewardState, int id) {
        if (_rewardType != RewardType.normal)
            return;
        _rewardState = rewardState;
        day = id;
        // Everything is reset first so that a reused cell keeps no visuals from its previous
        // state; only waitGet turns the button, particle and fade back on.
        getBtn.enabled = false;
        rewardDay.text = "第" + id.GetCNByNum () + "天";
        haveGetBg.gameObject.SetActive (false);
        todayBg.gameObject.SetActive (false);
        if (_rewardType == RewardType.normal) {
            // fadeAnim exists only for normal cells, and the early return above ensures this is
            // one.
            fadeAnim.Pause ();
            canGetParticle.gameObject.SetActive (false);
        }
        switch (_rewardState) {
            case RewardState.waitGet:
                getBtn.enabled = true;
                if(_rewardType == RewardType.normal)
                    canGetParticle.gameObject.SetActive(true);
                todayBg.gameObject.SetActive(true);
                fadeAnim.Play();
                break;
            case RewardState.haveGet:
                haveGetBg.gameObject.SetActive(true);
                break;
            case RewardState.cantGet:
                break;
        }
    }

    public void SetRewardInfo(Sprite rewardSprite = null, string _rewardNum = "") {
        // A null sprite, which is the default, hides the whole cell instead of showing an empty
        // slot.
        if (rewardSprite == null) {
            gameObject.SetActive (false);
            return;
        }
        rewardImg.sprite = rewardSprite;
        rewardNum.text = _rewardNum;
    }

}
