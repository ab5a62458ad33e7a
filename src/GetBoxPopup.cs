/*
 * A star-chest popup. Show either displays progress toward the star goal or, once the goal is
 * reached, resets the chest view and rolls three distinct rewards from the BoxRewardObject table.
 * Pressing the button in Open state sends the chest id and rolled gold to the server. On success
 * the rewards are recorded and DoAnim shakes the chest, opens it and flies the reward icons into
 * place; the button then switches to Get, which only closes the popup. Because _rewardDatas,
 * currRewardGoldNum and currBoxId are filled by Show, Show must run before OpenBox.
 */
using System.Collections.Generic;
using System.Linq;
using Config;
using DG.Tweening;
using DalnoRa.Core;
using UnityEngine;
using UnityEngine.UI;

public class GetBoxPopup : Popup
{
   [Header("未获得奖励界面")] 
   [SerializeField] private GameObject noGetPage;
   [SerializeField] private Text noGetProgress;
   [SerializeField] private Image noGetProgressImg;
   [Header("可以获得奖励界面")] 
   [SerializeField] private GameObject canGetPage;
   [SerializeField] private Button openBtn;
   [SerializeField] private Image openBtnTile;
   [SerializeField] private Image getBtnTile;
   [SerializeField] private GameObject other;
   [SerializeField] private Image title;
   [SerializeField] private Transform boxShakeObj;//摇晃的宝箱
   [SerializeField] private GameObject boxHaveOpenObj;//打开的宝箱
   [SerializeField] private GameObject openBoxParticles;//开宝箱时的粒子特效
   [SerializeField] private GameObject reward1Obj;
   [SerializeField] private Image reward1Img;
   [SerializeField] private Text reward1Num;
   [SerializeField] private GameObject reward2Obj;
   [SerializeField] private Image reward2Img;
   [SerializeField] private Text reward2Num;
   [SerializeField] private GameObject reward3Obj;
   [SerializeField] private Image reward3Img;
   [SerializeField] private Text reward3Num;
   [SerializeField] private Transform posMid;
   [SerializeField] private Transform posLeft;
   [SerializeField] private Transform posRight;
   
   /// <summary>
   /// Taken from the user's maxBoxID when Show reaches the goal, and sent with the open request.
   /// </summary>
   int currBoxId;
   List<SignRewardData> _rewardDatas;
   private Sequence boxAnim;
   /// <summary>
   /// Open sends the request and Get only closes; Show resets this to Open, and it becomes Get
   /// after the reward flight.
   /// </summary>
   ButtonState currButtonState=ButtonState.Open;
   /// <summary>
   /// Duration of each reward's move and scale, and also the delay before the button reappears.
   /// </summary>
   float flyTime = 0.8f;
   private Vector3 rewardOriginPos;
   /// <summary>
   /// The gold amount among the rolled rewards (kind 2), sent to the server; if several rolls are
   /// kind 2, the last one is kept.
   /// </summary>
   int currRewardGoldNum = 0;

   enum ButtonState
   {
      Open,Get
   }

   protected override void Awake()
   {
      base.Awake();
      openBtn.onClick.AddListener(OpenBox);
      reward1Img.GetComponent<Canvas>().sortingLayerName = "UI";
      reward2Img.GetComponent<Canvas>().sortingLayerName = "UI";
      reward3Img.GetComponent<Canvas>().sortingLayerName = "UI";
      // The local start point from which every reward icon flies.
      rewardOriginPos = new Vector3(0,21,0);
   }

   //打开宝箱动画
   void DoAnim()
   {
      title.enabled = false;
      openBtn.transform.parent.gameObject.SetActive(false);
      boxShakeObj.transform.localEulerAngles = new Vector3(0,0,10);
      boxShakeObj.gameObject.SetActive(true);
      other.SetActive(false);
      boxAnim = DOTween.Sequence();
      // Ten yoyo loops of 0.08 s rock the chest between +10 and -10 degrees, about 0.8 s in all,
      // before OnComplete shows it open.
      boxAnim.Append(boxShakeObj.DORotate(new Vector3(0,0,-10),0.08f).SetLoops(10,LoopType.Yoyo).SetEase(Ease.Linear));
      boxAnim.OnComplete(() =>
      {
         boxShakeObj.transform.localEulerAngles = new Vector3(0,0,0);
         boxHaveOpenObj.SetActive(true);
         openBoxParticles.SetActive(true);
         boxShakeObj.gameObject.SetActive(false);
         other.SetActive(true);

         // After 0.45 s the particles stop and the rewards are laid out by count: one goes in the
         // middle, two go left and right, and three go middle, left and right; any other count
         // shows none.
         DOVirtual.DelayedCall(0.45f, () => {
            openBoxParticles.SetActive(false);
            if (_rewardDatas.Count == 1)
            {
               reward1Img.sprite = RewardManager.Instance.GetRewardSprite(_rewardDatas[0]);
               reward1Num.text = "×"+ _rewardDatas[0].num;
               BoxDoFlyAnim(reward1Obj,posMid);
            } else if (_rewardDatas.Count == 2)
            {
               reward1Img.sprite = RewardManager.Instance.GetRewardSprite(_rewardDatas[0]);
               reward1Num.text = "×"+_rewardDatas[0].num;
               BoxDoFlyAnim(reward1Obj,posLeft);
               reward2Img.sprite = RewardManager.Instance.GetRewardSprite(_rewardDatas[1]);
               reward2Num.text = "×"+_rewardDatas[1].num;
               BoxDoFlyAnim(reward2Obj,posRight);
               
            }else if (_rewardDatas.Count == 3)
            {
               reward1Img.sprite = RewardManager.Instance.GetRewardSprite(_rewardDatas[0]);
               reward1Num.text = "×"+_rewardDatas[0].num;
               BoxDoFlyAnim(reward1Obj,posMid);
               reward2Img.sprite = RewardManager.Instance.GetRewardSprite(_rewardDatas[1]);
               reward2Num.text = "×"+_rewardDatas[1].num;
               BoxDoFlyAnim(reward2Obj,posLeft);
               reward3Img.sprite = RewardManager.Instance.GetRewardSprite(_rewardDatas[2]);
               reward3Num.text = "×"+_rewardDatas[2].num;
               BoxDoFlyAnim(reward3Obj,posRight);
            }
            
           
            
           // The button returns in Get state only after the flight time has passed, so it cannot
           // be pressed mid-animation.
           DOVirtual.DelayedCall(flyTime, () =>
            {
               openBtn.transform.parent.gameObject.SetActive(true);
               currButtonState = ButtonState.Get;
               openBtnTile.enabled = false;
               getBtnTile.enabled = true;
               
            });
         });
      });
   }

   //执行飞的动画
   void BoxDoFlyAnim(GameObject box,Transform targetPos)
   {
      // Position and scale are reset on each call, so a reopened popup replays from the same
      // start.
      box.transform.localPosition = rewardOriginPos;
      box.transform.localScale = Vector3.one;
      box.gameObject.SetActive(true);
      // Moves to the target's world position while growing to 1.5x over flyTime.
      box.transform.DOMove(targetPos.position,flyTime);
      box.transform.DOScale(Vector3.one*1.5f,flyTime);
   }
   
   //显示面板时
   public void Show(int currStar,int maxStar)
   {
      canGetPage.SetActive(false); 
      noGetPage.SetActive(false);
      
      // At or above the goal the openable chest is shown; below it, 3 of 5 stars shows "3/5" with
      // a 0.6 fill. With both values at 0, this branch is taken.
      if (currStar >= maxStar)
      {
         // Starts the idle shake; DoAnim later replaces boxAnim with its own sequence.
         boxAnim = GlobalUtil.AddShakeAnim(boxShakeObj);
         canGetPage.SetActive(true); 
         currButtonState=ButtonState.Open;
         title.enabled=true;
         openBtnTile.enabled = true;
         getBtnTile.enabled = false;
         openBtn.transform.parent.gameObject.SetActive(true);
         boxHaveOpenObj.SetActive(false);
         reward1Obj.SetActive(false);
         reward2Obj.SetActive(false);
         reward3Obj.SetActive(false);
         openBoxParticles.SetActive(false);
         currBoxId = SceneDataManager.Instance.loginData.user.maxBoxID;
         GetRandomSignList();
      }
      else
      {
         noGetPage.SetActive(true);
         noGetProgress.text = currStar +"/"+ maxStar;
         // currStar is cast to float before dividing, so the fill is fractional instead of
         // integer-divided.
         noGetProgressImg.fillAmount = (float) currStar / maxStar;
      }
   }

   public void GetRandomSignList()
   {
      //初始化数据
      _rewardDatas = new List<SignRewardData>();
      
      currRewardGoldNum = 0;

      // Slots start at -1 and itemIndex also starts at -1, so the while loop always rolls at least
      // once and repeats until it finds an index no slot holds yet.
      int[] _rewardItemIndexArray = {-1,-1,-1};
      for (int i = 0; i < _rewardItemIndexArray.Length; i++)
      {
         int maxCount = TemplateManager.Instance.GetAllData<BoxRewardObject>().Count;
         int itemIndex = -1;
         while (_rewardItemIndexArray.Contains(itemIndex))
         {
            itemIndex = Random.Range(0, maxCount);
         }
         _rewardItemIndexArray[i] = itemIndex;

         // Rows are fetched by id itemIndex + 1, which maps the 0-based roll to ids 1 through the
         // row count.
         BoxRewardObject boxRewardObject = TemplateManager.Instance.GetData<BoxRewardObject>(itemIndex + 1);

         // Integer Random.Range excludes its upper bound, so the +1 makes max inclusive; min 10
         // and max 20 yield 10 to 20.
         int randomNum = Random.Range(boxRewardObject.min, boxRewardObject.max + 1);
         
         if (boxRewardObject.kind == 2)
         {
            currRewardGoldNum = randomNum;
         }
         _rewardDatas.Add(new SignRewardData(boxRewardObject.kind,boxRewardObject.arg,randomNum));
      }
   }
   

   //打开宝箱
   void OpenBox()
   {
      SoundManager.instance.PlayButtonSound();
      if (currButtonState == ButtonState.Open)
      {
         // On success the reward event is raised, the box id and gold from the reply are stored,
         // the rewards go to RewardManager and the animation starts. On failure a tip is shown and
         // the state stays Open, so pressing again resends.
         new CGOpenBox(currBoxId,currRewardGoldNum).SendMessage().AddMessageEvent(delegate(GCBase data) {
            var gc=data as GCOpenBox;
            if (gc.result)
            {
               //派发获取宝箱的成功消息
               EventManager.Instance.InvokeEventType(EventManager.EventType.BoxReward);
               //记录宝箱id与金币
               SceneDataManager.Instance.loginData.SetMaxBoxId(gc.maxBoxID);
               SceneDataManager.Instance.loginData.SetCurrGold(gc.currentGold);
               //将奖励填入奖励数组中
               RewardManager.Instance.AddReward(_rewardDatas);
               DoAnim();
            }
            else
            {
               TipsManager.Instance.ShowTips("领取失败");
            }
         });
        

      }else if (currButtonState == ButtonState.Get)
      {
         Close();
      }
     
   }
}
