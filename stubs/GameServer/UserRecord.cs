// Stand-in for the game's server (not available here): one player's record, kept in memory.
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    /// <summary>
    /// Public fields carry the names and types of the client's UserEntity and are sent as the
    /// reply's user; [JsonIgnore] fields are the server's own bookkeeping.
    /// </summary>
    public class UserRecord
    {
        public long id, userID, createTime, updateTime, inviteCode, lastChangeNameTime, lastLoginTime;
        public long lastRedAdTime, lastTurntableTime, lastInviteTime, todayInviteCount;
        public string token, wxToken, openID, wxUserInfo, nickname, icon, qq, weChat, realName, idCard;
        public string inviterInfo, deviceInfo, gameData = "", signList, shareUrl, gamePackage;
        public bool trueName, hideToInviter, hideToFriend, hasRedPacket;
        public double sumCash, totalMoney, currentGold, totalGold, friendMultiple = 1;
        public double friendMoney, friendTotalMoney, level1FriendMoney, level2FriendMoney;
        public int cashCount, friendNum, surplusTurntableNum, totalAdCount, totalLoginDay, todayRedAdNum;
        public int sumRedAdNum, maxBoxID = 1, starNum, onlineLevel = 1, onlineMinute;

        [JsonIgnore] public string deviceId, lastDay, lastSignDay;
        [JsonIgnore] public long inviterId, invitedTime, lastSeen;
        [JsonIgnore] public int level;
        [JsonIgnore] public double onlineSeconds, pendingFriendMoney, contributed, contributed2;
        [JsonIgnore] public int[] signStates = new int[7];
        [JsonIgnore] public Dictionary<int, int> bestStars = new Dictionary<int, int>();
        /// <summary>Rows shaped as the client's NewsEntity and RecordEntity.</summary>
        [JsonIgnore] public List<JObject> news = new List<JObject>(), records = new List<JObject>();
    }
}
