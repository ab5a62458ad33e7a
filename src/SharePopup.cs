/*
 * Share card popup for a logged-in user. Show fills the card with the invite code, a QR code of
 * the share URL, the avatar and the nickname, and the arrow buttons cycle a background sprite.
 * Each share button captures the card region with the main camera and passes the bytes to the
 * WeChat share call. The card's position is recorded in Start and restored after each capture, so
 * captures depend on Start having run.
 */
using DG.Tweening;
using DalnoRa.Core;
using DalnoRa.Game.UI;
using RenteNor.Singleton;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 分享界面
/// </summary>
public class SharePopup : DalnoRa.Core.Popup
{
    [SerializeField]
    RectTransform style1Rect;
    [SerializeField]
    HeadIconItem style1HeadIconItem;
    [SerializeField]
    Text style1Name;
    [SerializeField]
    Text styleInviteDesc;
    [SerializeField]
    RawImage urlIcon;
    [SerializeField]
    Button wechatFriendShare;
    [SerializeField]
    Button wechatCircleShare;
    [SerializeField]
    Button closeButton;
    [SerializeField]
    Image bg;

    [SerializeField]
    Button leftButton;
    [SerializeField]
    Button rightButton;

    [SerializeField]
    Sprite[] styleList;
    [SerializeField]
    Image styleImg;

    /// <summary>
    /// Resting position of the card, read in Start and put back after CreateImg centres the card
    /// for capture.
    /// </summary>
    Vector3 oldPos;
    Vector3 oldScale;

    /// <summary>
    /// Index into styleList; the left and right buttons keep it in range by wrapping.
    /// </summary>
    int currChoseStyle = 0;

    private void Awake()
    {
        wechatCircleShare.onClick.AddListener(OnWeChatCircleSharedPress);
        wechatFriendShare.onClick.AddListener(OnWeChatFriendSharedPress);
        closeButton.onClick.AddListener(()=>{
            Close();
        });
        leftButton.onClick.AddListener(()=>{
            LeftButtonPressed();
        });
        rightButton.onClick.AddListener(()=>{
            RightButtonPressed();
        });
    }

    private void Start()
    {
        oldPos = style1Rect.transform.localPosition;
        oldScale = style1Rect.transform.localScale;
    }

    byte[] shareImg;
    byte[] shareThumbImg;

    /// <summary>
    /// 显示
    /// </summary>
    public void Show()
    {
        // Without a login there is no user data to show, so the popup closes itself.
        if (SceneDataManager.Instance.loginState != LoginState.HaveLogin)
        {
            Close();
            return;
        }
        bg.enabled = false;
        styleInviteDesc.text = "我的邀请码："+SceneDataManager.Instance.loginData.user.inviteCode;
        urlIcon.texture = SDKUtil.Instance.GenerateQRImageFreeSize(SceneDataManager.Instance.loginData.user.shareUrl,200,200);
        style1HeadIconItem.SetUrl(SceneDataManager.Instance.loginData.user.icon);
        style1Name.text = "Hi,我是"+SceneDataManager.Instance.loginData.user.nickname;
    }

    /// <summary>
    /// 左按钮
    /// </summary>
    void LeftButtonPressed()
    {
        currChoseStyle--;
        if(currChoseStyle<0)
        {
            // Wraps to the last style; for example, with three sprites a left press at 0 selects
            // 2.
            currChoseStyle = styleList.Length - 1;
        }
        RefreshStyle();
    }

    /// <summary>
    /// 右按钮
    /// </summary>
    void RightButtonPressed()
    {
        currChoseStyle++;
        if(currChoseStyle >= styleList.Length)
        {
            currChoseStyle = 0;
        }
        RefreshStyle();
    }

    /// <summary>
    /// 刷新风格
    /// </summary>
    void RefreshStyle()
    {
        styleImg.sprite = styleList[currChoseStyle];
    }


    /// <summary>
    /// 分享给微信好友
    /// </summary>
    void OnWeChatFriendSharedPress()
    {
        CreateImg((byte[] data)=>{
            // The first argument is 0 here and 1 in the circle share, and it selects the target;
            // the image comes from the shareImg field, which CreateImg sets just before calling
            // back.
            WeChatComponent.Instance.WeChatShare_Image(0, shareImg, shareThumbImg );
        });
    }

    /// <summary>
    /// 分享到朋友圈
    /// </summary>
    void OnWeChatCircleSharedPress()
    {
        CreateImg((byte[] data)=>{
            WeChatComponent.Instance.WeChatShare_Image(1, shareImg, shareThumbImg );
        });
    }

    /// <summary>
    /// 截图
    /// </summary>
    void CreateImg(System.Action<byte[]> callBack)
    {
        // The card is moved to the origin, the background shown and the arrows hidden so only the
        // card appears in the capture; the callback undoes each change before handing on the
        // bytes.
        style1Rect.transform.localPosition = Vector3.zero;
        bg.enabled = true;
        leftButton.gameObject.SetActive(false);
        rightButton.gameObject.SetActive(false);
        SDKUtil.Instance.CaptureCamera(Camera.main,style1Rect,(byte[] data)=>{
            shareImg = data;
            style1Rect.transform.localPosition = oldPos;
            bg.enabled = false;
            leftButton.gameObject.SetActive(true);
            rightButton.gameObject.SetActive(true);
            if(callBack != null)
                callBack(data);
        });
    }

}
