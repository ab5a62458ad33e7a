// Stand-in for the game's server (not available here): answers the requests of src/CGameCommand.cs over HTTP on this machine.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    /// <summary>
    /// Requests are JSON bodies (followed by 4 zero bytes) with the headers token and deviceudid;
    /// replies are plain UTF-8 JSON shaped as the client's GC classes, or "TIPS:text", which the
    /// client shows as a toast.
    /// </summary>
    public class GameServer
    {
        const int MaxWheelCount = 10;
        /// <summary>A red packet waits for a new player, and again this long (ms) after the last one was opened.</summary>
        const long RedPacketWait = 60 * 1000;
        const int RecordRed = 1, RecordFriend = 2, RecordBox = 3, RecordWheel = 4, RecordSign = 5, RecordOnline = 6, RecordCash = 7;

        public readonly List<UserRecord> Users = new List<UserRecord>();
        /// <summary>When set, served at /config instead of the shipped GameConfig.json.</summary>
        public string configJson;
        /// <summary>When set, a guest login (/login/v2) is refused: loginResult false.</summary>
        public bool refuseLogin;
        readonly string url;
        readonly object sync = new object();
        readonly Random random = new Random();
        readonly Dictionary<string, Func<UserRecord, JObject, object>> routes;
        HttpListener listener;
        Thread thread;

        static string ResDir
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        /// <summary>The base address, e.g. http://host:port, taken from the game's settings by the host.</summary>
        public string Url
        {
            get { return url; }
        }

        public GameServer(string url)
        {
            this.url = url.TrimEnd('/');
            routes = new Dictionary<string, Func<UserRecord, JObject, object>>
            {
                { "/bind/wx", BindWX },
                { "/gold/obtain", GoldObtain },
                { "/gold/cost", GoldCost },
                { "/cash", Cash },
                { "/sign/trigger", Sign },
                { "/open/box", OpenBox },
                { "/online", Online },
                { "/turntable/trigger", Wheel },
                { "/open/red", OpenRed },
                { "/look/ad", (u, b) => { u.hasRedPacket = true; return R("hasRedPacket", true); } },
                { "/count/ad", (u, b) => { u.totalAdCount++; return R("totalAdCount", u.totalAdCount); } },
                { "/change/nickname", ChangeName },
                { "/contact", Contact },
                { "/hide", Hide },
                { "/true/name", TrueName },
                { "/write/inviter", WriteInviter },
                { "/friend/list", FriendList },
                { "/refresh/friend", (u, b) => R("refreshResult", true, "user", UserJson(u)) },
                { "/rank", Rank },
                { "/all/record", (u, b) => R("result", true, "record", new JArray(u.records.Where(r => Int(b, "eventID") != 1 || (int)r["recordType"] == RecordFriend))) },
                { "/news", (u, b) => R("news", new JArray(u.news)) },
                { "/exit", Exit },
                { "/ping", Ping },
                { "/game/pass", GamePass },
            };
        }

        public void Start()
        {
            listener = new HttpListener();
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
            thread.Start();
        }

        public void Stop()
        {
            if (listener == null) return;
            listener.Close();
            listener = null;
            thread.Join(1000);
        }

        public UserRecord FindUser(Predicate<UserRecord> match)
        {
            lock (sync) return Users.Find(match);
        }

        /// <summary>A new guest as the login makes it: id, token, invite code, sign list, welcome news.</summary>
        public UserRecord CreateUser(string deviceId)
        {
            lock (sync)
            {
                long id = Users.Count == 0 ? 10001 : Users.Max(x => x.id) + 1;
                long now = Now();
                var u = new UserRecord
                {
                    id = id, userID = id, createTime = now, updateTime = now, deviceId = deviceId,
                    token = Guid.NewGuid().ToString("N"), nickname = "游客" + id, icon = "",
                    inviteCode = 100000 + id * 7919 % 900000, surplusTurntableNum = MaxWheelCount,
                    deviceInfo = new JObject { ["deviceUDID"] = deviceId }.ToString(Formatting.None),
                };
                u.shareUrl = Url + "/share/" + u.inviteCode;
                List<string[]> stages = Table("FriendMultiple");
                if (stages.Count > 0) u.friendMultiple = D(stages[0][3]);
                u.news.Add(R("userID", id, "title", "欢迎", "content", "欢迎来到游戏，每日签到、在线和开宝箱都有红包奖励！", "isShow", true, "createTime", now));
                Users.Add(u);
                return u;
            }
        }

        void Loop()
        {
            HttpListener l = listener;
            while (l.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = l.GetContext(); }
                catch (Exception) { return; }
                try { Serve(ctx); }
                catch (Exception e)
                {
                    Console.WriteLine("GameServer: " + e);
                    ctx.Response.StatusCode = 500;
                }
                finally { ctx.Response.Close(); }
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            string path = Regex.Replace(ctx.Request.Url.AbsolutePath, "/+", "/");
            if (path.Length > 1) path = path.TrimEnd('/');
            byte[] bytes = null;
            string type = "application/json";
            if (path == "/config")
            {
                string file = Path.Combine(ResDir, "Configs", "GameConfig", "GameConfig.json");
                if (configJson != null) bytes = Encoding.UTF8.GetBytes(configJson);
                else if (File.Exists(file)) bytes = File.ReadAllBytes(file);
            }
            else if (path.StartsWith("/avatar/") && path.EndsWith(".png"))
            {
                bytes = Png(path);
                type = "image/png";
            }
            else if (path == "/excels.zip")
            {
                bytes = ExcelsZip();
                type = "application/zip";
            }
            else
            {
                var ms = new MemoryStream();
                ctx.Request.InputStream.CopyTo(ms);
                string text = Encoding.UTF8.GetString(ms.ToArray()).TrimEnd('\0').Trim();
                JObject body = text.Length > 0 ? JObject.Parse(text) : new JObject();
                object reply;
                lock (sync) reply = Handle(path, body, ctx.Request.Headers["token"], ctx.Request.Headers["deviceudid"]);
                if (reply != null) bytes = Encoding.UTF8.GetBytes(reply is JObject ? ((JObject)reply).ToString(Formatting.None) : (string)reply);
            }
            if (bytes == null)
            {
                ctx.Response.StatusCode = 404;
                return;
            }
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        object Handle(string path, JObject body, string token, string device)
        {
            if (path == "/login/v2") return refuseLogin ? R("loginResult", false) : Login(body, token, device);
            if (path == "/wx/login/code" || path == "/wx/login/token")
            {
                UserRecord w;
                if (path == "/wx/login/token")
                {
                    string wxToken = Str(body, "wxToken");
                    w = wxToken.Length == 0 ? null : Users.Find(x => x.wxToken == wxToken);
                }
                else
                {
                    string code = Str(body, "code");
                    if (code.Length == 0) return R("loginResult", false);
                    w = Users.Find(x => x.openID == OpenId(code));
                    if (w == null) BindWeChat(w = CreateUser(DeviceOf(body, device)), OpenId(code));
                }
                return w == null ? R("loginResult", false) : LoginReply(w, body);
            }
            Func<UserRecord, JObject, object> route;
            if (!routes.TryGetValue(path, out route)) return null;
            UserRecord u = string.IsNullOrEmpty(token) ? null : Users.Find(x => x.token == token);
            if (u == null) return "TIPS:登录已失效，请重新登录";
            Touch(u);
            return route(u, body);
        }

        // ---- login and account ----

        object Login(JObject body, string token, string device)
        {
            string deviceId = DeviceOf(body, device);
            UserRecord u = string.IsNullOrEmpty(token) ? null : Users.Find(x => x.token == token);
            if (u == null) u = Users.Find(x => x.deviceId == deviceId) ?? CreateUser(deviceId);
            return LoginReply(u, body);
        }

        JObject LoginReply(UserRecord u, JObject body)
        {
            u.lastSeen = 0;
            Touch(u);
            u.lastLoginTime = Now();
            if (Str(body, "gamePackage").Length > 0) u.gamePackage = Str(body, "gamePackage");
            double offline = u.pendingFriendMoney;
            u.pendingFriendMoney = 0;
            // Friend money earned while away comes as offlineMoney; onlineMoney is only for pings.
            return R("loginResult", true, "user", UserJson(u), "offlineMoney", offline);
        }

        object BindWX(UserRecord u, JObject b)
        {
            string code = Str(b, "code");
            if (code.Length == 0) return R("bindResult", false, "TIP", "绑定失败");
            UserRecord owner = Users.Find(x => x.openID == OpenId(code));
            if (owner == null)
            {
                if (!string.IsNullOrEmpty(u.openID)) return R("bindResult", false, "TIP", "已绑定其他微信");
                BindWeChat(owner = u, OpenId(code));
            }
            return R("bindResult", true, "TIP", "绑定成功", "loginResult", true, "user", UserJson(owner));
        }

        void BindWeChat(UserRecord u, string openId)
        {
            u.openID = openId;
            u.wxToken = Guid.NewGuid().ToString("N");
            // The name ends with the last characters of the code, its random part.
            u.nickname = "微信用户" + openId.Substring(Math.Max(3, openId.Length - 4));
            u.icon = Url + "/avatar/" + openId + ".png";
            u.wxUserInfo = R("openid", openId, "nickname", u.nickname, "sex", 0, "province", "", "city", "", "country", "CN",
                "headimgurl", u.icon, "privilege", new JArray(), "unionid", openId).ToString(Formatting.None);
        }

        object ChangeName(UserRecord u, JObject b)
        {
            string name = Str(b, "nickname").Trim();
            bool ok = name.Length > 0 && name.Length <= 16 && Now() - u.lastChangeNameTime >= 2 * 3600 * 1000L;
            if (ok)
            {
                u.nickname = name;
                u.lastChangeNameTime = Now();
            }
            return R("result", ok, "lastChangeNameTime", u.lastChangeNameTime);
        }

        object Contact(UserRecord u, JObject b)
        {
            string qq = Str(b, "qq").Trim(), weChat = Str(b, "weChat").Trim();
            bool ok = (qq.Length == 0 || Regex.IsMatch(qq, "^[0-9]{5,12}$")) && weChat.Length <= 30;
            if (ok)
            {
                u.qq = qq;
                u.weChat = weChat;
            }
            return R("result", ok);
        }

        object Hide(UserRecord u, JObject b)
        {
            int type = Int(b, "type");
            bool hide = b["hide"] != null && (bool)b["hide"];
            if (type == 1) u.hideToInviter = hide;
            else if (type == 2) u.hideToFriend = hide;
            return R("result", type == 1 || type == 2, "type", type);
        }

        object TrueName(UserRecord u, JObject b)
        {
            string name = Str(b, "realName").Trim();
            if (string.IsNullOrEmpty(u.wxUserInfo)) return R("result", false, "TIP", "请先到提现界面绑定微信");
            if (name.Length == 0) return R("result", false, "TIP", "请输入你的姓名");
            u.realName = name;
            u.idCard = Str(b, "idCard");
            u.trueName = true;
            AddNews(u, "实名认证", "实名认证已完成，现在可以提现了。");
            return R("result", true, "hasNews", true);
        }

        object Exit(UserRecord u, JObject b)
        {
            u.gameData = Str(b, "gameData");
            try { u.level = Math.Max(u.level, (int?)JObject.Parse(u.gameData)["numLevel"] ?? 0); }
            catch (JsonException) { }
            return R("result", true);
        }

        object GamePass(UserRecord u, JObject b)
        {
            int level = Int(b, "passedID"), stars = Int(b, "starNum");
            if (level <= 0 || stars < 0 || stars > 3) return R("result", false);
            int best;
            u.bestStars.TryGetValue(level, out best);
            u.bestStars[level] = Math.Max(best, stars);
            u.starNum = u.bestStars.Values.Sum();
            u.level = Math.Max(u.level, level);
            return R("result", true);
        }

        object Ping(UserRecord u, JObject b)
        {
            double money = u.pendingFriendMoney;
            u.pendingFriendMoney = 0;
            return R("result", true, "onlineMinute", u.onlineMinute, "onlineMoney", money);
        }

        // ---- gold, cash and rewards ----

        object GoldObtain(UserRecord u, JObject b)
        {
            int gold = Int(b, "goldNum");
            if (gold > 0) AddGold(u, gold);
            return R("result", gold > 0, "currentGold", u.currentGold);
        }

        object GoldCost(UserRecord u, JObject b)
        {
            int gold = Int(b, "goldNum");
            if (gold <= 0 || u.currentGold < gold) return R("result", false, "currentGold", u.currentGold, "TIP", "金币不足");
            u.currentGold -= gold;
            return R("result", true, "currentGold", u.currentGold, "TIP", "");
        }

        /// <summary>cashNum 0 is the 0.3 newcomer amount (first withdrawal only), n is row n of Excels/ChargeLevel.</summary>
        object Cash(UserRecord u, JObject b)
        {
            int id = Int(b, "cashNum");
            string[] row = id > 0 ? Row("ChargeLevel", id) : null;
            double amount = id == 0 && u.cashCount == 0 ? 0.3 : row != null ? D(row[1]) : 0;
            string tip = string.IsNullOrEmpty(u.wxUserInfo) ? "请先绑定微信" : !u.trueName ? "请先完成实名认证"
                : amount <= 0 ? "提现金额有误" : u.sumCash < amount ? "余额不足" : null;
            if (tip != null) return R("result", false, "cashCount", u.cashCount, "hasNews", false, "TIP", tip);
            AddMoney(u, -amount, RecordCash, false);
            u.cashCount++;
            AddNews(u, "提现", "您的" + amount + "元提现申请已提交，将在1-3个工作日内到账。");
            return R("result", true, "cashCount", u.cashCount, "hasNews", true);
        }

        object Sign(UserRecord u, JObject b)
        {
            int day = Int(b, "day");
            if (day < 1 || day > 7 || u.signStates[day - 1] != 1) return "TIPS:该天奖励暂不可领取";
            u.signStates[day - 1] = 2;
            u.lastSignDay = Today();
            string[] row = Row("SignReward", day);
            if (row != null) GiveRewards(u, row[2], RecordSign);
            return R("signList", SignList(u), "sumCash", u.sumCash, "currentGold", u.currentGold);
        }

        /// <summary>Box n opens at n*20 stars (MainPage's target); the gold is capped by Excels/BoxReward.</summary>
        object OpenBox(UserRecord u, JObject b)
        {
            if (Int(b, "boxID") != u.maxBoxID || u.starNum < u.maxBoxID * 20)
                return R("result", false, "maxBoxID", u.maxBoxID, "currentGold", u.currentGold, "starNum", u.starNum, "TIP", "星星不足");
            int cap = Table("BoxReward").Where(r => r[1].Trim() == "2").Select(r => int.Parse(r[4])).DefaultIfEmpty(0).Max();
            AddGold(u, Math.Clamp(Int(b, "boxGold"), 0, cap));
            u.maxBoxID++;
            return R("result", true, "maxBoxID", u.maxBoxID, "currentGold", u.currentGold, "starNum", u.starNum);
        }

        /// <summary>Level n of Excels/OnlineReward needs its min minutes online since the last claim (counted by Touch).</summary>
        object Online(UserRecord u, JObject b)
        {
            string[] row = Row("OnlineReward", u.onlineLevel);
            if (row == null || Int(b, "onlineID") != u.onlineLevel) return R("result", false, "TIP", "今日在线奖励已领完");
            if (u.onlineSeconds + 5 < int.Parse(row[2]) * 60) return R("result", false, "TIP", "倒计时结束后可领取红包奖励");
            GiveRewards(u, row[3], RecordOnline);
            u.onlineLevel++;
            u.onlineSeconds = u.onlineMinute = 0;
            return R("result", true, "onlineLevel", u.onlineLevel, "onlineMinute", 0, "sumCash", u.sumCash, "currentGold", u.currentGold, "TIP", "");
        }

        /// <summary>Areas are 1-based sectors of other_configuration's WheelRewards; the client shows areas 2 and 3 as 8, so they are never drawn.</summary>
        object Wheel(UserRecord u, JObject b)
        {
            if (u.surplusTurntableNum <= 0) return "TIPS:今日转盘次数已用尽";
            u.surplusTurntableNum--;
            u.lastTurntableTime = Now();
            JArray sectors = WheelRewards();
            int count = sectors != null ? sectors.Count : 8;
            int[] areas = Enumerable.Range(1, count).Where(a => count <= 3 || (a != 2 && a != 3)).ToArray();
            int area = areas[random.Next(areas.Length)];
            if (sectors != null)
            {
                int kind = (int?)sectors[area - 1]["rewardType"] ?? 0;
                double num = (double?)sectors[area - 1]["rewardNum"] ?? 0;
                if (kind == 7) AddMoney(u, num, RecordWheel, false);
                else if (kind == 6) AddGold(u, (int)Math.Round(num));
            }
            return R("areaID", area, "surplusTurntableNum", u.surplusTurntableNum, "sumCash", u.sumCash, "currentGold", u.currentGold);
        }

        /// <summary>Bigger envelopes while the balance is small; after 30 a day the amount drops to 0.01 (isIndulge).</summary>
        object OpenRed(UserRecord u, JObject b)
        {
            u.todayRedAdNum++;
            u.sumRedAdNum++;
            u.lastRedAdTime = Now();
            u.hasRedPacket = false;
            bool indulge = u.todayRedAdNum > 30;
            double money = indulge ? 0.01 : u.sumCash < 5 ? 0.3 + random.NextDouble() * 0.7 : 0.05 + random.NextDouble() * 0.25;
            money = Math.Round(money, 2);
            AddMoney(u, money, RecordRed, true);
            return R("redMoney", money, "sumCash", u.sumCash, "isIndulge", indulge, "TIP", "");
        }

        // ---- friends, invites and ranks ----

        object WriteInviter(UserRecord u, JObject b)
        {
            long code = (long?)b["inviterCode"] ?? 0;
            UserRecord inviter = Users.Find(x => x.inviteCode == code);
            if (inviter == null || inviter == u || u.inviterId != 0 || IsAbove(u, inviter))
                return R("result", false, "TIP", "邀请码填写有误");
            u.inviterId = inviter.id;
            u.invitedTime = inviter.lastInviteTime = Now();
            inviter.todayInviteCount++;
            return R("result", true, "inviterInfo", FriendJson(inviter, 0).ToString(Formatting.None));
        }

        /// <summary>True when u is above x in x's chain of inviters (writing it would make a loop).</summary>
        bool IsAbove(UserRecord u, UserRecord x)
        {
            for (int i = 0; x != null && i < 100; i++, x = ById(x.inviterId))
                if (x.inviterId == u.id) return true;
            return false;
        }

        object FriendList(UserRecord u, JObject b)
        {
            var reply = new JObject();
            List<UserRecord> tier = new List<UserRecord> { u };
            for (int t = 1; t <= 3; t++)
            {
                List<UserRecord> above = tier;
                tier = Users.Where(x => above.Any(a => a.id == x.inviterId)).ToList();
                reply["friendType" + t] = new JArray(tier.Select(x => FriendJson(x, t)));
            }
            return reply;
        }

        object Rank(UserRecord u, JObject b)
        {
            int type = Int(b, "rankType");
            Func<UserRecord, double> value = x => type == 1 ? x.currentGold : type == 2 ? x.starNum : x.level;
            List<UserRecord> sorted = Users.OrderByDescending(value).ThenBy(x => x.id).ToList();
            var list = new JArray(sorted.Take(50).Select(x => R("id", x.id, "userID", x.id, "nickname", x.nickname, "icon", x.icon, "param", value(x), "rankType", type)));
            return R("rankList", list, "selfRank", sorted.IndexOf(u) + 1);
        }

        /// <summary>tier 0 is the inviter as its invitees see it; tiers 1-3 are friends as the inviter sees them.</summary>
        JObject FriendJson(UserRecord x, int tier)
        {
            bool hidden = tier == 0 ? x.hideToFriend : x.hideToInviter;
            double profit = tier == 0 ? x.friendTotalMoney : tier == 1 ? x.contributed : tier == 2 ? x.contributed2 : 0;
            return R("id", x.id, "userID", x.id, "createTime", tier == 0 ? x.createTime : x.invitedTime, "level", x.level,
                "nickname", x.nickname, "icon", x.icon, "friendNum", Users.Count(f => f.inviterId == x.id),
                "totalFriendProfit", hidden ? 0 : Math.Round(profit, 2), "qq", hidden ? "" : x.qq ?? "",
                "weChat", hidden ? "" : x.weChat ?? "", "friendType", tier, "trueName", x.trueName);
        }

        // ---- shared bookkeeping ----

        /// <summary>Counts online time (gaps over 90 s, e.g. while closed, count 90) and runs the daily resets.</summary>
        void Touch(UserRecord u)
        {
            long now = Now();
            if (u.lastSeen > 0) u.onlineSeconds += Math.Min(Math.Max(now - u.lastSeen, 0) / 1000.0, 90);
            u.lastSeen = u.updateTime = now;
            if (u.lastDay != Today())
            {
                u.lastDay = Today();
                u.totalLoginDay++;
                u.surplusTurntableNum = MaxWheelCount;
                u.todayRedAdNum = 0;
                u.todayInviteCount = 0;
                u.onlineLevel = 1;
                u.onlineSeconds = 0;
            }
            u.onlineMinute = (int)(u.onlineSeconds / 60);
            if (now - u.lastRedAdTime >= RedPacketWait) u.hasRedPacket = true;
            // One new sign-in day a calendar day, once the previous one is claimed.
            int next = Array.IndexOf(u.signStates, 0);
            if (next >= 0 && Array.IndexOf(u.signStates, 1) < 0 && u.lastSignDay != Today()) u.signStates[next] = 1;
        }

        void AddGold(UserRecord u, int gold)
        {
            u.currentGold += gold;
            u.totalGold += gold;
        }

        /// <summary>Books money with a record of its type; shared money also pays the two inviters above.</summary>
        void AddMoney(UserRecord u, double amount, int recordType, bool share)
        {
            amount = Math.Round(amount, 2);
            if (amount == 0) return;
            u.sumCash = Math.Round(u.sumCash + amount, 2);
            if (amount > 0) u.totalMoney = Math.Round(u.totalMoney + amount, 2);
            u.records.Add(R("userID", u.id, "createTime", Now(), "eventID", recordType == RecordFriend ? 1 : 2, "param", Math.Abs(amount), "recordType", recordType, "extraInfo", ""));
            UserRecord from = u;
            for (int t = 1; share && t <= 2; t++)
            {
                UserRecord inviter = ById(from.inviterId);
                if (inviter == null) return;
                double part = Math.Round(amount * (t == 1 ? 0.1 : 0.05) * inviter.friendMultiple, 2);
                if (t == 1) { u.contributed = Math.Round(u.contributed + part, 2); inviter.level1FriendMoney = Math.Round(inviter.level1FriendMoney + part, 2); }
                else { u.contributed2 = Math.Round(u.contributed2 + part, 2); inviter.level2FriendMoney = Math.Round(inviter.level2FriendMoney + part, 2); }
                inviter.friendMoney = Math.Round(inviter.friendMoney + part, 2);
                inviter.friendTotalMoney = Math.Round(inviter.friendTotalMoney + part, 2);
                inviter.pendingFriendMoney = Math.Round(inviter.pendingFriendMoney + part, 2);
                AddMoney(inviter, part, RecordFriend, false);
                NextStage(inviter);
                from = inviter;
            }
        }

        /// <summary>Excels/FriendMultiple: reaching a stage's money unlocks its cash and the next multiplier.</summary>
        void NextStage(UserRecord u)
        {
            List<string[]> rows = Table("FriendMultiple");
            int i = rows.FindIndex(r => Math.Abs(D(r[3]) - u.friendMultiple) < 0.01);
            if (i < 0 || i + 1 >= rows.Count || u.friendMoney < D(rows[i][2])) return;
            u.friendMultiple = D(rows[i + 1][3]);
            AddMoney(u, D(rows[i][5]), RecordFriend, false);
        }

        /// <summary>A JSON list of SignRewardData: kind 1 money, 2 gold; 3 (boosters) the client adds itself.</summary>
        void GiveRewards(UserRecord u, string rewardList, int recordType)
        {
            foreach (JToken r in JArray.Parse(rewardList))
            {
                if ((int)r["kind"] == 1) AddMoney(u, (double)r["num"], recordType, false);
                else if ((int)r["kind"] == 2) AddGold(u, (int)(double)r["num"]);
            }
        }

        void AddNews(UserRecord u, string title, string content)
        {
            u.news.Add(R("userID", u.id, "title", title, "content", content, "isShow", true, "createTime", Now()));
        }

        JObject UserJson(UserRecord u)
        {
            UserRecord inviter = ById(u.inviterId);
            u.inviterInfo = inviter == null ? null : FriendJson(inviter, 0).ToString(Formatting.None);
            u.friendNum = Users.Count(x => x.inviterId == u.id);
            u.signList = SignList(u);
            return JObject.FromObject(u);
        }

        static string SignList(UserRecord u)
        {
            return new JArray(u.signStates.Select((s, i) => R("day", i + 1, "state", s))).ToString(Formatting.None);
        }

        UserRecord ById(long id)
        {
            return id == 0 ? null : Users.Find(x => x.id == id);
        }

        static string DeviceOf(JObject body, string header)
        {
            string id = Str(body, "deviceUDID");
            if (id.Length == 0) id = header ?? "";
            return id.Length > 0 ? id : Guid.NewGuid().ToString("N");
        }

        static string OpenId(string code)
        {
            return "wx_" + code;
        }

        // ---- tables, files and images ----

        /// <summary>Rows of Resources/Excels/&lt;name&gt; read as the client's TemplateService does: header skipped, cells split on '/'.</summary>
        static List<string[]> Table(string name)
        {
            var rows = new List<string[]>();
            string dir = Path.Combine(ResDir, "Excels");
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").FirstOrDefault() : null;
            if (file == null) return rows;
            foreach (string line in File.ReadAllLines(file).Skip(1))
            {
                if (line.Trim().Length <= 1) break;
                rows.Add(line.Split('/'));
            }
            return rows;
        }

        static string[] Row(string name, int id)
        {
            return Table(name).Find(r => int.Parse(r[0]) == id);
        }

        static JArray WheelRewards()
        {
            string file = Directory.Exists(ResDir) ? Directory.GetFiles(ResDir, "other_configuration.*", SearchOption.AllDirectories).FirstOrDefault() : null;
            try { return file == null ? null : JObject.Parse(File.ReadAllText(file))["WheelRewards"] as JArray; }
            catch (JsonException) { return null; }
        }

        /// <summary>Each table as &lt;name&gt;.csv, XORed with src/EncryptionManager.cs's key: the form ZipUpdateManager.GetExcelFile reads.</summary>
        static byte[] ExcelsZip()
        {
            const string key = "YOUR_ENCRYPTION_KEY";
            string dir = Path.Combine(ResDir, "Excels");
            if (!Directory.Exists(dir)) return null;
            var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                foreach (string file in Directory.GetFiles(dir))
                {
                    byte[] b = File.ReadAllBytes(file);
                    for (int i = 0; i < b.Length; i++) b[i] ^= (byte)key[i % key.Length];
                    ZipArchiveEntry entry = zip.CreateEntry(Path.GetFileNameWithoutExtension(file) + ".csv");
                    entry.LastWriteTime = File.GetLastWriteTime(file);
                    using (Stream s = entry.Open()) s.Write(b, 0, b.Length);
                }
            }
            return ms.ToArray();
        }

        /// <summary>A 2x2 PNG whose colours come from the name, so each avatar differs.</summary>
        static byte[] Png(string name)
        {
            int h = name.Aggregate(17, (a, c) => a * 31 + c);
            var tex = new UnityEngine.Texture2D(2, 2);
            for (int i = 0; i < 4; i++)
                tex.SetPixel(i % 2, i / 2, new UnityEngine.Color((h >> i * 8 & 255) / 255f, (h >> i * 3 & 255) / 255f, (i * 60) / 255f, 1));
            return tex.EncodeToPNG();
        }

        // ---- small helpers ----

        static JObject R(params object[] pairs)
        {
            var o = new JObject();
            for (int i = 0; i < pairs.Length; i += 2)
                o[(string)pairs[i]] = pairs[i + 1] as JToken ?? (pairs[i + 1] == null ? JValue.CreateNull() : JToken.FromObject(pairs[i + 1]));
            return o;
        }

        static string Str(JObject o, string key)
        {
            return (string)o[key] ?? "";
        }

        static int Int(JObject o, string key)
        {
            return (int?)o[key] ?? 0;
        }

        static double D(string cell)
        {
            double d;
            return double.TryParse(cell.Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d) ? d : 0;
        }

        static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        /// <summary>The calendar day in UTC+8, the time zone the client shows.</summary>
        static string Today()
        {
            return DateTime.UtcNow.AddHours(8).ToString("yyyy-MM-dd");
        }
    }
}
