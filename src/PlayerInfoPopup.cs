/*
 * Player profile popup showing the head icon, name, invite code and money. Each button plays the
 * button sound, sends a tracking event named for its target page, opens one sub-popup and calls
 * its Show. Money and name refresh on the TotalMoney and PlayerName events, which are subscribed
 * in Awake and removed in OnDestroy. Start fills every field once from the login data; Show only
 * toggles the invite-code entry button.
 */
using System.Collections.Generic;
using DalnoRa.Core;
using DalnoRa.Game.Common;
using DalnoRa.Game.Scenes;
using RenteNor.Tracking;
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfoPopup : Popup
{
	[SerializeField]
	private HeadIconItem _headIconItem;

	[SerializeField]
	private Text playerName;

	[SerializeField]
	private Text playerInviteCode;

	[SerializeField]
	private Text playerMoney;

	[SerializeField]
	private Button inputInviteCodeBtn;
	[SerializeField]
	private Button getCashBtn;

	[SerializeField]
	private Button openMsgBtn;

	[SerializeField]
	private Button openSharePageBtn;

	[SerializeField]
	private Button openTrueNamePageBtn;

	[SerializeField]
	private Button openSettingPageBtn;

	/// <summary>
	/// Each listener opens its popup by prefab path and type, and the callback receives the
	/// instance so its Show can fill it.
	/// </summary>
	protected override void Awake()
	{
		inputInviteCodeBtn.onClick.AddListener(delegate ()
		{
			SoundManager.instance.PlayButtonSound();
            DataTrackingManager.Instance.trackEvent("UIClick_info_inputInviteCodePage", new Dictionary<string, string>{
                { "UIClick_info_inputInviteCodePage", "" },
            });
			// The inviter popup chooses between its entry page and its inviter page on its own, so
			// this button works either way, though Show hides it once an inviter is set.
			LevelScene.Instance.OpenPopup<MyInviteInfoPopup>("Popups/NewMyInviteInfoPopup", delegate (MyInviteInfoPopup window)
			{
				window.Show();
			});
		});
		getCashBtn.onClick.AddListener(delegate ()
		{
			SoundManager.instance.PlayButtonSound();
            DataTrackingManager.Instance.trackEvent("UIClick_info_GetCashPage", new Dictionary<string, string>{
                { "UIClick_info_GetCashPage", "" },
            });
			LevelScene.Instance.OpenPopup<NewGetCashPopup>("Popups/NewGetCashPopup", delegate (NewGetCashPopup window)
			{
				window.Show();
			});
		});

		openTrueNamePageBtn.onClick.AddListener(delegate ()
		{
			SoundManager.instance.PlayButtonSound();
            DataTrackingManager.Instance.trackEvent("UIClick_info_TrueNamePage", new Dictionary<string, string>{
                { "UIClick_info_TrueNamePage", "" },
            });
			LevelScene.Instance.OpenPopup<TrueNamePopup>("Popups/TrueNamePopup", delegate (TrueNamePopup window)
			{
				window.Show();
			});
		});

		openSettingPageBtn.onClick.AddListener(delegate ()
        {
            SoundManager.instance.PlayButtonSound();
            DataTrackingManager.Instance.trackEvent("UIClick_info_SettingPage", new Dictionary<string, string>{
                { "UIClick_info_SettingPage", "" },
            });
            LevelScene.Instance.OpenPopup<InfoSettingPopup>("Popups/InfoSettingPopup", delegate (InfoSettingPopup window)
            {
                window.Show();
            });
        });

		openSharePageBtn.onClick.AddListener(delegate ()
        {
            SoundManager.instance.PlayButtonSound();
            DataTrackingManager.Instance.trackEvent("UIClick_info_SharePage", new Dictionary<string, string>{
                { "UIClick_info_SharePage", "" },
            });
            LevelScene.Instance.OpenPopup<MyInviteCodePopup>("Popups/MyInviteCodePopup", delegate (MyInviteCodePopup window)
            {
                window.Show();
            });
        });

        openMsgBtn.onClick.AddListener(delegate ()
        {
            DataTrackingManager.Instance.trackEvent("UIClick_info_MsgPage", new Dictionary<string, string>{
                { "UIClick_info_MsgPage", "" },
            });
            SoundManager.instance.PlayButtonSound();
            LevelScene.Instance.OpenPopup<MessagePopup>("Popups/MessagePopup", delegate (MessagePopup window)
            {
                window.Show();
            });
        });


		// Each AddEvent here has a matching RemoveEvent with the same handler in OnDestroy; any
		// new subscription needs both.
		EventManager.Instance.AddEvent(EventManager.EventType.TotalMoney, RefreshPlayerMoney);
		EventManager.Instance.AddEvent(EventManager.EventType.PlayerName, RefreshPlayerName);
	}

	void OnDestroy()
	{
		EventManager.Instance.RemoveEvent(EventManager.EventType.TotalMoney, RefreshPlayerMoney);
		EventManager.Instance.RemoveEvent(EventManager.EventType.PlayerName, RefreshPlayerName);
	}

	void Start()
	{
 		// The head icon and invite code are set once here and are not refreshed by either event.
 		_headIconItem.SetUrl(SceneDataManager.Instance.loginData.user.icon);
		playerInviteCode.text = "邀请码:" + SceneDataManager.Instance.loginData.user.inviteCode;

		RefreshPlayerMoney();
		RefreshPlayerName();
	}

	private void RefreshPlayerMoney()
	{
		// The amount from GetCurrMoney is followed by a unit sized 80 through rich-text tags.
		playerMoney.text = SceneDataManager.Instance.loginData.GetCurrMoney() + "<size=80>元</size>";
	}

	private void RefreshPlayerName()
	{
		playerName.text = SceneDataManager.Instance.loginData.user.nickname;
	}

	public void Show()
	{
        //已经填写邀请者的隐藏填写功能
        inputInviteCodeBtn.gameObject.SetActive(SceneDataManager.Instance.loginData.user.inviterInfo == null);
    }
}
