/*
 * Server reply messages, matched to requests by type name. GCLogin holds the logged-in user and
 * money values. Its setters write the user field, raise an EventManager event so listeners can
 * refresh, and in some cases save through SceneDataManager. AddGold (by default) and SubGold send
 * gold requests and apply the server's returned total on success. Several user fields are JSON
 * strings that the getters parse on each call.
 */
using System.Collections.Generic;
using System;
using LitJson;
using UnityEngine;
public class GCBase
{
    jalrorio.Message message;
}

public class GCLogin : GCBase
{
    public UserEntity user = new UserEntity();
    public double onlineMoney;
    public bool loginResult;
    public string GetOnlineMoney()
    {
        // Formats with two decimals, e.g. 3.456 gives "3.46".
        return onlineMoney.ToString("F2");
    }
    public double offlineMoney;
    public string GetOfflineMoney()
    {
        return offlineMoney.ToString("F2");
    }
    public void SetNickName(string value)
    {
        user.nickname = value;
        EventManager.Instance.InvokeEventType(EventManager.EventType.PlayerName);
    }

    public FriendEntity InviterInfo
    {
        get
        {
            if (string.IsNullOrEmpty(user.inviterInfo))
            {
                return null;
            }
            // Parsed anew on every get; an empty or null inviterInfo gives null instead of a
            // parse.
            return JsonMapper.ToObject<FriendEntity>(user.inviterInfo);
        }
    }
    public ServerDeviceInfo GetDeviceInfo()
    {
        return JsonUtility.FromJson<ServerDeviceInfo>(user.deviceInfo);
    }

    public List<SignData> GetSignList()
    {
        return JsonMapper.ToObject<List<SignData>>(user.signList);
    }
    public void SetSignList(string _signList)
    {
        user.signList = _signList;
        EventManager.Instance.InvokeEventType(EventManager.EventType.Sign);
    }

    public void SetMaxBoxId(int boxId)
    {
        user.maxBoxID = boxId;
        EventManager.Instance.InvokeEventType(EventManager.EventType.BoxReward);
    }
    public float GetCurrMoney()
    {
        // Rounds to two decimals by formatting and re-parsing, e.g. 1.239 becomes "1.24" and then
        // 1.24f.
        return float.Parse(user.sumCash.ToString("F2"));
    }
    public void SetCurrMoney(float currentMoney)
    {
        user.sumCash = currentMoney;
        EventManager.Instance.InvokeEventType(EventManager.EventType.TotalMoney);
        // Both money overloads save login data after firing TotalMoney.
        SceneDataManager.Instance.SaveLoginData();
    }
    public void SetCurrMoney(double currentMoney)
    {
        user.sumCash = currentMoney;
        EventManager.Instance.InvokeEventType(EventManager.EventType.TotalMoney);
        SceneDataManager.Instance.SaveLoginData();
    }

    public void SetCurrGold(double gold)
    {
        user.currentGold = gold;
        EventManager.Instance.InvokeEventType(EventManager.EventType.Coins);
        // Only the double overload saves game data; the int overload fires the event but does not
        // save.
        SceneDataManager.Instance.SaveGameData();
    }
    public void SetCurrGold(int gold)
    {
        user.currentGold = gold;
        EventManager.Instance.InvokeEventType(EventManager.EventType.Coins);
    }


    /**
     * 增加金币
     * @param goldNum
     * @param isRequestServer 默认请求服务器
     */
    public void AddGold(int gold, bool isRequestServer = true)
    {
        if (isRequestServer)
        {
            // The server's currentGold replaces the local total rather than gold being added
            // locally, and nothing changes when result is false.
            new CGGoldObtain(gold).SendMessage().AddMessageEvent(data =>
            {
                GCGoldObtain obj = data as GCGoldObtain;
                if (obj.result)
                {
                    SceneDataManager.Instance.loginData.SetCurrGold(obj.currentGold);
                }
            });
        }
        else
        {
            // Reads this object's user but writes through SceneDataManager's loginData; e.g. 100
            // current gold plus 20 sets 120.
            SceneDataManager.Instance.loginData.SetCurrGold(this.user.currentGold + gold);
        }
    }

    /**
     * 扣除金币
     * @param goldNum
     */
    public void SubGold(int gold, Action callBack)
    {
        // callBack runs only when the server accepts the cost; on refusal the server's TIP text is
        // shown and local gold is left as is.
        new CGGoldCost(gold).SendMessage().AddMessageEvent(data =>
        {
            GCGoldCost obj = data as GCGoldCost;
            if (obj.result)
            {
                SceneDataManager.Instance.loginData.SetCurrGold(obj.currentGold);
                if (callBack != null)
                {
                    callBack();
                }
            }
            else
            {
                TipsManager.Instance.ShowTips(obj.TIP);
            }
        });
    }
}
public class GCWXLogin : GCLogin
{
}
/// <summary>
/// 绑定微信
/// </summary>
public class GCBindWX : GCWXLogin
{
    /// <summary>
    /// Inherits the full GCLogin payload, so a bind reply also carries user and money fields
    /// alongside these two.
    /// </summary>
    public string TIP;
    public bool bindResult;
}

public class GCLookAd : GCBase
{
    //看完广告领红包，服务器返回的消息结构。

    //是否存在待领取红包列表
    public bool hasRedPacket;
}

/***
 * 点击红包奖励请求，服务器返回的消息结构。
*/
public class GCOpenRed : GCBase
{
    //红包金额
    public double redMoney;
    //总金额
    public double sumCash;
    public bool isIndulge;
    public string TIP;
    public string GetRedMoney()
    {
        return redMoney.ToString("F2");
    }
}

/**
 * 提现请求
 */
public class GCCash : GCBase
{
    public bool result;
    public bool hasNews;
    public int cashCount;
}

public class GCGamePass : GCBase
{
    public bool result;
}

public class GCTurnTableTrigger : GCBase
{
    public int areaID;
    public double currentGold;
    public int surplusTurntableNum;
    public double sumCash;
}

public class GCCashTrigger : GCBase
{
    public bool isCash;
    public float surplusCash;
    public string uuid;
    public string TIP;
}

public class GCRank : GCBase
{
    public int selfRank;
    public List<RankEntity> rankList;
}

public class GCOpenToDayRecord : GCBase
{
    public bool result;
    public List<RecordEntity> record;
}

public class GCFriendList : GCBase
{
    public List<FriendEntity> friendType1;
    public List<FriendEntity> friendType2;
    public List<FriendEntity> friendType3;
}

public class GCWriteInvite : GCBase
{
    public bool result;
    public string inviterInfo;

    public FriendEntity GetInviterInfo()
    {
        return JsonMapper.ToObject<FriendEntity>(inviterInfo);
    }
}

public class GCTrueName : GCBase
{
    public bool result;
    public bool hasNews;
}

public class GCNews : GCBase
{
    public List<NewsEntity> news;
}

public class GCHideInfo : GCBase
{
    public bool result;
    public int type;
}

public class GCChangeName : GCBase
{
    public bool result;
    public long lastChangeNameTime;
}
