/*
 * Drives the cash red-envelope flow. It shows either a "watch ad" or a "cash" entry button,
 * animates the envelope appearing and opening, requests the opening from the server, and shows the
 * new balance. A small state machine (NoRed, HaveRed, OpenIng) decides whether a tap may start a
 * request. Depending on balance and send/receive times, that request may first require a rewarded
 * video. Panels appear and disappear through ObjShowAnim, and hide callers deactivate objects in
 * the tween's OnComplete. The same object also holds the account-info form and the cash-record
 * panel.
 */
using DG.Tweening;
using DalnoRa.Core;
using DalnoRa.Game.Common;
using RenteNor;
using RenteNor.Config;
using RenteNor.Tracking;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class RedEnvelopeManager : MonoBehaviour
{
    /// <summary>
    /// A newer instance wins: Awake destroys the previous instance's GameObject and takes its
    /// place.
    /// </summary>
    public static RedEnvelopeManager Instance;

    [SerializeField]private GameObject mask;
    [SerializeField]private GameObject waitOpen;
    [SerializeField]private GameObject haveOpen;
    [SerializeField]private GameObject haveOne;
    [SerializeField]private GameObject cashTips;
    [SerializeField]private Text currRedNum;

    [SerializeField] private GameObject getCash;
    [SerializeField] private GameObject getAD;
    [SerializeField] private Text cashNum;
    [SerializeField] private Text waitOpenDesc;
    [SerializeField] private Text allRedNum;
    [SerializeField] private GameObject cashRecordBtn;
    [SerializeField] private GameObject cashBtn;
    [SerializeField] private GameObject wheelBtn;

    private GameObject getADIcon;
    private Sequence haveOneAnim;
    private Sequence getADAnim;
    private Transform cashTipsObj;

    /// <summary>
    /// OpenIng blocks OpenRedEnvelope while a request is pending. The reply handler and the show
    /// methods set HaveRed again.
    /// </summary>
    private enum OpenRedState
    {
        NoRed,
        HaveRed,
        OpenIng
    }

    private const float animEuler = 30;
    private const float animTime = 0.05f;

    private OpenRedState currOpenRedState = OpenRedState.NoRed;

    //控制时间间隔
    public DateTime lastCashSendTime = new DateTime();
    private int CashLimit = ConfigManager<PuzzleConfig>.Instance.GetConfig().redPacketCashLimit;
    public DateTime lastCashReceiveTime = new DateTime();

    private bool isHaveOneAnimHavePlay = false;

    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(Instance.gameObject);
        }
        Instance = this;

        // All panels start hidden, and callers open them later through ObjShowAnim.
        fillInfo.SetActive(false);
        SubInfo.SetActive(false);
        getADIcon = getAD.transform.Find("Icon").gameObject;
        cashTips.SetActive(false);
        cashTipsObj = cashTips.transform.GetChild(0);
        haveOne.SetActive(false);
        waitOpenDesc.text = "<size=100>恭喜!</size>\n\n<size=50><color=#FBB554>您获得了一个现金红包</color></size>";
        mask.SetActive(false);
        waitOpen.SetActive(false);
        haveOpen.SetActive(false);
        getAD.SetActive(false);
        getCash.SetActive(false);
        cashRecord.SetActive(false);

        // Icon wobble loop. It alternates -30 and +15 degrees three times and settles at -11, with
        // 0.05 s per step. That is 0.35 s of motion plus a 1 s pause, played back and forth
        // forever, and paused until a "watch ad" button appears.
        getADAnim = DOTween.Sequence();
        getADAnim.Append(getADIcon.transform.DORotate(new Vector3(0, 0, -animEuler), animTime));
        getADAnim.Append(getADIcon.transform.DORotate(new Vector3(0, 0, animEuler / 2), animTime));
        getADAnim.Append(getADIcon.transform.DORotate(new Vector3(0, 0, -animEuler), animTime));
        getADAnim.Append(getADIcon.transform.DORotate(new Vector3(0, 0, animEuler / 2), animTime));
        getADAnim.Append(getADIcon.transform.DORotate(new Vector3(0, 0, -animEuler), animTime));
        getADAnim.Append(getADIcon.transform.DORotate(new Vector3(0, 0, animEuler / 2), animTime));
        getADAnim.Append(getADIcon.transform.DORotate(new Vector3(0, 0, -11), animTime));
        getADAnim.AppendInterval(1);
        getADAnim.SetLoops(-1, LoopType.Yoyo);
        getADAnim.Pause();

        haveOneAnim.Pause();
    }

    void Start()
    {
        RefreshButtonState();
    }

    public void RefreshButtonState()
    {
        if(wheelBtn!= null)
        {
            wheelBtn.SetActive(ConfigManager<PuzzleConfig>.Instance.GetConfig().isOpenRedEnvelope);
        }

        RefreshState();
    }

    #region 领取红包
    public void RefreshState()
    {
        // With the feature switched off in config, the buttons keep whatever state they already
        // had.
        if(!ConfigManager<PuzzleConfig>.Instance.GetConfig().isOpenRedEnvelope)
        {
            return;
        }
        // A logged-out player always gets the cash button. A logged-in player gets the ad button
        // with its wobble if the server reported a waiting packet, otherwise the cash button.
        if (SceneDataManager.Instance.loginState != LoginState.HaveLogin)
        {
            getAD.SetActive(false);
            getCash.SetActive(true);
        }
        else
        {
            getAD.SetActive(false);
            getCash.SetActive(false);

            if (SceneDataManager.Instance.loginData.user.hasRedPacket)
            {
                //可以领取现金
                getAD.SetActive(true);
                getADAnim.Play();
            }
            else
            {
                //不可以领取现金
                getCash.SetActive(true);
            }

            
            // Balance text is the current money with the currency unit appended, for example 3.5
            // becomes "3.5元".
            cashNum.text = SceneDataManager.Instance.loginData.GetCurrMoney() + "元";

            cashRecordBtn.gameObject.SetActive(false);
        }
    }
   
    public void ShowWaitOpen()
    {
        // Marks an envelope as ready, so the open button in the wait panel can start a request.
        currOpenRedState = OpenRedState.HaveRed;
        DataTrackingManager.Instance.trackEvent("UIClick_RedPacket_WaitOpenBtn", new Dictionary<string, string>() { { "UIClick_RedPacket_WaitOpenBtn", "" } });
        mask.SetActive(true);
        ObjShowAnim(waitOpen.transform, true);
        haveOpen.SetActive(false);

        getADAnim.Play();
        RefreshState();

    }
    public void ShowHaveOpen(string moneyNum)
    {
        // Hides the wait panel with a shrink and pops the opened panel with the amount just
        // received. The balance moves to y 280 to make room for the amount.
        isHaveOneAnimHavePlay = false;
        getADAnim.Pause();
        mask.SetActive(true);
        ObjShowAnim(waitOpen.transform, false)
            .OnComplete(()=> {
                waitOpen.SetActive(false);
            });
        ObjShowAnim(haveOpen.transform, true);
        currRedNum.text = moneyNum + "元";
        allRedNum.text = "余额："+ SceneDataManager.Instance.loginData.GetCurrMoney() + "元";
        allRedNum.transform.localPosition = new Vector3(0, 280, 0);
        currRedNum.gameObject.SetActive(true);
        RefreshState();
    }
    #region  打开红包
    public void OpenRedEnvelope()
    {
        // Only a ready envelope can be opened. While a request is pending the state is OpenIng and
        // taps are ignored.
        if (currOpenRedState != OpenRedState.HaveRed)
        {
            return;
        }
        // Balances below 1 open at once without a video.
        if (SceneDataManager.Instance.loginData.GetCurrMoney() < 1)
        {
            RequestOpenRed();
            return;
        }
        // Goes straight to the request when the last send came more than 5 s after the last reply.
        // For example, a send at 10:00:10 after a reply at 10:00:00 gives 10 s. Once a reply
        // arrives, receive is later than send, the difference is negative, and the next open needs
        // the rewarded video.
        if ((lastCashSendTime - lastCashReceiveTime).TotalSeconds > 5)
        {
            RequestOpenRed();
            return;
        }
        PuzzleADManager.Instance.ShowRewardVideo("GetRedEnvelope", () => { RequestOpenRed(); });

    }
    private void RequestOpenRed()
    {
        currOpenRedState = OpenRedState.OpenIng;
        new CGOpenRed().SendMessage(5000).AddMessageEvent((data) => {
            var receive = data as GCOpenRed;

            // The server returns the new total, which replaces the local balance instead of being
            // added to it.
            SceneDataManager.Instance.loginData.SetCurrMoney((float)receive.sumCash);
            Instance.lastCashReceiveTime = DateTime.Now;
            //沉迷提示
            if (receive.isIndulge)
            {
                // The health notice is shown at most once per calendar day, keyed by today's date
                // string. The flag is set only when a game scene exists to show it, so otherwise a
                // later reply tries again.
                if (PlayerPrefs.GetInt(DateTime.Today.ToString() + "isIndulge", 0) == 0)
                {
                    if (DalnoRa.Game.Scenes.GameScene.Instance != null)
                    {
                        DalnoRa.Game.Scenes.GameScene.Instance.OpenTipsWindow("健康提示", "[健康系统]您今日的游戏时长已经很长了，根据健康系统规则，您将在今天接下来的时间内游戏收益减少，请您注意游戏，合理安排游戏时间。(收益将在明日恢复)");
                        PlayerPrefs.SetInt(DateTime.Today.ToString() + "isIndulge", 1);
                    }
                }
            }

            // The packet is consumed, so RefreshState in ShowHaveOpen now shows the cash button
            // instead of the ad button.
            SceneDataManager.Instance.loginData.user.hasRedPacket = false;
            currOpenRedState = OpenRedState.HaveRed;
            Instance.ShowHaveOpen(receive.GetRedMoney());


        });
        lastCashSendTime = DateTime.Now;
    }
    #endregion

    public void CloseRedEnvelope()
    {
        if (haveOpen.activeSelf)
        {
            // Each open panel shrinks away, and the shared mask is hidden only when that shrink
            // completes.
            ObjShowAnim(haveOpen.transform, false)
                    .OnComplete(() => {
                        haveOpen.SetActive(false);
                        mask.SetActive(false);
                    });
        }
        if(waitOpen.activeSelf)
        {
            ObjShowAnim(waitOpen.transform, false)
                   .OnComplete(() => {
                       waitOpen.SetActive(false);
                       mask.SetActive(false);
                   });
        }
        RefreshState();
    }
    public void GetCashHandler()
    {
        DataTrackingManager.Instance.trackEvent("UIClick_RedPacket_NoRedOpenRedBtn", new Dictionary<string, string>() {
            { "UIClick_RedPacket_NoRedOpenRedBtn_PlayerMoney", SceneDataManager.Instance.loginData.GetCurrMoney().ToString() },
            { "UIClick_RedPacket_NoRedOpenRedBtn_PlayerADCount", SceneDataManager.Instance.loginData.user.totalAdCount.ToString() }
        });
        mask.SetActive(true);
        // Reuses the opened panel to show only the balance. The amount line is hidden and the
        // balance drops to y 200.
        ObjShowAnim(haveOpen.transform, true);
        currRedNum.gameObject.SetActive(false);
        allRedNum.text = "余额：" + SceneDataManager.Instance.loginData.GetCurrMoney() + "元";
        allRedNum.transform.localPosition = new Vector3(0, 200, 0);
    }
    public void GetADHandler()
    {
        DataTrackingManager.Instance.trackEvent("UIClick_RedPacket_HaveRedOpenRedBtn", new Dictionary<string, string>() {
            { "UIClick_RedPacket_HaveRedOpenRedBtn_PlayerMoney", SceneDataManager.Instance.loginData.GetCurrMoney().ToString() },
            { "UIClick_RedPacket_HaveRedOpenRedBtn_PlayerADCount", SceneDataManager.Instance.loginData.user.totalAdCount.ToString() }
        });
        ShowWaitOpen();
    }

    public void ShowHaveOneAnim()
    {
        currOpenRedState = OpenRedState.HaveRed;
        // Each call builds a new sequence from a fixed start. The envelope drops 200 units from y
        // 452 to 252 in 0.5 s, waits 0.5 s, then shrinks to 0.3 while flying to the ad button's
        // world position in 0.5 s, 1.5 s in all.
        haveOne.transform.localPosition = new Vector3(0, 452, 0);
        haveOne.transform.localScale = Vector3.one;
        haveOneAnim = DOTween.Sequence();
        haveOneAnim.Append(haveOne.transform.DOLocalMoveY(haveOne.transform.localPosition.y - 200, 0.5f));
        haveOneAnim.AppendInterval(0.5f);
        haveOneAnim.Append(haveOne.transform.DOScale(Vector3.one * 0.3f, 0.5f));
        haveOneAnim.Join(haveOne.transform.DOMove(getAD.transform.position, 0.5f));
        // When the envelope lands, it and the mask are hidden and the ad button starts its wobble.
        haveOneAnim.OnComplete(() =>
        {
            haveOne.gameObject.SetActive(false);
            mask.gameObject.SetActive(false);
            getADAnim.Play();
        });
        haveOne.SetActive(true);
        haveOneAnim.Play();
        isHaveOneAnimHavePlay = true;
    }
    private Tween ObjShowAnim(Transform obj, bool state)
    {
        // Showing activates the object and grows it from half size with an overshoot over 0.5 s.
        // Hiding shrinks it from full size to 0.1 over 0.2 s but leaves it active, so callers
        // deactivate it in OnComplete.
        if (state)
        {
            obj.gameObject.SetActive(true);
            obj.localScale = Vector3.one * 0.5f;
            return obj.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
        }
        else
        {
            obj.localScale = Vector3.one * 1;
            return obj.DOScale(Vector3.one * 0.1f, 0.2f).SetEase(Ease.InBack);
        }

    } 
    #endregion

    public void OpenCashTips()
    {
        GlobalUtil.OpenNewGetCashPopup();
    }

    public void CloseCashTips()
    {
        ObjShowAnim(cashTipsObj, false).OnComplete(() => { cashTips.SetActive(false); });
    }

    public bool isShowingRedEnvelope()
    {
        // The mask is on while any envelope panel is up, so its state is used as the "showing"
        // flag.
        return mask.gameObject.activeSelf;
    }

    #region 身份信息填写

    [SerializeField]private GameObject fillInfo;

    public void ShowFillInfo()
    {
        ObjShowAnim(fillInfo.transform, true);
    }


    [SerializeField] private InputField nameInput;
    [SerializeField] private InputField acountInput;
    [SerializeField] private InputField phoneInput;

    [SerializeField] private GameObject SubInfo;
    [SerializeField] private Text acountText;
    [SerializeField] private Text idText;
    public bool isHaveSub = false;

    public void ShowSubInfo()
    {
        ObjShowAnim(SubInfo.transform, true);
    }

    public void ReceiveSubResult(GCBase msg)
    {
        // Clears the in-flight flag so the form can be submitted again whatever the result.
        isHaveSub = false;
        var data = msg as GCCashTrigger;
        if (data.isCash)
        {
            //提交成功
            ShowSubInfo();
            acountText.text = acountInput.text+"（已绑定）";
            // The displayed id is the first 8 characters of the returned uuid followed by the
            // player id, so uuid must have at least 8 characters.
            idText.text = data.uuid.Substring(0,8)+ PuzzleNetManager.Instance.playerId;
        }
        else
        {
            TipsManager.Instance.ShowTips(data.TIP);
        }

        RefreshState();
        //账号余额刷新
        allRedNum.text = "余额：" + SceneDataManager.Instance.loginData.GetCurrMoney() + "元";
    }

    public void CloseInfo()
    {
        // Closes whichever of the info, submitted-info and cash-record panels is open. Several can
        // close in one call.
        if (fillInfo.activeSelf)
        {
            ObjShowAnim(fillInfo.transform, false).OnComplete(() => { fillInfo.SetActive(false); });
        }
        if (SubInfo.activeSelf)
        {
            ObjShowAnim(SubInfo.transform, false).OnComplete(() => { SubInfo.SetActive(false); });
        }
        if (cashRecord.activeSelf)
        {
            CloseCashRecord();
        }
    }

    public void OnSubInfoHandle()
    {
        // Checks run in order and stop at the first failure with its own tip. The phone number
        // must be exactly 11 characters. Only a fully valid form sets isHaveSub, which blocks
        // repeats until ReceiveSubResult clears it.
        if (isHaveSub)
        {
            return;
        }
        if (nameInput.text == "")
        {
            TipsManager.Instance.ShowTips("请输入姓名");
            return;
        }
        if (acountInput.text == "")
        {
            TipsManager.Instance.ShowTips("请输入支付宝账号");
            return;
        }
        if (phoneInput.text == "")
        {
            TipsManager.Instance.ShowTips("请输入手机号");
            return;
        }
        if (phoneInput.text.Length != 11)
        {
            TipsManager.Instance.ShowTips("请输入正确的手机号");
            return;
        }
        isHaveSub = true;
    }
    #endregion

    #region 现金记录

    [SerializeField]private GameObject cashRecord;
    [SerializeField] private Text recordID;
    [SerializeField] private Text recordDate;
    [SerializeField] private Text recordCashNum;

    public void OpenCashRecord()
    {

        var data = PuzzleMatchManager.Instance.lastCashRecord;
    }
    public void CloseCashRecord()
    {
        ObjShowAnim(cashRecord.transform, false).OnComplete(() => { cashRecord.SetActive(false); });
    }

    #endregion 
}
