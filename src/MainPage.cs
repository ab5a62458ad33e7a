/*
 * Drives the main menu page: the level start button, sound and music toggles, and the sign-in,
 * star box, online reward and wheel entry buttons. Awake subscribes to EventManager events and
 * wires every button, and OnDestroy removes the same four handlers. Open, which also runs on the
 * WXUserInfo event, reruns each Refresh method so that button visibility, progress and red points
 * match the login data and PuzzleConfig. The online reward countdown is shared through
 * SceneDataManager: RefreshOnlineButtonState sets onlineCountTimer and isStartOnlineCount, and
 * Update reads them each frame to switch the button to its claimable look.
 */
using DalnoRa.Core;
using DalnoRa.Game.Common;
using DalnoRa.Game.Popups;
using DalnoRa.Game.Scenes;
using DalnoRa.Game.UI;
using RenteNor.Singleton;
using RenteNor.Config;
using RenteNor.Utils;
using RenteNor.Tracking;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using DG.Tweening;
using Config;

public class MainPage : MonoBehaviour,IPage
{
    [SerializeField]
    private Toggle voiceToggle;
    [SerializeField]
    private Toggle musicToggle;
    [SerializeField]
    private Button levelButton;
    [SerializeField]
    private Text levelNum;
    [SerializeField]
    private GameObject handGuide;
    [Header("转盘")]
    [SerializeField]
    private GameObject wheelObj;
    [Header("7日签到")]
    [SerializeField]
    private Button signButton;
    [SerializeField]
    private Image signRedPoint;
    [Header("星星宝箱")]
    [SerializeField]
    private GameObject boxBtnObj;
    [SerializeField]
    private Button boxBtn;
    [SerializeField]
    private Image boxProgressImg;
    [SerializeField]
    private Text boxProgressText;
    [SerializeField]
    private Image boxRedPoint;
    Sequence boxBtnAnim;
    [Header("在线奖励")]
    [SerializeField]
    private Button onlineBtn;
    [SerializeField]
    private Text onlineProgressText;
    [SerializeField]
    private Image onlineRedPoint;
    [SerializeField]
    private Text onlineRightGet;
    Sequence onlineBtnAnim;
    private LevelScene _levelScene = null;
    /// <summary>
    /// Level the start button opens, taken from the saved numLevel in Open, with 0 raised to 1.
    /// </summary>
    int nextLevel;
    /// <summary>
    /// 当前开启宝箱的ID
    /// </summary>
    int currId;
    /// <summary>
    /// Minutes of online time the current online reward level needs, read from its template.
    /// </summary>
    float onlineCountMax;
    /// <summary>
    /// Template of the online level being counted down; set by RefreshOnlineButtonState and read by
    /// the online button's click handler.
    /// </summary>
    OnlineRewardObject onelineRewardObject;
    /// <summary>
    /// True when nextLevel is past gameMaxLevel; such levels load with the extra flag and skip the
    /// level file check.
    /// </summary>
    private bool IsFakerLevel()
    {
        return nextLevel > PuzzleMatchManager.Instance.gameMaxLevel;
    }
    private void Awake()
    {
        SceneDataManager.Instance.isRePlayGame = false;
        // The page expects a GameObject named LevelScene in the scene; most popups are opened
        // through it.
        _levelScene = GameObject.Find("LevelScene").GetComponent<LevelScene>();

        // Starts hidden; RefreshSignButtonState sets it, and Open reads it to decide on the
        // first-visit sign popup.
        signRedPoint.enabled = false;

        EventManager.Instance.AddEvent(EventManager.EventType.Sign, RefreshSignButtonState);
        EventManager.Instance.AddEvent(EventManager.EventType.BoxReward, RefreshBoxButtonState);
        EventManager.Instance.AddEvent(EventManager.EventType.OnlineReward, RefreshOnlineButtonState);
        EventManager.Instance.AddEvent(EventManager.EventType.WXUserInfo, Open);

        GlobalUtil.AddBreathAnim(levelButton.transform);

        voiceToggle.onValueChanged.AddListener((bool state) => {
            SoundManager.instance.SetSoundEnabled(state);
        });
        musicToggle.onValueChanged.AddListener((bool state) => {
            SoundManager.instance.SetMusicEnabled(state);
        });
        boxBtn.onClick.AddListener(() =>
        {
            DataTrackingManager.Instance.trackEvent("UIClick_level_getBoxRewardBtn", new Dictionary<string, string>() { { "UIClick_level_getBoxRewardBtn", "" } });
            SoundManager.instance.PlayButtonSound();
            _levelScene.OpenPopup<GetBoxPopup>("Popups/GetBoxPopup", (popup) =>
            {
                // The target passed in is the same currId * 20 that RefreshBoxButtonState shows on
                // the button.
                popup.Show(SceneDataManager.Instance.loginData.user.starNum, currId * 20);
            });
        });
        onlineBtn.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayButtonSound();
            DataTrackingManager.Instance.trackEvent("UIClick_level_onlineRewardBtn", new Dictionary<string, string>() { { "UIClick_level_onlineRewardBtn", "" } });
            // The button stays clickable while the countdown runs, so claiming is blocked here
            // until the timer reaches zero.
            if (SceneDataManager.Instance.onlineCountTimer > 0)
            {
                TipsManager.Instance.ShowTips("倒计时结束后可领取红包奖励");
                return;
            }
            new CGOnlineReward(SceneDataManager.Instance.loginData.user.onlineLevel)
                    .SendMessage(5000)
                    .AddMessageEvent((GCBase data) =>
                    {
                        GCOnlineReward onlineReward = data as GCOnlineReward;
                        if (onlineReward.result)
                        {
                            SceneDataManager.Instance.loginData.user.onlineLevel = onlineReward.onlineLevel;
                            SceneDataManager.Instance.loginData.user.onlineMinute = onlineReward.onlineMinute;
                            SceneDataManager.Instance.loginData.SetCurrMoney(onlineReward.sumCash);
                            SceneDataManager.Instance.loginData.SetCurrGold(onlineReward.currentGold);

                            // The reward is read before the event is raised, because the event
                            // runs RefreshOnlineButtonState, which replaces onelineRewardObject
                            // with the template of the new online level.
                            var claimed = onelineRewardObject.GetRewardData()[0];
                            EventManager.Instance.InvokeEventType(EventManager.EventType.OnlineReward);

                            LevelScene.Instance.OpenPopup<GetRewardPopup>("Popups/GetRewardPopup", (popup) =>
                            {
                                // The popup shows the reward of the level just claimed.
                                popup.ShowOnlineReward(claimed);
                            });
                        }
                        else
                        {
                            TipsManager.Instance.ShowTips(onlineReward.TIP);
                        }
                    });
        });
        signButton.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayButtonSound();
            DataTrackingManager.Instance.trackEvent("UIClick_level_signRewardBtn", new Dictionary<string, string>() { { "UIClick_level_signRewardBtn", "" } });

            _levelScene.OpenPopup<SignPopup>("Popups/SignPopup", (popup) =>
            {
                popup.Show();
            });
        });
        levelButton.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayButtonSound();
            DataTrackingManager.Instance.trackEvent("UIClick_level_levelBtn", new Dictionary<string, string>() { { "UIClick_level_levelBtn", "" } });

            if (_levelScene != null)
            {
                // With no lives left, the purchase popup opens instead of any level.
                if (SceneDataManager.Instance.GetGameData().numlives > 0)
                {
                   if(IsFakerLevel())
                   {
                        _levelScene.OpenPopup<StartGamePopup>("Popups/NewStartGamePopup", (popup) =>
                        {
                            popup.LoadLevelData(nextLevel, true);
                        });
                   }
                   else
                   {
                        // Real levels need their level file; if it is missing, an error tip with
                        // code 101 opens and no game starts.
                        if (!FileUtils.FileExists("Levels/" + nextLevel))
                        {
                            LevelScene.Instance.OpenPopup<TipsPopUp>("Popups/TipsPopUp", (tipsPopUp) =>
                            {
                                tipsPopUp.ShowTips("内部错误", "101");
                            });
                            return;
                        }
                        _levelScene.OpenPopup<StartGamePopup>("Popups/NewStartGamePopup", (popup) =>
                        {
                            popup.LoadLevelData(nextLevel);
                        });
                   }
                }
                else
                {
                    _levelScene.OpenPopup<BuyLivesPopup>("Popups/BuyLivesPopup");

                }
            }
        });


        // Both shake animations are built once and paused; the Refresh methods and Update play or
        // pause them later.
        boxBtnAnim = GlobalUtil.AddShakeAnim(boxBtn.transform);
        onlineBtnAnim = GlobalUtil.AddShakeAnim(onlineBtn.transform);
        onlineBtnAnim.Pause();
        boxBtnAnim.Pause();
    }

  

   
    private void OnDestroy()
    {
        // Removes the same four handlers added in Awake, so a destroyed page no longer receives
        // the events.
        EventManager.Instance.RemoveEvent(EventManager.EventType.Sign, RefreshSignButtonState);
        EventManager.Instance.RemoveEvent(EventManager.EventType.BoxReward, RefreshBoxButtonState);
        EventManager.Instance.RemoveEvent(EventManager.EventType.OnlineReward, RefreshOnlineButtonState);
        EventManager.Instance.RemoveEvent(EventManager.EventType.WXUserInfo, Open);
    }

    public void RefreshWheelButtonState()
    {
        // Each Refresh method hides its button first, so any early return leaves it hidden.
        wheelObj.SetActive(false);
        if (!ConfigManager<PuzzleConfig>.Instance.GetConfig().isOpenWheel)
        {
            return;
        }
        wheelObj.SetActive(true);
    }
    public void RefreshSignButtonState()
    {
        signButton.transform.parent.gameObject.SetActive(false);

        if (SceneDataManager.Instance.loginState != LoginState.HaveLogin)
        {
            return;
        }
        if (!ConfigManager<PuzzleConfig>.Instance.GetConfig().isOpenSignReward)
        {
            return;
        }
        // The button stays visible while any entry has a state other than 2; an empty list hides
        // it.
        bool isSign = false;
        List<SignData> signList = SceneDataManager.Instance.loginData.GetSignList();
        for (int i = 0; i < signList.Count; i++)
        {
            if (signList[i].state != 2)
            {
                isSign = true;
                break;
            }
        }
        signButton.transform.parent.gameObject.SetActive(isSign);

        // The red point shows when at least one entry has state 1.
        bool redPoint = false;
        for (int i = 0; i < signList.Count; i++)
        {
            if (signList[i].state == 1)
            {
                redPoint = true;
                break;
            }
        }
        signRedPoint.enabled = redPoint;
    }
    public void RefreshBoxButtonState()
    {
        boxBtnObj.SetActive(false);

        if (SceneDataManager.Instance.loginState != LoginState.HaveLogin)
        {
            return;
        }
        if (!ConfigManager<PuzzleConfig>.Instance.GetConfig().isOpenBoxReward)
        {
            return;
        }
        // The star target is maxBoxID * 20. Example: maxBoxID 3 gives 60, so 45 stars fill the bar
        // to 0.75, show "45/60", and leave the red point and shake off.
        currId = SceneDataManager.Instance.loginData.user.maxBoxID;
        boxProgressImg.fillAmount = (float)SceneDataManager.Instance.loginData.user.starNum / (currId * 20);
        boxProgressText.text = SceneDataManager.Instance.loginData.user.starNum +"/"+ (currId * 20);
        boxBtnObj.SetActive(true);
        // Once starNum reaches the target, the red point shows and the shake plays until a later
        // refresh finds fewer stars.
        bool isRedPoint = SceneDataManager.Instance.loginData.user.starNum >= (currId * 20);
        boxRedPoint.enabled = isRedPoint;
        if (isRedPoint)
        {
           
            boxBtnAnim.Play();
        }
        else
        {
            boxBtnAnim.Pause();
        }
    }
    public void RefreshOnlineButtonState()
    {
        onlineBtn.transform.parent.gameObject.SetActive(false);

        if (SceneDataManager.Instance.loginState != LoginState.HaveLogin)
        {
            onlineBtn.transform.parent.gameObject.SetActive(false);
            return;
        }
        if (!ConfigManager<PuzzleConfig>.Instance.GetConfig().isOpenOnlineReward)
        {
            return;
        }
        int nextOnLineLevel = SceneDataManager.Instance.loginData.user.onlineLevel;
        // Hidden when onlineLevel is past the number of OnlineRewardObject templates or when
        // totalLoginDay is over 3.
        if(nextOnLineLevel> SingletonMonoBehaviour<TemplateManager>.Instance.GetAllData<OnlineRewardObject>().Count || SceneDataManager.Instance.loginData.user.totalLoginDay>3)
        {
            onlineBtn.transform.parent.gameObject.SetActive(false);
            return;
        }
        onelineRewardObject = SingletonMonoBehaviour<TemplateManager>.Instance.GetData<OnlineRewardObject>(nextOnLineLevel);
        onlineCountMax = onelineRewardObject.min;
        // Starting the count puts the button in its countdown look: timer text on, "can claim"
        // text and red point off, shake paused.
        SceneDataManager.Instance.isStartOnlineCount = true;
        onlineRightGet.enabled = false;
        onlineProgressText.enabled = true;
        // Remaining time in milliseconds is (template minutes − minutes already online) × 60 ×
        // 1000. Example: min 10 and onlineMinute 4 give 360000.
        SceneDataManager.Instance.onlineCountTimer = ((long)onlineCountMax - SceneDataManager.Instance.loginData.user.onlineMinute) * 60 * 1000;
        onlineBtn.transform.parent.gameObject.SetActive(true);
        onlineRedPoint.enabled = false;
        onlineBtnAnim.Pause();

    }

    private void Update()
    {
        // Only reads onlineCountTimer here; the value counts down outside this class.
        if (SceneDataManager.Instance.isStartOnlineCount)
        {
            onlineProgressText.text = GameUtils.formatLeftTime(SceneDataManager.Instance.onlineCountTimer);
           
            // When the timer reaches zero, counting stops and the button switches to its claimable
            // look until the next RefreshOnlineButtonState.
            if (SceneDataManager.Instance.onlineCountTimer <= 0)
            {
                SceneDataManager.Instance.isStartOnlineCount = false;
                onlineRedPoint.enabled = true;
                onlineBtnAnim.Play();
                onlineProgressText.text = "00:00:00";
                onlineRightGet.enabled = true;
                onlineProgressText.enabled = false;
            }
        }
    }
    /// <summary>
    /// Nothing to do for IPage.Init; setup is in Awake and per-visit refresh is in Open.
    /// </summary>
    public void Init()
    {

    }
    public void Open()
    {
        
        // The guide hand shows only while the saved level is below guideHandLevel.
        handGuide.SetActive(SceneDataManager.Instance.GetGameData().numLevel < ConfigManager<PuzzleConfig>.Instance.GetConfig().guideHandLevel);
        // These refreshes must run before the first-visit check below, which reads
        // signRedPoint.enabled set by RefreshSignButtonState.
        RefreshSignButtonState();
        RefreshBoxButtonState();
        RefreshOnlineButtonState();
        RefreshWheelButtonState();

        nextLevel = SceneDataManager.Instance.GetGameData().numLevel;
        if (nextLevel == 0)
        {
            nextLevel = 1;
        }
        voiceToggle.isOn = SceneDataManager.Instance.GetGameData().isOpenVoice;
        musicToggle.isOn = SceneDataManager.Instance.GetGameData().isOpenMusic;
        levelNum.text = nextLevel.ToString();

        // On the first visit only, if a sign reward is claimable, the sign popup opens on its own;
        // the flag is then cleared so later visits skip it.
        if (SceneDataManager.Instance.isFirstInMainPage && signRedPoint.enabled)
        {
            _levelScene.OpenPopup<SignPopup>("Popups/SignPopup", (popup) =>
            {
                popup.Show();
            });
        }
        SceneDataManager.Instance.isFirstInMainPage = false;
    }

    /// <summary>
    /// Nothing is torn down on close; event handlers are removed only in OnDestroy.
    /// </summary>
    public void Close()
    { 
    }
}
