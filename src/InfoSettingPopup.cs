/*
 * Settings popup that shows the app version, the player's nickname and head icon, and opens the
 * privacy and nickname sub-popups. Awake wires the buttons and subscribes RefreshName to the
 * PlayerName event, and OnDestroy removes that subscription. Show must be called after the popup
 * opens to fill the name and icon from the shared login data.
 */
using DalnoRa.Core;
using DalnoRa.Game.Common;
using DalnoRa.Game.Scenes;
using RenteNor.Config;
using RenteNor.Tracking;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InfoSettingPopup : Popup
{
    [SerializeField]
    private HeadIconItem headIconItem;

    [SerializeField]
    private Text playerNickNameText;

    [SerializeField]
    private Text versionText;

    [SerializeField]
    private Button logOutBtn;

	[SerializeField]
	private TopBack _topBack;

	[SerializeField]
	private Button privateButton;
	[SerializeField]
	private Button nickNameButton;

    private void Awake()
    {
        versionText.text = Application.version;

		privateButton.onClick.AddListener(delegate ()
		{
			SoundManager.instance.PlayButtonSound();
			LevelScene.Instance.OpenPopup<PrivateSettingPopUp>("Popups/PrivateSettingPopUp", delegate (PrivateSettingPopUp window)
			{
				window.Show();
			});
		});

		nickNameButton.onClick.AddListener(delegate ()
		{
			SoundManager.instance.PlayButtonSound();
			LevelScene.Instance.OpenPopup<ChangeNamePopUp>("Popups/ChangeNamePopUp", delegate (ChangeNamePopUp window)
			{
				window.Show();
			});
		});


        // On logout the stored token is blanked and game data is saved before both managers are
        // cleared. This popup's coroutines are stopped before scene index 0 is loaded.
        logOutBtn.onClick.AddListener(delegate ()
        {
            SoundManager.instance.PlayButtonSound();
            PlayerPrefs.SetString("wxToken", "");
            SceneDataManager.Instance.SaveGameData();
            SceneDataManager.Instance.ClearData();
            FriendDataManager.Instance.ClearData();
            StopAllCoroutines();
            SceneManager.LoadScene(0);

        });

		_topBack.SetClickEvent(Close);
		_topBack.SetTitle("设置");

		EventManager.Instance.AddEvent(EventManager.EventType.PlayerName, RefreshName);

		// The button is hidden after its listener is attached, so the logout path runs only if
		// something shows the button again.
		logOutBtn.gameObject.SetActive(false);
	}

	private void OnDestroy()
	{
		EventManager.Instance.RemoveEvent(EventManager.EventType.PlayerName, RefreshName);
	}

	private void RefreshName()
	{
		playerNickNameText.text = SceneDataManager.Instance.loginData.user.nickname;
	}

    public void Show()
    {
        Init();
        headIconItem.SetUrl(SceneDataManager.Instance.loginData.user.icon);
    }

    private void Init()
    {
        playerNickNameText.text = SceneDataManager.Instance.loginData.user.nickname;
    }
}
