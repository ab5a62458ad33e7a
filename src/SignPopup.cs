/*
 * Daily sign-in popup. Awake collects the reward item views under the two lists and wires the
 * day-7 claim button. Start fills item icons and text from the SignRewardObject templates. Show,
 * which also runs on each Sign event, applies each day's state from the stored sign list. The
 * static isOpen flag is set by Show and cleared only in OnDestroy.
 */
using System.Collections.Generic;
using DG.Tweening;
using DalnoRa.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 签到弹窗
/// </summary>
public class SignPopup : DalnoRa.Core.Popup
{
    [SerializeField]
    Transform normalRewardList;
    //7day提示
    [SerializeField]
    Transform sevenRewardList;
    [SerializeField]
    Button sevenDayCanGetBG;
    [SerializeField]
    Image sevenDayHaveGetBG;
    
    public static bool isOpen = false;

    //日常
    SignRewardItem[] normalSignRewardItems;
    //七天~
    SignRewardItem[] sevenSignRewradItems;

    List<SignData> SignDatas;

    Tweener sevenDayFadeAnim;
    
    protected override void Awake()
    {
        base.Awake();
        normalSignRewardItems = normalRewardList.GetComponentsInChildren<SignRewardItem>();
        sevenSignRewradItems = sevenRewardList.GetComponentsInChildren<SignRewardItem>();
        //领取大礼
        sevenDayCanGetBG.onClick.AddListener(() =>
        {
            // Claiming day 7 replaces the stored sign list, money and gold from the reply and
            // grants the template 7 rewards locally.
            new CGSignTrigger(7).SendMessage().AddMessageEvent((GCBase data) =>
            {
                GCSignTrigger gcst = data as GCSignTrigger;
                SceneDataManager.Instance.loginData.SetSignList(gcst.signList);
                SceneDataManager.Instance.loginData.SetCurrMoney(gcst.sumCash);
                SceneDataManager.Instance.loginData.SetCurrGold(gcst.currentGold);
                RewardManager.Instance.AddReward(Config.TemplateManager.Instance.GetData<SignRewardObject>(7).GetRewardData());
            });
        });

        // Removed again in OnDestroy, so a destroyed popup is not called by the event.
        EventManager.Instance.AddEvent(EventManager.EventType.Sign,Show);
        sevenDayFadeAnim = sevenDayCanGetBG.GetComponent<Image>().AddFadeAnim();
    }

    private void OnDestroy()
    {
        isOpen = false;
        EventManager.Instance.RemoveEvent(EventManager.EventType.Sign,Show);
    }

    void Start()
    {
        #region  初始化每日登陆信息
        for (int i = 0; i < normalSignRewardItems.Length; i++)
        {
            // Item i shows the first reward of template i + 1, so the item order under
            // normalRewardList must follow the days.
            SignRewardData record = Config.TemplateManager.Instance.GetData<SignRewardObject>(i + 1).GetRewardData()[0];
            normalSignRewardItems[i].SetRewardInfo(RewardManager.Instance.GetRewardSprite(record), RewardManager.GetRewardDesc(record));
        }
        #endregion

        #region 累计登录初始化物品
        for (int i = 0; i < sevenSignRewradItems.Length; i++)
        {
            var signCount = Config.TemplateManager.Instance
                .GetData<SignRewardObject>(7).GetRewardData().Count;

            // Template 7 may hold fewer rewards than there are slots; the extra slots get no
            // sprite and empty text.
            if (i < signCount)
            {

                SignRewardData record = Config.TemplateManager.Instance.GetData<SignRewardObject>(7).GetRewardData()[i];
                sevenSignRewradItems[i].SetRewardInfo(RewardManager.Instance.GetRewardSprite(record), RewardManager.GetRewardDesc(record));
            }
            else
            {
                sevenSignRewradItems[i].SetRewardInfo(null, "");
            }
        }
        #endregion
    }

    public void Show()
    {
        isOpen = true;
        SignDatas = SceneDataManager.Instance.loginData.GetSignList();
        for (int i = 0; i < SignDatas.Count; i++)
        {
            SetRewardState((RewardState)SignDatas[i].state, SignDatas[i].day);
        }
    }

    /// <summary>
    /// 刷新item显示
    /// </summary>
    public void SetRewardState(RewardState rewardState,int day)
    {
        // Every call pauses the fade first, so it stays running only if the last call in Show's
        // loop is a day-7 entry in waitGet; a later entry for days 1 to 6 pauses it.
        sevenDayFadeAnim.Pause();
        // Days 1 to 6 map to normalSignRewardItems[day - 1]; any day above 6 is treated as the
        // seven-day reward.
        if (day <= 6)
        {
            normalSignRewardItems[day-1].SetNormalRewardState(rewardState,day);
            return;
        }

        if (rewardState == RewardState.waitGet)
        {
            sevenDayFadeAnim.Play();
            sevenDayCanGetBG.gameObject.SetActive(true);
        }
        else
        {
            sevenDayCanGetBG.gameObject.SetActive(false);
        }
        
        if (rewardState == RewardState.haveGet)
        {
            sevenDayHaveGetBG.enabled = true;
        }
        else
        {
            sevenDayHaveGetBG.enabled = false;
        }
    }
}
