/*
 * Drives a friends tab built from four sub-pages in pageList: 0 summary, 1 friend list, 2 income
 * records, 3 multiplier rules. The button handlers wired in Awake go through OpenPage, which first
 * starts the data load for the target page and then switches visibility. Summary figures come from
 * SceneDataManager.loginData once FriendDataManager's info request calls RefreshFriendMoneyData.
 * Tier data come from FriendMultipleObject templates looked up by 1-based id. Both lists are drawn
 * by UIScrollControl, which calls back per row with an index into friendList or shouyiList.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Config;
using Tools.UI;
using RenteNor.Singleton;
using RenteNor.Tracking;
using Tools;
using DalnoRa.Game.Popups;
using DalnoRa.Game.Scenes;
using DalnoRa.Core;

public class FriendPage : MonoBehaviour, IPage
{
    /// <summary>
    /// Indexed by page id 0 to 3; OpenPage activates only the entry whose index equals the id.
    /// </summary>
    [SerializeField] private GameObject[] pageList;

    #region 首页0

    [Header("-----Content1")]
    [Header("Page1")]

    [SerializeField] private Button openInviteRecord;//查看好友列表

    [SerializeField] private HeadIconItem friendHeadIcon1;
    [SerializeField] private HeadIconItem friendHeadIcon2;
    [SerializeField] private Button inviteFriendButton;
    #endregion

    [Header("-----Content2")]
    [SerializeField] private Button openTravelGroupRule;//查看详细规则
    [SerializeField] private Button openTravelGroupIncomeDetail;//查看详细收益
    [SerializeField] private Button openGlobalExplain;//全局说明
    [SerializeField] private Button openIncomeExplain;//收益说明

    [SerializeField] private Text friendCountText;
    [SerializeField] private Text friendTotalMoney;
    [SerializeField] private Text level1FriendMoney;
    [SerializeField] private Text level2FriendMoney;
    [SerializeField] private Text allFriendTodayMoney; //一级与二级好友收益合计

    [SerializeField] private Text progressDesc;//描述文本
    [SerializeField] private Text progressMoney; //显示收益余额
    [SerializeField] private Text progressMoneyDesc; //显示文本余额描述
    [SerializeField] private Image progressBar;
    [SerializeField] private Text rocketTips; //火箭显示倍率

    [Header("-----Content3")]
    [SerializeField] private GameObject MyInviteHavePage;//有邀请人
    [SerializeField] private GameObject MyInviteNoPage;//无邀请人

    [SerializeField] private HeadIconItem inviteManIcon; //邀请人头像
    [SerializeField] private Text inviteManDesc; //文字描述
    [SerializeField] private Button openInviteInfoBtn;

    #region 好友列表页面1
    [Header("Page2")]
    [SerializeField] private UIScrollControl friendListScrollControl;
    [SerializeField] private ScrollRect friendListScrollRect;

    [SerializeField] private Button page2BackBtn;
    /// <summary>
    /// Tabs on the list page that select friend category 1, 2 or 3 for
    /// FriendDataManager.GetFriendData; currPage1Chose records which one is on.
    /// </summary>
    [SerializeField] private MenuToggleItem friend1MenuToggleItem;
    [SerializeField] private MenuToggleItem friend2MenuToggleItem;
    [SerializeField] private MenuToggleItem friend3MenuToggleItem;
    #endregion

    #region 收益明细页面2
    [Header("Page3")]
    [SerializeField] private UIScrollControl shouRuListScrollControl;
    [SerializeField] private ScrollRect shouRuListScrollRect;
    [SerializeField] private Button page3BackBtn;

    #endregion

    #region 规则页面3
    [Header("Page4")]
    [SerializeField] private Button page4BackBtn;
    [SerializeField] private GameObject BeiLvTableList; //倍率表
    #endregion


    /// <summary>
    /// Category-1 friends read in OpenPage(0) to fill up to two avatars on the summary.
    /// </summary>
    private List<FriendEntity> _friendEntities;
    /// <summary>
    /// Id of the visible page; it starts at 0, so the first OpenPage(0) leaves pageList visibility
    /// unchanged.
    /// </summary>
    private int currPageId;
    /// <summary>
    /// Row prefab for the friend list, loaded once here and handed to UIScrollControl on each
    /// refresh.
    /// </summary>
    private GameObject friendItem;
   

    /// <summary>
    /// Wires every button and tab once; each handler plays the button sound, and most of them go
    /// through OpenPage.
    /// </summary>
    private void Awake()
    {
        friendItem = Resources.Load<GameObject>("Item/FriendItem");

        openInviteRecord.onClick.AddListener(() =>
        {
            DataTrackingManager.Instance.trackEvent("UIClick_friendPage_OpenFriendListBtn", new Dictionary<string, string>() { { "UIClick_friendPage_OpenFriendListBtn", "" } });
            SoundManager.instance.PlayButtonSound();
            OpenPage(1);
        });

        openTravelGroupRule.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayButtonSound();
            OpenPage(3);
        });

        openTravelGroupIncomeDetail.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayButtonSound();
            OpenPage(2);
        });

        // Clears the tab chosen on the list page before returning to the summary; Close does the
        // same.
        page2BackBtn.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayButtonSound();
            if (currPage1Chose == 1)
                friend1MenuToggleItem.SetToggleState(false);
            else if (currPage1Chose == 2)
                friend2MenuToggleItem.SetToggleState(false);
            else if (currPage1Chose == 3)
                friend3MenuToggleItem.SetToggleState(false);

            OpenPage(0);
        });

        page3BackBtn.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayButtonSound();
            OpenPage(0);
        });

        page4BackBtn.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayButtonSound();
            OpenPage(0);
        });

        inviteFriendButton.onClick.AddListener(() =>
        {
            DataTrackingManager.Instance.trackEvent("UIClick_friendPage_OpenSharePageBtn", new Dictionary<string, string>() { { "UIClick_friendPage_OpenSharePageBtn", "" } });
            SoundManager.instance.PlayButtonSound();
            GlobalUtil.OpenSharePopup();
        });

        openInviteInfoBtn.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayButtonSound();
            DataTrackingManager.Instance.trackEvent("UIClick_friendPage_OpenInviteInfoBtn", new Dictionary<string, string>() { { "UIClick_friendPage_OpenInviteInfoBtn", "" } });
            LevelScene.Instance.OpenPopup<MyInviteInfoPopup>("Popups/MyInviteInfoPopUp", (MyInviteInfoPopup window) =>
            {
                window.Show();
            });
        });

        openGlobalExplain.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayButtonSound();
            LevelScene.Instance.OpenPopup<TipsPopUp>("Popups/TipsPopUp", (TipsPopUp tipsPopUp) =>
            {
                tipsPopUp.ShowTips("当前总收益说明", "好友收入来源于好友奖励活动。根据好友收益规则，收入根据直邀好友、扩散好友的【活跃时长】、【看视频贡献比例】、【邀请好友数】、【视频平台出价】等综合因素计算，好友越多，每天的收益越多，1个直邀好友=2个扩散好友。");
            });
        });

        openIncomeExplain.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayButtonSound();
            LevelScene.Instance.OpenPopup<TipsPopUp>("Popups/TipsPopUp", (TipsPopUp tipsPopUp) =>
            {
                tipsPopUp.ShowTips("阶段目标说明", "1、阶段目标达成后，资金将划入钱包，可提现；\n2、所处的阶段越高，额外获得收益越多，当前收益=好友活跃收益*阶段倍率");
            });
        });

        // Only the on state is handled; a callback carrying false does nothing.
        friend1MenuToggleItem.AddOnClickEvent((state) =>
        {
            if(state)
            {
                SoundManager.instance.PlayButtonSound();
                currPage1Chose = 1;
                OpenFriendListPage();
            }  
        });
        friend2MenuToggleItem.AddOnClickEvent((state) =>
        {
            if (state)
            {
                SoundManager.instance.PlayButtonSound();
                currPage1Chose = 2;
                OpenFriendListPage();
            }
        });
        friend3MenuToggleItem.AddOnClickEvent((state) =>
        {
            if (state)
            {
                SoundManager.instance.PlayButtonSound();
                currPage1Chose = 3;
                OpenFriendListPage();
            }
        });

    }


    void Start()
    {
        // Sizes each scroll content to its ScrollRect's own rect before any rows are added.
        shouRuListScrollRect.content.sizeDelta = new Vector2(shouRuListScrollRect.GetComponent<RectTransform>().rect.width, shouRuListScrollRect.GetComponent<RectTransform>().rect.height);
        friendListScrollRect.content.sizeDelta = new Vector2(friendListScrollRect.GetComponent<RectTransform>().rect.width, friendListScrollRect.GetComponent<RectTransform>().rect.height);

        // Fills the rule table row by row from templates with ids 1 to N: with 5 rows and 3
        // templates, rows 0 to 2 get ids 1 to 3 and rows 3 and 4 are hidden.
        TravelExplainTableItem[] travelExplainTableItems = BeiLvTableList.GetComponentsInChildren<TravelExplainTableItem>();

        for (int i = 0; i < travelExplainTableItems.Length; i++)
        {
            if (i >= SingletonMonoBehaviour<TemplateManager>.Instance.GetAllData<FriendMultipleObject>().Count)
            {
                travelExplainTableItems[i].gameObject.SetActive(false);
                continue;
            }

            travelExplainTableItems[i].gameObject.SetActive(true);
            travelExplainTableItems[i].SetTableValue(SingletonMonoBehaviour<TemplateManager>.Instance.GetData<FriendMultipleObject>(i + 1));
        }

    }

    public void Init()
    {
    }

    /// <summary>
    /// Re-entering the tab always lands on the summary and requests its data again.
    /// </summary>
    public void Open()
    {
        gameObject.SetActive(true);
        OpenPage(0);
    }

    /// <summary>
    /// Turns off the chosen tab and hides the whole tab; currPageId keeps its value, and the next
    /// Open goes back to page 0.
    /// </summary>
    public void Close()
    {
        if (currPage1Chose == 1)
            friend1MenuToggleItem.SetToggleState(false);
        else if (currPage1Chose == 2)
            friend2MenuToggleItem.SetToggleState(false);
        else if (currPage1Chose == 3)
            friend3MenuToggleItem.SetToggleState(false);
        gameObject.SetActive(false);
    }

    private void OpenPage(int id)
    {
        // Nothing opens before login data exist, and the page switch below is skipped as well.
        if (SceneDataManager.Instance.loginData == null)
        {
            return;
        }

        if (id == 0)
        {
            // RefreshFriendMoneyData runs when this request calls back, while the avatars below
            // are filled from whatever GetFriendData(1) returns now, without waiting for that
            // callback.
            FriendDataManager.Instance.RequestFriendInfo(RefreshFriendMoneyData);
            _friendEntities = FriendDataManager.Instance.GetFriendData(1);
            // Both avatars are hidden first, then shown for as many friends as exist, up to two.
            friendHeadIcon1.gameObject.SetActive(false);
            friendHeadIcon2.gameObject.SetActive(false);
            if (_friendEntities.Count >= 2)
            {
                friendHeadIcon1.SetUrl(_friendEntities[0].icon);
                friendHeadIcon2.SetUrl(_friendEntities[1].icon);
                friendHeadIcon1.gameObject.SetActive(true);
                friendHeadIcon2.gameObject.SetActive(true);
            }
            else if (_friendEntities.Count == 1)
            {
                friendHeadIcon1.SetUrl(_friendEntities[0].icon);
                friendHeadIcon1.gameObject.SetActive(true);
            }

        }
        else if (id == 1)
        {
            // Opening the list resets it to tab 1 and loads category 1.
            currPage1Chose = 1;
            friend1MenuToggleItem.SetToggleState(true);
            OpenFriendListPage();
        }
        else if (id == 2)
        {
            OpenShouYiMingXi();
        }
        else
        {
        }
        // Data are requested even when the page is already showing; only the visibility loop below
        // is skipped.
        if (id == currPageId) { return; }

        for (int i = 0; i < pageList.Length; i++)
        {
            if (i == id)
            {
                pageList[i].SetActive(true);
            }
            else
            {
                pageList[i].SetActive(false);
            }
        }

        currPageId = id;
    }


    /// <summary>
    /// Returns a position one screen width to the right; GetHideEndPos returns the mirror position
    /// to the left.
    /// </summary>
    private float GetShowStartPos()
    {
        return UnityEngine.Screen.width;
    }

    private float GetHideEndPos()
    {
        return -UnityEngine.Screen.width;
    }

    private void RefreshFriendMoneyData()
    {
        // When GetWXToken returns an empty string, the summary keeps its previous text.
        if (string.IsNullOrEmpty(SceneDataManager.Instance.GetWXToken()))
        {
            return;
        }
        friendCountText.text = "好友人数：" + SceneDataManager.Instance.loginData.user.friendNum;
        // A non-null result means the user's multiplier matches the last tier, so the bar is shown
        // full and no money target is given.
        FriendMultipleObject maxMultiData = GetMaxMultiData(SceneDataManager.Instance.loginData.user.friendMultiple);
        if (maxMultiData != null)
        {
            progressMoney.text = "最高阶段";
            progressMoneyDesc.text = "最高阶段";
            progressDesc.text = "已达到最高阶段";
            progressBar.fillAmount = 1;
            rocketTips.text = maxMultiData.showMulti + "倍加速";
        }
        else
        {
            // Otherwise the current tier is found by multiplier, and progress is friendMoney over
            // the tier's money: friendMoney 3 and money 10 give 30 percent and a fillAmount of
            // 0.3.
            FriendMultipleObject friendMultipleObject = GetMultiData(SceneDataManager.Instance.loginData.user.friendMultiple);
            progressMoney.text = friendMultipleObject.showMoney + "<size=30>元</size>";
            progressMoneyDesc.text = "第" + GlobalUtil.GetCNByNum(friendMultipleObject.progress) +"阶段×"+ friendMultipleObject.showMulti +"倍加速";
            progressDesc.text = "已解锁" + QFormat(SceneDataManager.Instance.loginData.user.friendMoney * 100d / friendMultipleObject.money) + "%,解锁后" + friendMultipleObject.showMoney + "元现金将自动存入钱包<color=#FF0000>×" + friendMultipleObject.showMulti + "倍加速</color>";
            progressBar.fillAmount = (float)SceneDataManager.Instance.loginData.user.friendMoney / friendMultipleObject.money;
            rocketTips.text = friendMultipleObject.showMulti + "倍加速";
        }


        friendTotalMoney.text = QFormat(SceneDataManager.Instance.loginData.user.friendMoney) + "<size=30>元</size>";
        level1FriendMoney.text = QFormat(SceneDataManager.Instance.loginData.user.level1FriendMoney) + "<size=30>元</size>";
        level2FriendMoney.text = QFormat(SceneDataManager.Instance.loginData.user.level2FriendMoney) + "<size=30>元</size>";
        // Today's total adds the level-1 and level-2 amounts before formatting, so it is not the
        // sum of the two rounded texts.
        allFriendTodayMoney.text = QFormat(SceneDataManager.Instance.loginData.user.level1FriendMoney + SceneDataManager.Instance.loginData.user.level2FriendMoney) + "<size=30>元</size>";

        // Shows the inviter card when login data carry inviter info, and the no-inviter
        // placeholder otherwise.
        if (SceneDataManager.Instance.loginData.InviterInfo != null)
        {
            MyInviteHavePage.SetActive(true);
            MyInviteNoPage.SetActive(false);
            inviteManIcon.SetUrl(SceneDataManager.Instance.loginData.InviterInfo.icon);
            inviteManDesc.text = "他邀请了" + SceneDataManager.Instance.loginData.InviterInfo.friendNum + "人,累计收益<color=#FF0000>" + SceneDataManager.Instance.loginData.InviterInfo.totalFriendProfit + "</color>元";
        }
        else
        {
            MyInviteHavePage.SetActive(false);
            MyInviteNoPage.SetActive(true);
        }
    }

    /// <summary>
    /// Friend category shown on the list page, 1 to 3; it is read again when the list request calls
    /// back.
    /// </summary>
    private int currPage1Chose = 1;
    private List<FriendEntity> friendList = new List<FriendEntity>();

    private void OpenFriendListPage()
    {
        // RefreshList reads currPage1Chose at callback time, so if the tab changes before the
        // reply arrives, the list shows the newer tab.
        FriendDataManager.Instance.RequestFriendData(() =>
        {
            RefreshList(currPage1Chose);
        });
    }

    private void RefreshList(int id = 1)
    {
        currPage1Chose = id;

        friendList = FriendDataManager.Instance.GetFriendData(id);

        // Rows are a fixed 200 units high; UIScrollControl calls UpdateFriendItemInfo with each
        // row's index into friendList.
        friendListScrollControl.OpenControl(friendItem, friendList.Count, 200f, UpdateFriendItemInfo);
    }

    private void UpdateFriendItemInfo(int index, GameObject obj)
    {
        obj.GetComponent<FriendItem>().RefreshInfo(friendList[index]);
    }

    private List<RecordEntity> shouyiList = new List<RecordEntity>();

    public void OpenShouYiMingXi()
    {
        // Requests the records; when the response's result is false, nothing on the page changes.
        new CGOpenToDayRecord(1).SendMessage(5000).AddMessageEvent((data) =>
         {
             GCOpenToDayRecord gCOpenToDayRecord = data as GCOpenToDayRecord;
             if (gCOpenToDayRecord.result)
             {
                 shouyiList = gCOpenToDayRecord.record;
                 // Reverse works in place on the response's own list, which shouyiList now
                 // references, so rows appear in the opposite order to the server's.
                 shouyiList.Reverse();
                 GameObject shouyiItem = Resources.Load<GameObject>("Item/ShouYiItem");

                 // Row height is taken from the prefab's RectTransform rather than from a fixed
                 // value.
                 shouRuListScrollControl.OpenControl(shouyiItem, gCOpenToDayRecord.record.Count, shouyiItem.gameObject.GetComponent<RectTransform>().rect.height, UpdateShouYiInfo);
             }
         });
    }

    private void UpdateShouYiInfo(int index, GameObject obj)
    {
        obj.GetComponent<ShouYiItem>().RefreshInfo(shouyiList[index]);
    }


    #region data

    /// <summary>
    /// Scans tiers 1 to N for one whose multi string, parsed as a double, lies within 0.01 of num,
    /// and returns the first match or null if none matches; num 1.5 matches a tier whose multi is
    /// "1.5".
    /// </summary>
    private FriendMultipleObject GetMultiData(double num)
    {
        FriendMultipleObject friendMultipleObject = null;
        int p1Count = SingletonMonoBehaviour<TemplateManager>.Instance.GetAllData<FriendMultipleObject>().Count;
        for (int i = 1; i <= p1Count; i++)
        {
            if (Mathf.Abs((float)(double.Parse(SingletonMonoBehaviour<TemplateManager>.Instance.GetData<FriendMultipleObject>(i).multi) - num)) < 0.01)
            {
                friendMultipleObject = SingletonMonoBehaviour<TemplateManager>.Instance.GetData<FriendMultipleObject>(i);
                break;
            }
        }

        return friendMultipleObject;
    }

    /// <summary>
    /// Checks only the last tier, id N; null means the user is not at the top tier.
    /// </summary>
    private FriendMultipleObject GetMaxMultiData(double num)
    {
        FriendMultipleObject friendMultipleObject = null;
        int m1maxCount = SingletonMonoBehaviour<TemplateManager>.Instance.GetAllData<FriendMultipleObject>().Count;
        //M1最后一档
        if (Mathf.Abs((float)(double.Parse(SingletonMonoBehaviour<TemplateManager>.Instance.GetData<FriendMultipleObject>(m1maxCount).multi) - num)) < 0.01)
        {
            friendMultipleObject = SingletonMonoBehaviour<TemplateManager>.Instance.GetData<FriendMultipleObject>(m1maxCount);
        }

        return friendMultipleObject;
    }

    /// <summary>
    /// Values under 0.01, negatives included, show as "0.00"; others keep three significant digits:
    /// 12.345 gives "12.3", and 1234.5 becomes "1.23E+03", then 1230.
    /// </summary>
    string QFormat(double dblQ)
    {
        if (dblQ < 0.01)
        {
            return "0.00";
        }
        return float.Parse(dblQ.ToString("G3")).ToString();
    }

    #endregion
}
