/*
 * Invite-code popup that shows the player's own code, a label that depends on whether an inviter
 * is recorded, and counts of friend data of types 1 and 2. Show reads these values from the login
 * and friend managers. The copy button copies the displayed code text, and the inviter button
 * opens MyInviteInfoPopup.
 */
using DalnoRa.Core;
using DalnoRa.Game.Common;
using DalnoRa.Game.Scenes;
using RenteNor;
using UnityEngine;
using UnityEngine.UI;

public class MyInviteCodePopup : Popup
{
    [SerializeField]
    private Text inviteCodeText;

    [SerializeField]
    private Text playerBeInviteText;

    [SerializeField]
    private Button playerBeInviteBtn;

    [SerializeField]
    private Button copyBtn;

    [SerializeField]
    private Button inviteFriendBtn;

    [SerializeField]
    private Text friend1TypeNumText;

    [SerializeField]
    private Text friend2TypeNumText;

	[SerializeField]
	private TopBack _topBack;

	private void Awake()
    {
		_topBack.SetClickEvent(Close);
		_topBack.SetTitle("我的邀请码");
		playerBeInviteBtn.onClick.AddListener(OnOpenMyInviteButtonPressed);

        copyBtn.onClick.AddListener(delegate ()
        {
            SDKUtil.Instance.CopyString(inviteCodeText.text);
            TipsManager.Instance.ShowTips("邀请码已复制");
        });

        inviteFriendBtn.onClick.AddListener(delegate ()
        {
            GlobalUtil.OpenSharePopup();
        });
    }

    public void Show()
    {
        inviteCodeText.text = SceneDataManager.Instance.loginData.user.inviteCode.ToString();
        RefreshInviteBtnState();

        friend1TypeNumText.text = FriendDataManager.Instance.GetFriendData(1).Count.ToString();
        friend2TypeNumText.text = FriendDataManager.Instance.GetFriendData(2).Count.ToString();
    }

    /// <summary>
    /// inviterInfo is read only when this method runs, so the label does not change after an
    /// inviter is written elsewhere until Show or this method is called again. A null inviterInfo
    /// selects the fill-in label.
    /// </summary>
    public void RefreshInviteBtnState()
    {
		if (SceneDataManager.Instance.loginData.user.inviterInfo == null)
		{
			playerBeInviteText.text = "填写邀请人";
            return;
        }
        playerBeInviteText.text = "我的邀请者";
    }


    public void OnOpenMyInviteButtonPressed()
    {
        LevelScene.Instance.OpenPopup<MyInviteInfoPopup>("Popups/NewMyInviteInfoPopUp", delegate (MyInviteInfoPopup window)
        {
            window.Show();
        });
    }
}
