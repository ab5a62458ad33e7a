/*
 * Inviter popup with two pages: a write page for entering an invite code, and a show page for the
 * recorded inviter's name, icon and optional QQ and WeChat handles. Show picks the page from
 * loginData.InviterInfo. A successful write stores the returned inviter in
 * loginData.user.inviterInfo and switches to the show page. Listeners are attached in Start, and
 * the OK handler reads the code captured when editing ends, not the live field text.
 */
using System.Collections.Generic;
using DalnoRa.Core;
using DalnoRa.Game.Common;
using DalnoRa.Game.Scenes;
using RenteNor;
using RenteNor.Config;
using RenteNor.Tracking;
using Tools.UI;
using UnityEngine;
using UnityEngine.UI;

public class MyInviteInfoPopup : Popup
{
    [SerializeField]
    private GameObject writePage;

    [SerializeField]
    private InputField _inviteCodeInputField;

    [SerializeField]
    private Button OkBtn;

    [SerializeField]
    private GameObject showPage;

    [SerializeField]
    private Text name;

    [SerializeField]
    private Image renZhenIcon;

    [SerializeField]
    private Button setInfoButton;

    [SerializeField]
    private GameObject wechatInfo;

    [SerializeField]
    private GameObject qqInfo;

    [SerializeField]
    private Text wechatText;

    [SerializeField]
    private Text qqText;

    [SerializeField]
    private Button wechatCopyBtn;

    [SerializeField]
    private Button qqCopyBtn;

    [SerializeField]
    private HeadIconItem _headIconItem;

    /// <summary>
    /// Chooses which prefab path the social-info button opens.
    /// </summary>
    [SerializeField]
    private bool isNew;

	/// <summary>
	/// Holds the input text from the last onEndEdit; OnOKButtonPressed parses this value.
	/// </summary>
	private string code;
    private void Start()
    {
        setInfoButton.onClick.AddListener(delegate ()
        {
            if (isNew)
            {
                SoundManager.instance.PlayButtonSound(); 
				LevelScene.Instance.OpenPopup<SocialInfoPopUp>("Popups/NewSocialInfoPopUp", delegate (SocialInfoPopUp window)
                {
                    window.Show();
                });
            }
            else
            {
                SoundManager.instance.PlayButtonSound();
				LevelScene.Instance.OpenPopup<SocialInfoPopUp>("Popups/SocialInfoPopUp", delegate (SocialInfoPopUp window)
                {
                    window.Show();
                });
            }
        });

        wechatCopyBtn.onClick.AddListener(delegate ()
        {
            SoundManager.instance.PlayButtonSound();
            SDKUtil.Instance.CopyString(wechatText.text);
            TipsManager.Instance.ShowTips("微信号已复制");
        });

        qqCopyBtn.onClick.AddListener(delegate ()
        {
            SoundManager.instance.PlayButtonSound();
            SDKUtil.Instance.CopyString(qqText.text);
            TipsManager.Instance.ShowTips("QQ号已复制");
        });

		_inviteCodeInputField.onEndEdit.AddListener(delegate (string code)
		{
			this.code = code;
		});

		// Each change enables OK only while the field is non-empty.
		_inviteCodeInputField.onValueChanged.AddListener(delegate (string value)
		{
			RefreshInputBtnState(value);
		});

		OkBtn.onClick.AddListener(OnOKButtonPressed);
    }

    public void Show()
    {
        if (SceneDataManager.Instance.loginData.InviterInfo == null)
        {
			_inviteCodeInputField.text = "";
			// Called with its empty default, so OK starts disabled until text is typed.
			RefreshInputBtnState();
			OpenWritePage();
        }
        else
        {
            OpenShowPage();
        }
    }

    void OpenWritePage()
    {
        DataTrackingManager.Instance.trackEvent("UIClick_InviteInfoPage_OpenInputInviteCodePage", new Dictionary<string, string>{
                { "UIClick_InviteInfoPage_OpenInputInviteCodePage", "" },
        });
        showPage.SetActive(false);
        writePage.SetActive(true);
		_inviteCodeInputField.text = "";
    }

    void OpenShowPage()
    {
        showPage.SetActive(true);
        writePage.SetActive(false);

        // Falls back to the write page when no inviter is recorded, after the show page was
        // already activated; OpenWritePage then hides it again.
        if (SceneDataManager.Instance.loginData.InviterInfo == null)
        {
            OpenWritePage();
            return;
        }

        _headIconItem.SetUrl(SceneDataManager.Instance.loginData.InviterInfo.icon);
        name.text = SceneDataManager.Instance.loginData.InviterInfo.nickname;

        _headIconItem.SetUrl(SceneDataManager.Instance.loginData.InviterInfo.icon);
        // Each contact row is shown only when its value is non-empty, and its text is set only
        // then, so a hidden row keeps its earlier text.
        if (string.IsNullOrEmpty(SceneDataManager.Instance.loginData.InviterInfo.qq))
        {
            qqInfo.gameObject.SetActive(false);
        }
        else
        {
            qqInfo.gameObject.SetActive(true);
            qqText.text = SceneDataManager.Instance.loginData.InviterInfo.qq;
        }
        if (string.IsNullOrEmpty(SceneDataManager.Instance.loginData.InviterInfo.weChat))
        {
            wechatInfo.gameObject.SetActive(false);
        }
        else
        {
            wechatInfo.gameObject.SetActive(true);
            wechatText.text = SceneDataManager.Instance.loginData.InviterInfo.weChat;
        }
    }



    private void OnOKButtonPressed()
    {
        SoundManager.instance.PlayButtonSound();
        long inviteCode;
        // TryParse rejects null, empty, non-numeric or out-of-range input before any request is
        // sent; for example, "12345" becomes 12345 and is sent.
        if (!long.TryParse(code, out inviteCode))
        {
            TipsManager.Instance.ShowTips("邀请码填写有误");
            return;
        }
        new CGWriteInvite(inviteCode).SendMessage(5000).AddMessageEvent(delegate (GCBase data)
        {
            GCWriteInvite gcBase = data as GCWriteInvite;
            // On failure the write page stays open and shows the same tip as a parse error.
            if (gcBase.result)
            {
                SceneDataManager.Instance.loginData.user.inviterInfo = gcBase.inviterInfo;
                OpenShowPage();
            }
            else
            {
                TipsManager.Instance.ShowTips("邀请码填写有误");
            }
        });
    }

	private void RefreshInputBtnState(string value = "")
	{
		// A length of 0 disables OK; any character enables it, even a non-digit, which the parse
		// step then rejects.
		OkBtn.interactable = value.Length > 0;
	}
}
