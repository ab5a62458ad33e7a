/*
 * Client-to-server request messages: each CG class sets an endpoint path in its constructor and
 * carries its request fields as public members. CGBase.SendMessage does nothing until
 * PuzzleNetManager is initialised. It then serializes the object with JsonUtility and posts it to
 * PuzzleNetManager's url plus that path. If the player is not logged in and the message is not a
 * login message, it starts a visitor login instead of sending. AddMessageEvent has to follow
 * SendMessage, since it registers the reply handler only when that send went out. Replies are
 * matched by a type name built from the class name with CG swapped for GC, unless a subclass
 * overrides it.
 */
using LitJson;
using System.Text;
using UnityEngine;
public abstract class CGBase
{
    /// <summary>
    /// Endpoint suffix appended to PuzzleNetManager's url, set by each subclass constructor; being
    /// protected, JsonUtility leaves it and the flags below out of the request body.
    /// </summary>
    protected string path;
    /// <summary>
    /// Set by the CGLoginBase constructor; it lets SendMessage go out before login has finished.
    /// </summary>
    protected bool isLoginMsg;
    protected bool isSendSuccess;
    protected const int FAILTIPSINTERVAL = 10;
    /// <summary>
    /// A fresh request object starts at 0 and passes the modulo check, so the 30-second gate on the
    /// shared LastRequestFailTime is what spaces the tips out.
    /// </summary>
    protected int failTipsCount = 0;
    public CGBase SendMessage(int timeout = 5000)
    {
        if (!PuzzleNetManager.Instance.isInit) return this;
        Debug.Log("向服务器发送" + GetReceiveType());
        // A non-login message is not sent before login; a tip may be shown, a visitor login is
        // started, and this is still returned so chaining continues, with AddMessageEvent then
        // returning null.
        if (SceneDataManager.Instance.loginState != LoginState.HaveLogin && !isLoginMsg)
        {
            if (failTipsCount % FAILTIPSINTERVAL == 0)
            {
                if ((System.DateTime.Now - SceneDataManager.Instance.LastRequestFailTime).TotalSeconds > 30)
                {
                    TipsManager.Instance.ShowTips("网络连接失败");
                    SceneDataManager.Instance.LastRequestFailTime = System.DateTime.Now;
                    ++failTipsCount;
                }
            }


            SceneDataManager.Instance.VisitLogin();
            return this;
        }
        // Only this path sets the flag that AddMessageEvent checks before registering a handler.
        isSendSuccess = true;
        // The body is the UTF-8 JSON of this object's public fields, so every public field of a
        // subclass, such as userID or cashNum, is sent.
        AlroZa.NetworkManager.SendMessage(PuzzleNetManager.Instance.url + path, GetReceiveType(), System.Text.Encoding.UTF8.GetBytes(JsonUtility.ToJson(this)), timeout);
        return this;
    }
    /// <summary>
    /// 当所有消息发送成功才会回调。
    /// </summary>
    /// <param name="callBack"></param>
    public CGBase AddMessageEvent(System.Action<GCBase> callBack)
    {
        // Returns null rather than this when the send was skipped, so further calls on the result
        // need a null check.
        if (isSendSuccess && (SceneDataManager.Instance.loginState == LoginState.HaveLogin || isLoginMsg))
        {
            PuzzleNetManager.Instance.AddMessageEvent(GetReceiveType(), callBack);
            return this;
        }
        return null;
    }
    protected virtual string GetReceiveType()
    {
        // Example: CGLookAd becomes GCLookAd; every occurrence of CG in the name is replaced.
        return GetType().ToString().Replace("CG", "GC");
    }
}

public class CGLoginBase : CGBase
{
    public string deviceidfa;
    public string appversion;
    public string deviceUDID;
    public string device;
    public string gamePackage;

    /// <summary>
    /// Fills the device fields sent with every login-type request and marks the message as allowed
    /// before login.
    /// </summary>
    public CGLoginBase()
    {
        deviceidfa = jalrorio.DeviceInfo.Instance.DeviceIdfa;
        appversion = Application.version;
        deviceUDID = SceneDataManager.Instance.UUID;
        device = "android";
        gamePackage = Application.identifier;
        isLoginMsg = true;
    }
}
public class CGLoginData : CGLoginBase
{
    public CGLoginData()
    {
        // Constructing this object alone switches the shared login state to LoginIng, before it is
        // even sent.
        SceneDataManager.Instance.SetLoginState(LoginState.LoginIng);
        path = "/login/v2";
    }
    protected override string GetReceiveType()
    {
        // Overridden because the name rule would give GCLoginData, while the reply type here is
        // GCLogin.
        return "GCLogin";
    }
}
public class CGWXLoginCode : CGLoginBase
{
    public string code;
    public CGWXLoginCode(string _code)
    {
        code = _code;
        path = "/wx/login/code";
    }
    protected override string GetReceiveType()
    {
        return "GCWXLogin";
    }
}
public class CGWXLoginToken : CGLoginBase
{
    public string wxToken;
    public CGWXLoginToken(string _wxToken)
    {
        wxToken = _wxToken;
        path = "/wx/login/token";
    }
    protected override string GetReceiveType()
    {
        return "GCWXLogin";
    }
}
public class CGID : CGBase
{
    /// <summary>
    /// This initializer runs before each subclass constructor, so loginData and its user must
    /// already be set when any of these requests is built.
    /// </summary>
    public long userID = SceneDataManager.Instance.loginData.user.id;
}
//看广告领红包请求
public class CGLookAd : CGID
{
    public CGLookAd()
    {
        path = "/look/ad";
    }
}

//点击红包奖励请求
public class CGOpenRed : CGID
{
    public CGOpenRed()
    {
        path = "/open/red";
    }
}

//提现请求
public class CGCash : CGID
{
    public int cashNum;
    public CGCash(int _cashNum)
    {
        cashNum = _cashNum;
        path = "/cash";
    }
}

//通过卡
public class CGGamePass : CGID
{
    public int passedID;
    public int starNum;
    public CGGamePass(int _passedId, int _starNum)
    {
        path = "/game/pass";
        passedID = _passedId;
        starNum = _starNum;
    }
}

//转盘
public class CGTurnTableTrigger : CGID
{
    public CGTurnTableTrigger()
    {
        path = "/turntable/trigger";
    }
}

public class CGRank : CGID
{
    public int rankType;
    public CGRank(int rankType)
    {
        path = "/rank";
        this.rankType = rankType;
    }
}

public class CGOpenToDayRecord : CGID//今日战报
{
    public int eventID;
    public CGOpenToDayRecord(int eventId)
    {
        path = "/all/record";
        eventID = eventId;
    }
}

public class CGFriendList : CGID//得到好友列表
{
    public CGFriendList()
    {
        path = "/friend/list";
    }
}

public class CGWriteInvite : CGID//填写邀请码
{
    public long inviterCode;
    public CGWriteInvite(long _inviterCode)
    {
        inviterCode = _inviterCode;
        path = "/write/inviter";
    }
}

public class CGTrueName : CGID//实名认证
{
    public string realName;
    public string idCard;
    public CGTrueName(string _realName, string _idCard)
    {
        realName = _realName;
        idCard = _idCard;
        path = "/true/name";
    }
}

public class CGNews : CGID//消息中心
{
    public CGNews()
    {
        path = "/news";
    }
}

public class CGHideInfo : CGID//同意非同意推荐
{
    public int type;
    public bool hide;
    public CGHideInfo(int _type, bool _hide)
    {
        type = _type;
        hide = _hide;
        path = "/hide";
    }
}

public class CGChangeName : CGID//修改名字
{
    public string nickname;
    public CGChangeName(string _nickname)
    {
        nickname = _nickname;
        path = "/change/nickname";
    }
}

public class CGContact : CGID//发送联系信息
{
    public string qq;
    public string weChat;
    public CGContact(string _qq, string _weChat)
    {
        qq = _qq;
        weChat = _weChat;
        path = "/contact";
    }
}

public class CGExit : CGID//用户退出游戏
{
    public string gameData;
    public CGExit(GameData _data)
    {
        path = "/exit";
        // The save data becomes a JSON string through LitJson first, so it travels as one string
        // field inside the JsonUtility body.
        gameData = JsonMapper.ToJson(_data);
    }
}

public class CGCountAD : CGID//日活跃统计广告点击
{
    public CGCountAD()
    {
        path = "/count/ad";
    }
}

public class CGOpenBox : CGID//打开时活宝箱
{
    public int boxID;
    public int boxGold;
    public CGOpenBox(int _boxId, int _boxGold = 0)
    {
        path = "/open/box";
        boxID = _boxId;
        boxGold = _boxGold;
    }
}

public class CGSignTrigger : CGID//领取签到
{
    public  int day;
    public CGSignTrigger(int _day)
    {
        day = _day;
        path = "/sign/trigger";
    }
}

public class CGOnlineReward : CGID//在线领取
{
    public  int onlineID;
    public CGOnlineReward(int _onlineId)
    {
        onlineID = _onlineId;
        path = "/online";
    }
}

public class CGPing:CGID//心跳
{
     public CGPing()
    {
        path = "/ping";
    }
}

public class CGBindWX:CGID//绑定微信
{
    public string code;
    public CGBindWX(string _code)
    {
        code = _code;
        path = "/bind/wx";
    }
}

//领取金币请求
public class CGGoldObtain : CGID
{
    public int goldNum;
    public CGGoldObtain(int _goldNum)
    {
        path = "/gold/obtain";
        goldNum = _goldNum;
    }
}

//扣除金币请求
public class CGGoldCost : CGID
{
    public int goldNum;
    public CGGoldCost(int _goldNum)
    {
        path = "/gold/cost";
        goldNum = _goldNum;
    }
}

public class CGRefreshFriendInfo : CGID//刷新好友数据
{
    public CGRefreshFriendInfo()
    {
        path = "/refresh/friend";
    }
}
