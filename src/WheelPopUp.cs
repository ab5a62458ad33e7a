/*
 * Lucky wheel popup. Start labels the wheel's sectors from the WheelRewards list in
 * other_configuration. OnTurnWheelHandle checks the remaining spins and may play a rewarded video
 * before RequestWheel, and the server reply given to StartWheel fixes the target sector. Update
 * then eases the wheel over 3 seconds from its last angle to three full turns past that sector,
 * after which GetReward applies the reward. isRequest and isStart block a new spin while a reply
 * is awaited or the wheel is moving.
 */
using UnityEngine;
using FullSerializer;
using DalnoRa.Core;
using DalnoRa.Game.Common;
using UnityEngine.UI;
using DG.Tweening;
using RenteNor.Config;

public class WheelPopUp : DalnoRa.Core.Popup
{
    [SerializeField]
    GameObject Wheel;

    [SerializeField]
    Sprite goldSprite;
    [SerializeField]
    Sprite redEnvolpeSprite;
    [SerializeField]
    Sprite bombSprite;
    [SerializeField]
    Text countText;

    [SerializeField]
    Image [] lightEffect;
    [SerializeField]
    Image bingoEffect;
    [SerializeField]
    GameObject haveADIcon;
    [SerializeField]
    GameObject noADIcon;

    //转盘奖励所有数据
    WheelData[] _wheelDatas;
    //转盘配置文件
    OtherConfiguration _otherConfiguration;

    //最终方向与当前方向
    float rotateTimer = 0;
    /// <summary>
    /// Target angle for each of the eight sectors, 45 degrees apart; index i is -45 * i, and the
    /// same index selects the entry in WheelRewards.
    /// </summary>
    float[] rotateEulers = new float[]{
        0f,
        -45f,
        -90f,
        -135f,
        -180f,
        -225f,
        -270f,
        -315f
    };
    //跑多长时间
    const float maxLerpRoateTime = 3f;

    float interval = 0.02f;
    /// <summary>
    /// Update only works once intervalTimer exceeds interval; starting intervalTimer at 0.2 lets
    /// the first frame of the first spin pass at once.
    /// </summary>
    float intervalTimer = 0.2f;
    float flashInterval = 0.15f;

    bool isStart = false;
    bool isRequest = false;
    float finalAngle;
    float startAngle;

    int lastResult;

    bool isHaveAD;

    GCTurnTableTrigger gcTurnTable;

    // Use this for initialization
    void Start()
    {
        _wheelDatas = Wheel.GetComponentsInChildren<WheelData>();
        fsSerializer serializer = new fsSerializer();
        _otherConfiguration = DalnoRa.Core.FileUtils.LoadJsonFile<OtherConfiguration>(serializer, "other_configuration");
        // Entry i labels child i of the wheel, so there must be at least as many WheelData
        // children as rewards, in sector order. Types 7, 6 and 1 choose redEnvolpeSprite,
        // goldSprite and bombSprite; any other type keeps redEnvolpeSprite.
        for (int i = 0; i < _otherConfiguration.WheelRewards.Count; i++)
        {
            Sprite dataSprite = redEnvolpeSprite;
            string descStr = _otherConfiguration.WheelRewards[i].rewardDesc;
            if (_otherConfiguration.WheelRewards[i].rewardType == 7)//红包
            {
                dataSprite = redEnvolpeSprite;
            }
            else if (_otherConfiguration.WheelRewards[i].rewardType == 6)//金币
            {
                dataSprite = goldSprite;
            }
            else if (_otherConfiguration.WheelRewards[i].rewardType == 1)//炸弹
            {
                dataSprite = bombSprite;
            }
            _wheelDatas[i].SetData(dataSprite, descStr);
        }
        IsShowLightEffect(true,0,1);
        IsShowBingoEffect(false);
    }
    //刷新轮盘数量
    public void RefreshWheelCount()
    {
        countText.text = "剩余次数:" + SceneDataManager.Instance.loginData.user.surplusTurntableNum + "/" + ConfigManager<PuzzleConfig>.Instance.GetConfig().maxWheelCount;
        // The ad icon alternates with each spin. Example: with maxWheelCount 10 and 9 left, (10 -
        // 10) % 2 = 0, so the next spin needs a video; with 8 left the result is 1 and no video is
        // needed.
        isHaveAD = (ConfigManager<PuzzleConfig>.Instance.GetConfig().maxWheelCount - (SceneDataManager.Instance.loginData.user.surplusTurntableNum + 1)) % 2 == 0;
        if(isHaveAD)
        {
            haveADIcon.gameObject.SetActive(true);
            noADIcon.gameObject.SetActive(false);
        }
        else
        {
            haveADIcon.gameObject.SetActive(false);
            noADIcon.gameObject.SetActive(true);
        }
    }

    public void ResetPos()
    {
        // Resets the wheel to the last sector. After ResetPos, lastResult is -1, so a second call
        // before a spin leaves the wheel where it is.
        if (lastResult >= 0)
            Wheel.transform.eulerAngles = new Vector3(0,0,rotateEulers[lastResult]);
        lastResult = -1;
    }

    void Update()
    {
        if (!isStart)
            return;
        // rotateTimer grows every frame, while the angle is only updated once more than 0.02 s has
        // built up since the last update.
        rotateTimer += Time.deltaTime;
        intervalTimer += Time.deltaTime;
        if (intervalTimer <= interval)//每隔0.02秒计算一次
        {
            return;
        }
        intervalTimer = 0;
        if (rotateTimer > maxLerpRoateTime || Mathf.Approximately(Wheel.transform.localRotation.z, finalAngle))//超过3秒  或者 现在的角度  == 目标角度
        {
            rotateTimer = maxLerpRoateTime;//最大3s
            isStart = false;
            // C# % keeps the sign, so -1215 % 360 = -135, and the next spin starts from the same
            // sector angle within one turn.
            startAngle = finalAngle % 360f;//保存这一次初始角度
            Wheel.transform.eulerAngles = new Vector3(0, 0, finalAngle);//这次的角度 = 最终方向的角度
            GetReward();
            IsShowBingoEffect(true);
        }else
        {
            float t = rotateTimer / maxLerpRoateTime;//等比例增加
            // Smootherstep easing that starts and ends with zero speed; for example, t = 0.5 gives
            // 0.125 * (0.5 * (3 - 15) + 10) = 0.5.
            t = t * t * t * (t * (6f * t - 15f) + 10f);//公式
            float angle = Mathf.Lerp(startAngle, finalAngle, t);//根据t把两个角度进行差值
            Wheel.transform.eulerAngles = new Vector3(0, 0, angle);//把转盘添加进这个角度
        }        
    }

    //开始转动轮盘
    public void StartWheel(GCBase msg)
    {
        IsShowBingoEffect(false);
        isRequest = false;
        gcTurnTable = msg as GCTurnTableTrigger;
        SceneDataManager.Instance.loginData.user.surplusTurntableNum = gcTurnTable.surplusTurntableNum;
        // areaID is 1-based; values past the eighth sector clamp to index 7, and indexes 1 and 2
        // are also replaced by 7.
        lastResult = gcTurnTable.areaID - 1;
        if(lastResult>rotateEulers.Length-1)
        {
            lastResult = rotateEulers.Length - 1;
        }
        if(lastResult == 1 || lastResult == 2)
        {
            lastResult = 7;
        }
        // Three full turns plus the target. For example, result index 3 gives -1080-135 = -1215.
        finalAngle = -1080 + rotateEulers[lastResult];//-1080(-360*3) + 结果的角度
        Debug.Log(finalAngle);
        rotateTimer = 0;
        isStart = true;
    }
    //请求轮盘
    public void RequestWheel()
    {
        isRequest = true;
        new CGTurnTableTrigger().SendMessage().AddMessageEvent((GCBase data) =>
        {
            StartWheel(data);
        });
    }

    public void OnTurnWheelHandle()
    {
        if (isRequest || isStart)//防止多次请求
        {
            return;
        }
        if (SceneDataManager.Instance.loginData.user.surplusTurntableNum <= 0)
        {
            TipsManager.Instance.ShowTips("今日转盘次数已用尽");
            return;
        }
        // isHaveAD comes from the last RefreshWheelCount; in that case RequestWheel runs only
        // inside the video callback.
        if (isHaveAD)
        {
            PuzzleADManager.Instance.ShowRewardVideo("Wheel", () =>
            {
                RequestWheel();
            });
        }
        else
        {
            RequestWheel();
        }
    }
    //得到奖励
    public void GetReward()
    {
        RefreshWheelCount();
        // Type 1 adds rewardNum, rounded, to booster id 2, type 6 adds rounded gold, and type 7
        // only shows a tip; in every case money is then set from the sumCash of the last reply.
        if (_otherConfiguration.WheelRewards[lastResult].rewardType == 1)
        {
            int haveCount = SceneDataManager.Instance.GetGameData().GetBoosterNumById(2);
            haveCount += Mathf.RoundToInt(_otherConfiguration.WheelRewards[lastResult].rewardNum);
            SceneDataManager.Instance.GetGameData().SetBoosterNumById(2, haveCount);
            TipsManager.Instance.ShowTips("恭喜你获得 炸弹x" + _otherConfiguration.WheelRewards[lastResult].rewardNum);
        }
        else if (_otherConfiguration.WheelRewards[lastResult].rewardType == 6)
        {
            SceneDataManager.Instance.loginData.AddGold(Mathf.RoundToInt(_otherConfiguration.WheelRewards[lastResult].rewardNum), false);
            TipsManager.Instance.ShowTips("恭喜你获得 金币x" + _otherConfiguration.WheelRewards[lastResult].rewardNum);
        }
        else if (_otherConfiguration.WheelRewards[lastResult].rewardType == 7)
        {
            TipsManager.Instance.ShowTips("恭喜你获得 红包" + _otherConfiguration.WheelRewards[lastResult].rewardNum + "元");
        }
        SceneDataManager.Instance.loginData.SetCurrMoney(gcTurnTable.sumCash);
    }

    public void OnShow()
    {
        RefreshWheelCount();
        ResetPos();
        isRequest = false;
        isStart = false;
    }

    public void OnClose()
    {
        // Closing mid-spin grants the reward at once instead of waiting for the spin to end.
        if (isStart)
        {
            GetReward();
        }
        Close();
    }

    Sequence lightEffectTween;
    void IsShowLightEffect(bool isShow,float interval, float speed)
    {
        if(lightEffectTween != null)
        {
            lightEffectTween.Kill();
        }
        lightEffectTween = DOTween.Sequence();
        for(int i=0;i<lightEffect.Length;i++)
        {
            Image image = lightEffect[i];
            if(isShow)
            {
                image.color = new Color(1,1,1,1);
                // Each image fades out over speed seconds in turn, with interval seconds after
                // each; Start calls this with 0 and 1.
                lightEffectTween.Append(image.DOFade(0,speed)).SetEase(Ease.InExpo).SetLoops(-1,LoopType.Yoyo);
                lightEffectTween.AppendInterval(interval);
            }
            image.gameObject.SetActive(isShow);
        }
        lightEffectTween.SetLoops(-1,LoopType.Restart);
        lightEffectTween.Play();
    }

    void IsShowBingoEffect(bool isShow)
    {
        bingoEffect.gameObject.SetActive(isShow);
        if(isShow)
        {
            bingoEffect.color = new Color(1,1,1,1);
            // Seven yoyo loops of 0.15 s end on the faded half, about 1.05 s in all, after which
            // the effect is hidden.
            bingoEffect.DOFade(0,flashInterval).SetEase(Ease.Linear).SetLoops(7,LoopType.Yoyo).OnComplete(()=>{
                bingoEffect.gameObject.SetActive(false);
            });
        }
    }
}
