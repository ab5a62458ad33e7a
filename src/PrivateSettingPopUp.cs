/*
 * Popup for two privacy switches: whether the inviter and whether friends can see the user's info.
 * Show copies the stored hide flags into the toggles, inverted. Hide is hooked to the base popup's
 * onClose and sends a CGHideInfo request for each toggle that now differs, flipping the local flag
 * first. HandlePrivate flips it back when the server reports failure. A button also opens the
 * contact popup.
 */
using DalnoRa.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 谁可以看我的信息设置弹窗
/// </summary>
public class PrivateSettingPopUp : DalnoRa.Core.Popup
{
    [SerializeField]
    Toggle fatherCanSeeToggle;
    [SerializeField]
    Toggle friendCanSeeToggle;
    [SerializeField]
    Button socialSettingBtn;

    [SerializeField]
    bool isNew;

    private void Start()
    {
        socialSettingBtn.onClick.AddListener(()=>{
            // isNew only chooses which prefab path is loaded; both paths open SocialInfoPopUp and
            // call its Show.
            if(isNew){
                DalnoRa.Game.Scenes.LevelScene.Instance.OpenPopup<SocialInfoPopUp>("Popups/NewSocialInfoPopUp", delegate(SocialInfoPopUp window)
                {
                    window.Show();
                },true);
                return;
            }
            DalnoRa.Game.Scenes.LevelScene.Instance.OpenPopup<SocialInfoPopUp>("Popups/SocialInfoPopUp", delegate(SocialInfoPopUp window)
            {
                window.Show();
            },true);
        });

        onClose.AddListener(Hide);
    }

    /// <summary>
    /// 受点击的显示
    /// </summary>
    public void Show()
    {
        fatherCanSeeToggle.isOn = !SceneDataManager.Instance.loginData.user.hideToInviter;
        friendCanSeeToggle.isOn = !SceneDataManager.Instance.loginData.user.hideToFriend;
    }

    /// <summary>
    /// 关闭时候发送更改请求
    /// </summary>
    void Hide()
    {
        // The toggles hold the inverse of the hide flags, so equality means the user changed this
        // one. Example: with hideToInviter false and the toggle switched off, false == false, so
        // hide=true is sent.
        if(fatherCanSeeToggle.isOn == SceneDataManager.Instance.loginData.user.hideToInviter)
        {
            if(!fatherCanSeeToggle.isOn)
                Debug.Log("发送邀请者不可见");
            else
                Debug.Log("发送邀请者可见");

            SceneDataManager.Instance.loginData.user.hideToInviter = !SceneDataManager.Instance.loginData.user.hideToInviter;
            new CGHideInfo(1,!fatherCanSeeToggle.isOn).SendMessage().AddMessageEvent((GCBase data)=>{
                HandlePrivate(data as GCHideInfo);
            });
        }

        if(friendCanSeeToggle.isOn == SceneDataManager.Instance.loginData.user.hideToFriend)
        {
            if(!friendCanSeeToggle.isOn)
                Debug.Log("发送好友不可见");
            else
                Debug.Log("发送好友可见");
            SceneDataManager.Instance.loginData.user.hideToFriend = !SceneDataManager.Instance.loginData.user.hideToFriend;
            new CGHideInfo(2,!friendCanSeeToggle.isOn).SendMessage().AddMessageEvent((GCBase data)=>{
                HandlePrivate(data as GCHideInfo);
            });
        }
    }

    /// <summary>
    /// Type 1 is the inviter flag and type 2 the friend flag, matching the first argument given to
    /// CGHideInfo in Hide; a successful reply changes nothing.
    /// </summary>
    void HandlePrivate(GCHideInfo gcHideInfo)
    {
        if(!gcHideInfo.result)
        {
            if(gcHideInfo.type == 1)
            {
                SceneDataManager.Instance.loginData.user.hideToInviter = 
                    !SceneDataManager.Instance.loginData.user.hideToInviter;
            }
            if(gcHideInfo.type == 2)
            {
                SceneDataManager.Instance.loginData.user.hideToFriend =
                    !SceneDataManager.Instance.loginData.user.hideToFriend;
            }
        }
    }

}
