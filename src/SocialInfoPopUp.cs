/*
 * Contact popup for the user's WeChat and QQ numbers. Show loads the stored values and remembers
 * them. Each edit re-checks whether either field differs from those values and enables the save
 * button if so. Saving sends both values and stores them locally only on a successful reply.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 社交弹窗
/// </summary>
public class SocialInfoPopUp : DalnoRa.Core.Popup
{
    [SerializeField]
    InputField wcNumberInput;
    [SerializeField]
    InputField qqNumberInput;
    [SerializeField]
    Button saveBtn;

    string qq;
    string wechat;
    string oldQQ;
    string oldWechat;

    int weChatLenth = 0;
    int qqLength = 0;

    private void Awake()
    {
        saveBtn.onClick.AddListener(OnCommitButtonPressed);
        wcNumberInput.onValueChanged.AddListener((string value) =>
                {
                    weChatLenth = value.Length;
                    RefreshCommitState();
                });
        qqNumberInput.onValueChanged.AddListener((string value) =>
                {
                    qqLength = value.Length;
                    RefreshCommitState();
                });
    }

    /// <summary>
    /// 从设置界面显示
    /// </summary>
    public void Show()
    {
        wcNumberInput.text = SceneDataManager.Instance.loginData.user.weChat;
        qqNumberInput.text = SceneDataManager.Instance.loginData.user.qq;
        oldQQ = qqNumberInput.text;
        oldWechat = wcNumberInput.text;
        // Setting the texts above raises onValueChanged, which can enable the button before the
        // old values are stored; this line leaves it disabled after loading.
        saveBtn.interactable = false;
    }

    /// <summary>
    /// 刷新提交状态
    /// </summary>
    void RefreshCommitState()
    {
        if(!string.Equals(oldQQ,qqNumberInput.text) ||
        !string.Equals(oldWechat,wcNumberInput.text))
        {
            saveBtn.interactable = true;
            return;
        }
        saveBtn.interactable = false;
    }

    void OnCommitButtonPressed()
    {
        // Both fields are sent even if only one changed; the local copy is updated only when
        // result is true.
        new CGContact(qqNumberInput.text,wcNumberInput.text).SendMessage(5000).AddMessageEvent((GCBase data)=>{
            GCContact gccontact = data as GCContact;
            if(gccontact.result)
            {
                SceneDataManager.Instance.loginData.user.qq = qqNumberInput.text;
                SceneDataManager.Instance.loginData.user.weChat = wcNumberInput.text;
                TipsManager.Instance.ShowTips("保存成功");
            }
            else
            {
                TipsManager.Instance.ShowTips("您的填写有误，请重新填写");
            }
        });
    }
}
