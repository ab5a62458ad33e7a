/*
 * Real-name check popup with an input page and a completion page. Show picks the page from the
 * user's trueName flag. The OK button checks locally that WeChat is bound and that a name was
 * entered, then sends the name and card id. On success it sets trueName and switches to the
 * completion page.
 */
using DalnoRa.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 实名认证界面
/// </summary>
public class TrueNamePopup : DalnoRa.Core.Popup
{
    [SerializeField]
    TopBack _topBack;
    [SerializeField]
    GameObject inputPage;
    [SerializeField]
    GameObject completePage;
    [SerializeField]
    InputField realNameInputField;
    [SerializeField]
    InputField cardIdInputField;
    [SerializeField]
    Button OkBtn;

    string realName;
    string cardId;

    // Use this for initialization
    void Start()
    {
        _topBack.SetTitle("实名认证");
        _topBack.SetClickEvent(Close);
        // Values are stored only on onEndEdit, so the fields are read when editing finishes, not
        // on each keystroke.
        realNameInputField.onEndEdit.AddListener((name) =>
        {
            realName = name;
        });
        cardIdInputField.onEndEdit.AddListener((id) =>
        {
            cardId = id;
        });
        OkBtn.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayButtonSound();
            // An empty wxUserInfo means no bound WeChat, so the request is not sent; only the name
            // is checked locally, and cardId is passed as entered.
            if(string.IsNullOrEmpty(SceneDataManager.Instance.loginData.user.wxUserInfo))
            {
                TipsManager.Instance.ShowTips("请先到提现界面绑定微信");                
                return;
            }
            if(string.IsNullOrEmpty(realName))
            {
                TipsManager.Instance.ShowTips("请输入你的姓名");
                return;
            }
            new CGTrueName(realName,cardId).SendMessage().AddMessageEvent((GCBase data)=>{
                GCTrueName gcTrueName = data as GCTrueName;

                if(gcTrueName.result)
                {
                    SceneDataManager.Instance.loginData.user.trueName = true;
                    OpenCompletePage();
                }
                else
                {
                    TipsManager.Instance.ShowTips("输入信息有误");
                }
            });
        });
    }

    public void Show()
    {
        if (SceneDataManager.Instance.loginData.user.trueName)
        {
            OpenCompletePage();
        }
        else
        {
            OpenInputPage();
        }
    }

    void OpenInputPage()
    {
        completePage.SetActive(false);
        inputPage.SetActive(true);
        realNameInputField.text = "";
        cardIdInputField.text = "";
    }

    /// <summary>
    /// The two pages are exclusive: each Open method shows one and hides the other.
    /// </summary>
    void OpenCompletePage()
    {
        completePage.SetActive(true);
        inputPage.SetActive(false);
    }
}
