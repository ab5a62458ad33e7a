/*
 * Cash-out popup. Show builds the list of withdrawal amounts from the ChargeLevelObject table,
 * binds them to the CashItem children of choseList, and selects the first. The commit button
 * checks WeChat binding, real-name status, an ad-count limit for the 0.3 amount, and the balance.
 * It then sends CGCash, and on success swaps to the success page and updates the local money and
 * cash count. The success page's button calls Show again, which resets to the choose page.
 */
using System.Collections.Generic;
using DalnoRa.Core;
using DalnoRa.Game.Common;
using DalnoRa.Game.Scenes;
using RenteNor.Config;
using RenteNor.Singleton;
using RenteNor.Tracking;
using SDK;
using Tools.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 钱包弹框
/// </summary>
public class NewGetCashPopup : Popup
{
    [SerializeField]
    private Text playerMoneyNum;

    [SerializeField]
    private Toggle weChatChose;

    [SerializeField]
    private GameObject choseList;

    [SerializeField]
    private Button commitButton;

    [SerializeField]
    private Button openRecordButton;

    [SerializeField]
    private GameObject chosePage;

    [SerializeField]
    private GameObject successPage;

    [SerializeField]
    private Text cashNum;

    [SerializeField]
    private Text shouXuNum;

    [SerializeField]
    private Text cashTypeText;

    [SerializeField]
    private Button overBtn;

	[SerializeField]
	private TopBack _topBack;

	[SerializeField]
	private GameObject bindWX;

    [SerializeField]
	private Button bingWXBtn;

	[SerializeField]
	private Text cashLimitTips;

    /// <summary>
    /// Amounts are in yuan and indexed by CashItem id; slot 0 holds 0.3 only for a first withdrawal
    /// when that option is enabled.
    /// </summary>
    float[] cashNumList;
    CashItem[] CashItems;
    CashItem currChose;
    bool isBindWX = false;

    void Awake()
    {
		commitButton.onClick.AddListener(OnCommitButtonPressed);

        openRecordButton.onClick.AddListener(delegate()
        {
            DataTrackingManager.Instance.trackEvent("UIClick_GetCash_OpenRecordBtn", new Dictionary<string, string>{
                { "UIClick_GetCash_OpenRecordBtn", "" },
            });
            SoundManager.instance.PlayButtonSound();           
            GlobalUtil.OpenGetCashRecordPopup();
        });

        bingWXBtn.onClick.AddListener(delegate()
        {
            DataTrackingManager.Instance.trackEvent("UIClick_GetCash_bindWeChatBtn", new Dictionary<string, string>{
                { "UIClick_GetCash_bindWeChatBtn", "" },
            });          
			SoundManager.instance.PlayButtonSound();
			// RefreshWXState is passed as both callbacks, so whichever one BindVX invokes re-reads
			// wxUserInfo and updates the bind overlay.
			SceneDataManager.Instance.BindVX(RefreshWXState, RefreshWXState);          
        });
        
        overBtn.onClick.AddListener(Show);

		_topBack.SetTitle("提现", Color.white);
		_topBack.SetClickEvent(() => {
            DataTrackingManager.Instance.trackEvent("UIClick_GetCash_CloseBtn", new Dictionary<string, string>{
                { "UIClick_GetCash_CloseBtn", "" },
            });
			Close();
        });
    }

    public void Show()
    {
        chosePage.SetActive(true);
        successPage.SetActive(false);
		RefreshWXState();

        if (SceneDataManager.Instance.loginData != null)
        {
			playerMoneyNum.text = "<size=48>¥</size>" + SceneDataManager.Instance.loginData.GetCurrMoney();
        }
        // With cashCount 0 or less and the 0.3 option on, the list is one longer than the table
        // and table row i fills slot i; otherwise row i+1 fills slot i. For example, with levels
        // 1, 5 and 10, a first withdrawal gives [0.3, 1, 5, 10] and a later one gives [1, 5, 10].
        if (SceneDataManager.Instance.loginData.user.cashCount <= 0 && ConfigManager<PuzzleConfig>.Instance.GetConfig().isOpen03Cash)
        {
			cashNumList = new float[SingletonMonoBehaviour<Config.TemplateManager>.Instance.GetAllData<ChargeLevelObject>().Count + 1];
			cashNumList[0] = 0.3f;
			for (int i = 1; i < cashNumList.Length; i++)
			{
				var item = SingletonMonoBehaviour<Config.TemplateManager>.Instance.GetData<ChargeLevelObject>(i)  ;
				cashNumList[i] = item.level;
			}
        }
		else
		{
			cashNumList = new float[SingletonMonoBehaviour<Config.TemplateManager>.Instance.GetAllData<ChargeLevelObject>().Count];
			for (int i = 0; i < cashNumList.Length; i++)
			{
				var item = SingletonMonoBehaviour<Config.TemplateManager>.Instance.GetData<ChargeLevelObject>(i + 1);
				cashNumList[i] = item.level;
			}
		}
        // RefreshChoseList must run after cashNumList is built because it reads the amounts.
        // OnChoseCashItem(0) then sets the limit tip for the first slot.
        weChatChose.isOn = true;
        RefreshChoseList();
        OnChoseCashItem(0);
    }

	private void RefreshWXState()
	{
        isBindWX = !string.IsNullOrEmpty(SceneDataManager.Instance.loginData.user.wxUserInfo);

        bindWX.SetActive(!isBindWX);
	}

    void RefreshChoseList()
    {
        // Item ids follow child order. Children beyond the amount count are hidden, and if there
        // are fewer children than amounts, the extra amounts get no item.
        CashItems = choseList.GetComponentsInChildren<CashItem>();
        for (int i = 0; i < CashItems.Length; i++)
        {
            CashItems[i].id = i;
            CashItems[i].toggle.isOn = i == 0;
            CashItems[i].myWalletPage = this;
            // Only the first item gets the new-player style, and only when the list starts with
            // 0.3.
            if (i == 0 && cashNumList[0] == 0.3f)
            {
                CashItems[i].SetItemStyle(CashItem.CashType.xinRen);
            }
            else
            {
                CashItems[i].SetItemStyle(CashItem.CashType.normal);
            }
            if (i < cashNumList.Length)
            {
                CashItems[i].gameObject.SetActive(true);
                CashItems[i].cashNum.text = cashNumList[i] + "元";
            }
            else
            {
                CashItems[i].gameObject.SetActive(false);
            }
        }
        currChose = CashItems[0];
    }

    public void OnChoseCashItem(int id)
    {
        currChose = CashItems[id];

		cashLimitTips.enabled = false;

		int limitNum = ConfigManager<PuzzleConfig>.Instance.GetConfig().isOpen03CashLimit;
		// A limit of -1 turns the ad requirement off; any other value is shown here and enforced
		// on commit.
		if (cashNumList[id] == 0.3f && limitNum != -1)
		{
            //只有在0.3元提现并且后台控制的时候才会展示
			cashLimitTips.enabled = true;
			cashLimitTips.text = string.Format("提现要求：观看{0}次视频", limitNum);
		}
    }

    public void OnCommitButtonPressed()
    {
        DataTrackingManager.Instance.trackEvent("UIClick_GetCash_OnCommitBtn", new Dictionary<string, string>{
                { "UIClick_GetCash_OnCommitBtn_playerMoney", SceneDataManager.Instance.loginData.GetCurrMoney().ToString() },
                { "UIClick_GetCash_OnCommitBtn_playerADCount", SceneDataManager.Instance.loginData.user.totalAdCount.ToString() },
                { "UIClick_GetCash_OnCommitBtn_playerIsTrueName", SceneDataManager.Instance.loginData.user.trueName.ToString() },
        });        
        SoundManager.instance.PlayButtonSound();


		// The checks run in this order, and each one shows a tip and returns on failure. No
		// request is sent until binding, real name, ad count and balance all pass.
		if (!isBindWX)
		{
			TipsManager.Instance.ShowTips("请先绑定微信");
			return;
		}

        if (!SceneDataManager.Instance.loginData.user.trueName)
        {
            TipsManager.Instance.ShowTips("请先完成实名认证");
            return;
        }

		int limitNum = ConfigManager<PuzzleConfig>.Instance.GetConfig().isOpen03CashLimit;

		if (cashNumList[currChose.id] == 0.3f && limitNum != -1)
		{
            // For example, with a limit of 5 and 3 ads watched, a 0.3 request stops here.
            if(SceneDataManager.Instance.loginData.user.totalAdCount < limitNum){
                TipsManager.Instance.ShowTips("提现视频次数不足,当前为" + SceneDataManager.Instance.loginData.user.totalAdCount + "次");
				return;
            }
		}

        if (SceneDataManager.Instance.loginData.GetCurrMoney() < cashNumList[currChose.id])
        {
            TipsManager.Instance.ShowTips("余额不足");
            return;
        }

        // The server id is the list index; whenever the 0.3 slot is absent, one is added to map
        // back to table rows, e.g. index 0 becomes id 1.
        int id = currChose.id;

        if (cashNumList[0] != 0.3f)
        {
            id = currChose.id + 1;
        }
   
        new CGCash(id).SendMessage(5000).AddMessageEvent(delegate (GCBase data)
        {
            GCCash gcBase = data as GCCash;
            if (gcBase.result)
            {
                successPage.SetActive(true);
                chosePage.SetActive(false);
                cashNum.text = cashNumList[currChose.id].ToString() + "元";                                        
                // The fee shown is 3% of the amount, and anything under 0.01 is shown as 0. For
                // example, 0.3 gives 0.009, shown as 0, while 1 gives 0.03.
                float num = cashNumList[currChose.id] * 0.03f;
                if (num < 0.01f)
                {
                    num = 0;
                }
                shouXuNum.text = num.ToString();

                // The new balance is sumCash minus the amount. The server's cashCount is stored,
                // so once it is positive the next Show leaves out the 0.3 slot.
                SceneDataManager.Instance.loginData.SetCurrMoney((float)SceneDataManager.Instance.loginData.user.sumCash - cashNumList[currChose.id]);

                SceneDataManager.Instance.loginData.user.cashCount = gcBase.cashCount;

            }
            else
            {
                TipsManager.Instance.ShowTips("提现申请提交失败");
            }
        });
    }
}
