using System;
using DalnoRa.Game.Common;
using DalnoRa.Game.Scenes;
using RenteNor.Singleton;
using RenteNor.Utils;
using LitJson;
using UnityEngine.UI;


/// <summary>
/// Each GC class is a reply shape that JsonMapper fills by field name, so a field name must match
/// its server JSON key.
/// </summary>
public class GCContact : GCBase
{
    public bool result;
}

public class GCExit : GCBase
{
    public bool result;
}

public class GCCountAD : GCBase
{
    public int totalAdCount;
}

/// <summary>
/// currentGold is the full balance the server sends back, not the amount gained.
/// </summary>
public class GCOpenBox : GCBase
{
    public bool result;
    public double currentGold;
    public int maxBoxID;
    public int starNum;
}
/// <summary>
/// 签到消息
/// </summary>
public class GCSignTrigger : GCBase
{
    public double sumCash;
    public double currentGold;
    public String signList;
}
/// <summary>
/// 在线时长奖励
/// </summary>
public class GCOnlineReward : GCBase
{
    public bool result;
    public int onlineMinute;
    public double sumCash;
    public double currentGold;
    public int onlineLevel;
    public string TIP;
}

/// <summary>
/// GetOnlineMoney always returns an empty string and never reads onlineMoney.
/// </summary>
public class GCPing : GCBase
{
    public bool result;
    public int onlineMinute;
    public double onlineMoney;

    public string GetOnlineMoney()
    {
        return "";
    }
}
/// <summary>
/// 添加金额
/// </summary>
public class GCGoldObtain : GCBase
{
    public double currentGold;
    public bool result;
}
/// <summary>
/// 消耗金额
/// </summary>
public class GCGoldCost : GCBase
{
    public double currentGold;
    public bool result;
    public string TIP;
}
/// <summary>
/// 刷新好友信息
/// </summary>
public class GCRefreshFriendInfo : GCBase
{
    public UserEntity user;
    public string tip;
    public bool refreshResult;
}

/// <summary>
/// createTime, userID and updateTime are inherited by every entity below, so a subclass field with
/// one of these names hides the base field.
/// </summary>
public class BaseEntity
{
    public long createTime;
    public long userID;
    public long updateTime;
}
/// <summary>
/// Whole user record from the server; the client stores it in PlayerPrefs with the login data.
/// </summary>
public class UserEntity : BaseEntity
{
    public bool result;
    /// <summary>
    /// 用户ID
    /// </summary>
    public long id;

    /// <summary>
    /// 微信登录Token
    /// </summary>
    public string wxToken;

    /// <summary>
    /// 用户Token
    /// </summary>
    public string token;

    /// <summary>
    /// openID
    /// </summary>
    public string openID;

    public string wxUserInfo;

    /// <summary>
    /// 是否有红包
    /// </summary>
    public bool hasRedPacket;

    /// <summary>
    /// 总提现金额
    /// </summary>
    public double sumCash;

    /// <summary>
    /// 今日视频红包次数
    /// </summary>
    public int todayRedAdNum;

    /// <summary>
    /// 上次奖励广告视频观看时间
    /// </summary>
    public long lastRedAdTime;

    /// <summary>
    /// 累计红包领取次数
    /// </summary>
    public int sumRedAdNum;

    /// <summary>
    /// 真实IP
    /// </summary>
    public string realIP;

    /// <summary>
    /// 提现真实姓名
    /// </summary>
    public string realName;

    /// <summary>
    /// 身份证
    /// </summary>
    public string idCard;

    /// <summary>
    /// 是否对邀请人收益则为true
    /// </summary>
    public bool hideToInviter;

    /// <summary>
    /// 是否对好友贡献则为true
    /// </summary>
    public bool hideToFriend;

    /// <summary>
    /// 今日好友提现次数
    /// </summary>
    public int friendMoneyOutNum;

    /// <summary>
    /// 今日获取的1级红包奖励次数
    /// </summary>
    public int todayGetLevel1RedNum;

    /// <summary>
    /// 好友1级红包所得奖励
    /// </summary>
    public double level1FriendMoney;

    /// <summary>
    /// 好友1级红包所得奖励更新时间
    /// </summary>
    public long level1FriendMoneyTime;

    /// <summary>
    /// 好友2级红包所得奖励
    /// </summary>
    public double level2FriendMoney;

    /// <summary>
    /// 好友2级所得奖励更新时间
    /// </summary>
    public long level2FriendMoneyTime;

    /// <summary>
    /// 好友提供收益
    /// </summary>
    public double friendMoney;

    /// <summary>
    /// 好友累积收益
    /// </summary>
    public double friendTotalMoney;

    /// <summary>
    /// 邀请好友红包倍数
    /// </summary>
    public double friendMultiple;

    /// <summary>
    /// 最近邀请好友时间
    /// </summary>
    public long lastInviteTime;

    /// <summary>
    /// 今日邀请好友数量
    /// </summary>
    public long todayInviteCount;

    /// <summary>
    /// 好友邀请码
    /// </summary>
    public long inviteCode;

    /// <summary>
    /// 邀请人信息
    /// </summary>
    public string inviterInfo;

    /// <summary>
    /// 余额
    /// </summary>
    public double totalMoney;

    /// <summary>
    /// qq
    /// </summary>
    public string qq;

    /// <summary>
    /// 微信号
    /// </summary>
    public string weChat;

    /// <summary>
    /// 头像URL
    /// </summary>
    public string icon;

    public string nickname;

    /// <summary>
    /// 上次换昵称时间
    /// </summary>
    public long lastChangeNameTime;

    /// <summary>
    /// gameData holds the server copy of GameData as a JSON string, used only while no local copy
    /// exists.
    /// </summary>
    public bool trueName;
    public string gamePackage;
    public int cashCount;
    public string deviceInfo;
    public string gameData;
    public string noticeUrl;
    public string shareUrl;
    public int friendNum;
    public int surplusTurntableNum;
    public long lastTurntableTime;
    //金币
    public double currentGold;
    public double totalGold;
    public int totalAdCount;
    public int totalLoginDay;
    public long lastLoginTime;
    /// <summary>
    /// signList is kept as raw text here and is not parsed in this file.
    /// </summary>
    public String signList;
    public int maxBoxID;
    public int starNum;
    public int onlineLevel;
    public int onlineMinute;
}

/// <summary>
/// 微信信息实体
/// </summary>
public class WXUserEntity : BaseEntity
{
    public string openId;
    public string nickname;
    public int sex;
    public string language;
    public string city;
    public string province;
    public string country;
    public string headImgUrl;
    public string privilegeList;
    public string unionId;
}

/// <summary>
/// 记录信息
/// </summary>
public class RecordEntity : BaseEntity
{
    public int eventID;
    public double param;
    public int recordType;
    public string extraInfo;
}

/// <summary>
/// 公告信息
/// </summary>
public class NewsEntity : BaseEntity
{
    public String title;
    public String content;
    public bool isShow;
}

/// <summary>
/// 排行榜数据
/// </summary>
public class RankEntity : BaseEntity
{
    public string nickname;
    public string icon;
    public double param;
    public int rankType;
    public long id;
}

/// <summary>
/// 好友信息
/// </summary>
public class FriendEntity : BaseEntity
{
    public long id;
    public int level;
    public string nickname;
    public string icon;
    public int friendNum;
    public double todayFriendProfit;
    public string qq;
    public string weChat;
    public int friendType;
    public bool trueName;
    public double totalFriendProfit;
}

/// <summary>
/// Only this type is marked Serializable, so Unity's serializers can handle it as well as LitJson.
/// </summary>
[Serializable]
public class ServerDeviceInfo
{
    public string deviceUDID;
}

/// <summary>
/// One day of sign-in; the meaning of each state value is not defined in this file.
/// </summary>
public class SignData
{
    public int day;
    public int state;
}
