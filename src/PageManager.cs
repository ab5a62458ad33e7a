/*
 * Switches the main screen between main, rank and friend pages through three toggle items, and
 * shows a bobbing tip about friends and their earnings. Each toggle handler logs a tracking event,
 * plays the button sound and opens its page when switched on, or closes it when switched off,
 * recording the page in currPage. Start opens the main page and requests friend data, and that
 * request's callback decides whether to show the tip. The tip code reads currPage so that the
 * friend page (2) suppresses the bubble. Both refresh methods share one last-tip time kept by
 * SceneDataManager.
 */
using System.Collections.Generic;
using UnityEngine;
using DalnoRa.Core;
using DG.Tweening;
using RenteNor.Config;
using RenteNor.Tracking;
using UnityEngine.UI;

/// <summary>主页面中各个Page的管理</summary>
public class PageManager : MonoBehaviour
{
    #region 变量
    public static PageManager Instance;
    [SerializeField] private MainPage _mainPage;
    [SerializeField]
    private RankPage _rankPage;
    [SerializeField]
    private FriendPage _friendPage;
    [SerializeField]
    private MenuToggleItem _mainMenuToggleItem;
    [SerializeField]
    private MenuToggleItem _rankMenuToggleItem;
    [SerializeField]
    private MenuToggleItem _friendMenuToggleItem;
    [SerializeField]
    private GameObject offineLineTips;
    [SerializeField]
    private Text offineLineText;

    private int currPage = 1;
    #endregion

    #region Mono
    private void Awake()
    {
        Instance = this;
        // Moves the tip to local y 145 and back in an endless 0.5 s yoyo loop.
        offineLineTips.transform.DOLocalMoveY(145, 0.5f).SetLoops(-1, LoopType.Yoyo);
        RefreshAuditPage();
        // Subscribed here and removed in OnDestroy; in audit mode the main menu toggle's parent
        // object is hidden.
        EventManager.Instance.AddEvent(EventManager.EventType.InAudit, RefreshAuditPage);
    }

    private void OnDestroy()
    {
        EventManager.Instance.RemoveEvent(EventManager.EventType.InAudit, RefreshAuditPage);
    }
    /// <summary>进入审核服时刷新页面</summary>
    private void RefreshAuditPage()
    {
        bool isNotAudit = !ConfigManager<PuzzleConfig>.Instance.GetConfig().isInAudit;
        _mainMenuToggleItem.transform.parent.gameObject.SetActive(isNotAudit);
    }

    void Start()
    {
        _rankMenuToggleItem.AddOnClickEvent((state => 
        {
            if (state)
            {
                DataTrackingManager.Instance.trackEvent("UIClick_level_rankMenu", new Dictionary<string, string>() { { "UIClick_level_rankMenu", "" } });
                SoundManager.instance.PlayButtonSound();
                _rankPage.Open();
                currPage = 1;
            }
            else
            {
                _rankPage.Close();
            }
        }
        ));
        _friendMenuToggleItem.AddOnClickEvent((state => 
        {
            if (state)
            {
                DataTrackingManager.Instance.trackEvent("UIClick_level_friendMenu", new Dictionary<string, string>() { { "UIClick_level_friendMenu", "" } });
                SoundManager.instance.PlayButtonSound();
                _friendPage.Open();
                currPage = 2;
                // Opening the friend page hides the tip.
                offineLineTips.SetActive(false);
            }
            else
            {
                _friendPage.Close();
            }
        }
        ));
        _mainMenuToggleItem.AddOnClickEvent((state => 
        {
            if (state)
            {
                DataTrackingManager.Instance.trackEvent("UIClick_level_mainMenu", new Dictionary<string, string>() { { "UIClick_level_mainMenu", "" } });
                SoundManager.instance.PlayButtonSound();
                _mainPage.Open();
                currPage = 0;
            }
            else
            {
                _mainPage.Close();
            }
        }));
        _mainPage.Open();
        currPage = 1;
        FriendDataManager.Instance.RequestFriendData(()=> 
        {
            RefreshOfflineTips();
        });
    }
    #endregion

    public void RefreshOfflineTips()
    {
        // Hidden first, so it stays hidden when no branch below applies, such as having friends
        // but no offline money.
        offineLineTips.SetActive(false);
        //没有好友的情况下，并且已经大于8小时
        if (FriendDataManager.Instance.GetFriendNum() == 0 && currPage != 2)
        {
            // Invite text appears only if more than 8 hours have passed since the last tip.
            if ((System.DateTime.Now - SceneDataManager.Instance.GetLastOfflineTipsTime()).TotalHours > 8)
            {
                offineLineTips.SetActive(true);
                offineLineText.text = "快去邀请好友帮你赚钱吧!";
                SceneDataManager.Instance.SetLastOfflineTipsTime(System.DateTime.Now);
            }
        }
        else if (FriendDataManager.Instance.GetFriendNum() > 0 && SceneDataManager.Instance.loginData.offlineMoney > 0)
        {
            // With friends and money, the bubble appears if more than 5 minutes have passed and
            // the friend page is not open; otherwise the amount goes to the scrolling marquee.
            // Both paths reset the last-tip time.
            if ((System.DateTime.Now - SceneDataManager.Instance.GetLastOfflineTipsTime()).TotalMinutes > 5 && currPage != 2)
            {
                offineLineTips.SetActive(true);
                offineLineText.text = "好友给你赚了<color=#FF0000>" + SceneDataManager.Instance.loginData.GetOfflineMoney() + "元</color>";
                SceneDataManager.Instance.SetLastOfflineTipsTime(System.DateTime.Now);
            }
            else
            {
                PaoMaDengManager.Instance.ShowTips("您的好友帮您赚取了" + SceneDataManager.Instance.loginData.GetOfflineMoney() + "元！");
                SceneDataManager.Instance.SetLastOfflineTipsTime(System.DateTime.Now);
            }
        }
    }

    /// <summary>
    /// Same rules as RefreshOfflineTips, but keyed on onlineMoney; both read and write the same
    /// last-tip time.
    /// </summary>
    public void RefreshOnlineTips()
    {
        offineLineTips.SetActive(false);
        //没有好友的情况下，并且已经大于8小时
        if (FriendDataManager.Instance.GetFriendNum() == 0 && currPage != 2)
        {
            if ((System.DateTime.Now - SceneDataManager.Instance.GetLastOfflineTipsTime()).TotalHours > 8)
            {
                offineLineTips.SetActive(true);
                offineLineText.text = "快去邀请好友帮你赚钱吧!";
                SceneDataManager.Instance.SetLastOfflineTipsTime(System.DateTime.Now);
            }
        }
        else if (FriendDataManager.Instance.GetFriendNum() > 0 && SceneDataManager.Instance.loginData.onlineMoney > 0)
        {
            if ((System.DateTime.Now - SceneDataManager.Instance.GetLastOfflineTipsTime()).TotalMinutes > 5 && currPage != 2)
            {
                offineLineTips.SetActive(true);
                offineLineText.text = "好友给你赚了<color=#FF0000>" + SceneDataManager.Instance.loginData.GetOnlineMoney() + "元</color>";
                SceneDataManager.Instance.SetLastOfflineTipsTime(System.DateTime.Now);
            }
            else
            {
                PaoMaDengManager.Instance.ShowTips("您的好友帮您赚取了" + SceneDataManager.Instance.loginData.GetOnlineMoney() + "元！");
                SceneDataManager.Instance.SetLastOfflineTipsTime(System.DateTime.Now);
            }
        }
    }
}
