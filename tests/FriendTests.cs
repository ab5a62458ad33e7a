// Friends, invites, share and ranks: run from the start against the server stand-in.
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FriendTests
{
    /// <summary>Makes the player's record and, as logins from other devices, two tier-1 friends (the first
    /// with a friend of its own), then logs the player in and waits for the friend cache.</summary>
    static UserRecord LoginWithFriends(string device)
    {
        UserRecord me = GameHost.Seed(device);
        UserRecord a = GameHost.Seed(device + "-a"), b = GameHost.Seed(device + "-b");
        UserRecord c = GameHost.Seed(device + "-c");
        // a and b name the player as inviter, so they are the player's tier-1 friends; c names a,
        // so it is tier 2 for the player, which is why the invite page later counts 2 and 1.
        a.inviterId = b.inviterId = me.id;
        c.inviterId = a.id;
        // 1700000000000 ms is 2023-11-14 22:13:20 UTC; the tier-2 row shows it as 2023-11-15
        // 06:13:20, eight hours ahead, the same offset Seed uses for lastDay.
        a.invitedTime = b.invitedTime = c.invitedTime = 1700000000000;
        // a's level and QQ number are what the friend detail popup is checked against ("Lv.5  "
        // before the name, "123456").
        a.level = 5;
        a.qq = "123456";
        // The links are written on the server records before login, so the game's first friend
        // request already sees them.
        GameHost.Login(device);
        // Only the tier-1 cache is awaited; it holds exactly a and b.
        Assert.True(GameHost.RunUntil(() => FriendDataManager.Instance.GetFriendData(1).Count == 2), "friend cache");
        return me;
    }

    // The code, the friend counts, copy with its tip, the inviter button's label.
    [Fact]
    public void MyInviteCodeShowsCodeCountsAndCopies()
    {
        UserRecord me = LoginWithFriends("fr-32");
        GameHost.Tap("getCashButton");
        // The command's reply must report the tap, so a missing or inactive button fails here
        // rather than at a later text check.
        Assert.Equal("tapped openSharePageBtn", GameHost.Tap("openSharePageBtn"));
        Assert.Equal("我的邀请码", GameHost.Text("MyInviteCodePopup(Clone)/title"));
        Assert.Equal(me.inviteCode.ToString(), GameHost.Text("inviteCodeText"));
        Assert.Equal("2", GameHost.Text("friend1TypeNumText"));
        Assert.Equal("1", GameHost.Text("friend2TypeNumText"));
        // The player has no inviter yet, so the label asks for one; once an inviter is written it
        // reads 我的邀请者 instead.
        Assert.Equal("填写邀请人", GameHost.Text("playerBeInviteText"));
        GameHost.Tap("copyBtn");
        Assert.True(GameHost.Toast("邀请码已复制"));
        // Copying must both show the tip and put the code, as plain digits, on the system
        // clipboard.
        Assert.Equal(me.inviteCode.ToString(), GUIUtility.systemCopyBuffer);
    }

    // An invite code under its three prefab spellings: bad and unknown codes refused, another user's code shows that user.
    [Fact]
    public void InviterCodeRefusedOrShownUnderEachSpelling()
    {
        // The inviter is seeded after this login, which works because Seed only boots when no
        // server exists yet.
        GameHost.Login("fr-33");
        UserRecord inviter = GameHost.Seed("fr-33-inviter");
        inviter.qq = "778899";
        inviter.weChat = "wx-inv";
        GameHost.Tap("getCashButton");
        GameHost.Tap("inputInviteCodeBtn");
        GameHost.Run(0.1f);
        Button ok = Program.Find<Button>("NewMyInviteInfoPopup(Clone)/OkBtn");
        // OK starts disabled with the field empty and is enabled once text is entered.
        Assert.False(ok.interactable);
        GameHost.Tap("NewMyInviteInfoPopup(Clone)/_inviteCodeInputField 12ab");
        Assert.True(ok.interactable);
        // 12ab is not a number, so the code is refused without finding any user.
        GameHost.Tap("NewMyInviteInfoPopup(Clone)/OkBtn");
        Assert.True(GameHost.Toast("邀请码填写有误"));

        GameHost.Tap("openSharePageBtn");
        GameHost.Tap("playerBeInviteBtn");
        GameHost.Run(0.1f);
        // Second spelling, reached from the share page: 1 is a number, but no user has that code,
        // so the same refusal follows.
        GameHost.Tap("NewMyInviteInfoPopUp(Clone)/_inviteCodeInputField 1");
        GameHost.Tap("NewMyInviteInfoPopUp(Clone)/OkBtn");
        Assert.True(GameHost.Toast("邀请码填写有误"));
        GameHost.Tap("MyInviteCodePopup(Clone)/onClickBack");
        GameHost.Run(0.1f);

        // Third spelling, reached from the friend page, is the one that carries a real code
        // through.
        GameHost.Tap("_friendMenuToggleItem/_toggle");
        // The page's refresh brings the user as the server has it; it must not land after the inviter is written.
        Assert.True(GameHost.RunUntil(() => GameHost.Text("friendCountText") == "好友人数：0"), "friend page");
        GameHost.Tap("openInviteInfoBtn");
        GameHost.Run(0.1f);
        GameHost.Tap("MyInviteInfoPopUp(Clone)/_inviteCodeInputField " + inviter.inviteCode);
        GameHost.Tap("MyInviteInfoPopUp(Clone)/OkBtn");
        // The inviter's details arrive with a server reply, so the test polls instead of checking
        // at once.
        Assert.True(GameHost.RunUntil(() => GameHost.Text("MyInviteInfoPopUp(Clone)/name") == inviter.nickname), "show page");
        Assert.Equal("778899", GameHost.Text("MyInviteInfoPopUp(Clone)/qqText"));
        Assert.Equal("wx-inv", GameHost.Text("MyInviteInfoPopUp(Clone)/wechatText"));
        // Besides showing the inviter, the server's record for the player now holds the inviter's
        // id.
        Assert.Equal(inviter.id, GameHost.server.FindUser(u => u.deviceId == "fr-33").inviterId);
        GameHost.Tap("MyInviteInfoPopUp(Clone)/qqCopyBtn");
        Assert.True(GameHost.Toast("QQ号已复制"));
        Assert.Equal("778899", GUIUtility.systemCopyBuffer);
        GameHost.Tap("MyInviteInfoPopUp(Clone)/wechatCopyBtn");
        Assert.True(GameHost.Toast("微信号已复制"));
        Assert.Equal("wx-inv", GUIUtility.systemCopyBuffer);

        GameHost.Tap("openSharePageBtn");
        // With the inviter written, the share page's label switches from 填写邀请人 to 我的邀请者.
        Assert.Equal("我的邀请者", GameHost.Text("playerBeInviteText"));
    }

    // The card, its QR code of shareUrl, the style arrows, both shares; nothing opens when not logged in.
    [Fact]
    public void SharePopupShowsQrCodeAndShares()
    {
        GameHost.Login("fr-34");
        UserRecord me = GameHost.server.FindUser(u => u.deviceId == "fr-34");
        GameHost.Tap("getCashButton");
        GameHost.Tap("openSharePageBtn");
        GameHost.Tap("inviteFriendBtn");
        GameHost.Run(0.1f);
        Assert.Equal("我的邀请码：" + me.inviteCode, GameHost.Text("styleInviteDesc"));
        Assert.Equal("Hi,我是" + me.nickname, GameHost.Text("style1Name"));
        var qr = (Texture2D)Program.Find<RawImage>("urlIcon").texture;
        // Each pixel becomes one byte, 255 when its red channel is above 0.5 and 0 otherwise,
        // stored row by row to match Gray8.
        var luminance = new byte[qr.width * qr.height];
        for (int y = 0; y < qr.height; y++)
            for (int x = 0; x < qr.width; x++)
                luminance[y * qr.width + x] = (byte)(qr.GetPixel(x, y).r > 0.5f ? 255 : 0);
        var source = new ZXing.RGBLuminanceSource(luminance, qr.width, qr.height, ZXing.RGBLuminanceSource.BitmapFormat.Gray8);
        // Decoding the texture with ZXing's reader checks that the QR code carries exactly the
        // player's shareUrl.
        Assert.Equal(me.shareUrl, new ZXing.QrCode.QRCodeReader().decode(new ZXing.BinaryBitmap(new ZXing.Common.HybridBinarizer(source))).Text);

        Image style = Program.Find<Image>("styleImg");
        GameHost.Tap("leftButton");
        // Left from the opening style gives last; right from there gives first; two more rights
        // return to last, so as a cycle the arrows step through three styles, and NotSame rules
        // out a single repeated sprite.
        Sprite last = style.sprite;
        GameHost.Tap("rightButton");
        Sprite first = style.sprite;
        GameHost.Tap("rightButton");
        GameHost.Tap("rightButton");
        Assert.Same(last, style.sprite);
        Assert.NotSame(first, last);

        // The WeChat stub is one static instance shared by all tests, so the share count is
        // compared with its value before the taps.
        int shares = WeChatComponent.Instance.shareCount;
        GameHost.Tap("wechatFriendShare");
        // Scene 0 is a friend share and scene 1 the timeline share, as the stub records them.
        Assert.Equal(0, WeChatComponent.Instance.lastShareScene);
        GameHost.Tap("wechatCircleShare");
        Assert.Equal(1, WeChatComponent.Instance.lastShareScene);
        Assert.Equal(shares + 2, WeChatComponent.Instance.shareCount);
        // The popup is still open after both shares.
        Assert.NotNull(Program.Find<Button>("leftButton"));

        GameHost.Tap("SharePopup(Clone)/closeButton");
        GameHost.Run(0.1f);
        // Dropping to the not-logged-in state makes the same button open no share popup.
        SceneDataManager.Instance.LoginFailHandle();
        GameHost.Tap("inviteFriendBtn");
        GameHost.Run(0.1f);
        Assert.Null(Program.Find<SharePopup>("SharePopup(Clone)"));
    }

    // The tier tabs list the friends; a row opens its details.
    [Fact]
    public void FriendListTiersAndDetails()
    {
        LoginWithFriends("fr-35");
        string a = GameHost.server.FindUser(u => u.deviceId == "fr-35-a").nickname;
        string c = GameHost.server.FindUser(u => u.deviceId == "fr-35-c").nickname;
        GameHost.Tap("_friendMenuToggleItem/_toggle");
        GameHost.Tap("openInviteRecord");
        GameHost.Run(0.1f);
        // Tier 1 lists a and b only; c is a friend of a.
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<FriendItem>().Length);
        Assert.Equal(a, GameHost.Text("FriendItem(Clone)/name"));
        GameHost.Tap("FriendItem(Clone)/onPressBtn");
        Assert.Equal("Lv.5  " + a, GameHost.Text("FriendInfoPopUp(Clone)/name"));
        Assert.Equal("123456", GameHost.Text("FriendInfoPopUp(Clone)/qqInfoText"));
        // a has no WeChat id, so no active wechat text is found in the details.
        Assert.Null(Program.Find<Text>("FriendInfoPopUp(Clone)/wechatInfoText"));
        Assert.NotNull(Program.Find<Button>("FriendInfoPopUp(Clone)/setInfoButton"));

        GameHost.Tap("friend2MenuToggleItem/_toggle");
        GameHost.Run(0.1f);
        // The tier-2 tab lists c alone.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<FriendItem>());
        Assert.Equal(c, GameHost.Text("FriendItem(Clone)/name"));
        Assert.Equal("2023-11-15 06:13:20", GameHost.Text("FriendItem(Clone)/time"));
    }

    // Summary with the stage from FriendMultiple, the income rows, the stage table, both explanations.
    [Fact]
    public void FriendEarningsPages()
    {
        UserRecord me = GameHost.Seed("fr-36");
        UserRecord inviter = GameHost.Seed("fr-36-inviter");
        me.inviterId = inviter.id;
        // Only the player names this inviter, hence 他邀请了1人, and its friendTotalMoney 8.5 shows in
        // red.
        inviter.friendTotalMoney = 8.5;
        // friendMultiple 1.2 shows as 第二阶段×1.2倍加速; friendMoney 20 against that stage's 50 gives
        // 40% and a fill of 20 / 50 = 0.4.
        me.friendMultiple = 1.2;
        me.friendMoney = 20;
        // The tier totals 12.345 and 7.655 are shown as 12.3 and 7.66.
        me.level1FriendMoney = 12.345;
        me.level2FriendMoney = 7.655;
        // Each tuple is (createTime, param, recordType); type 2 records get eventID 1 and become
        // income rows, so two rows appear, the later 1.25 above the earlier 0.5.
        foreach (var r in new[] { (1700000000000L, 0.5, 2), (1700000100000L, 1.25, 2), (1700000200000L, 3.0, 1) })
            me.records.Add(Newtonsoft.Json.Linq.JObject.FromObject(new { userID = me.id, createTime = r.Item1, eventID = r.Item3 == 2 ? 1 : 2, param = r.Item2, recordType = r.Item3, extraInfo = "" }));
        GameHost.Login("fr-36");
        GameHost.Tap("_friendMenuToggleItem/_toggle");
        Assert.True(GameHost.RunUntil(() => GameHost.Text("friendCountText") == "好友人数：0"), "summary");
        Assert.Equal("第二阶段×1.2倍加速", GameHost.Text("progressMoneyDesc"));
        Assert.Equal("50<size=30>元</size>", GameHost.Text("progressMoney"));
        Assert.StartsWith("已解锁40%,解锁后50元", GameHost.Text("progressDesc"));
        Assert.Equal(0.4f, Program.Find<Image>("progressBar").fillAmount, 3);
        Assert.Equal("20<size=30>元</size>", GameHost.Text("friendTotalMoney"));
        Assert.Equal("12.3<size=30>元</size>", GameHost.Text("level1FriendMoney"));
        Assert.Equal("7.66<size=30>元</size>", GameHost.Text("level2FriendMoney"));
        Assert.Equal("20<size=30>元</size>", GameHost.Text("allFriendTodayMoney"));
        Assert.Equal("他邀请了1人,累计收益<color=#FF0000>8.5</color>元", GameHost.Text("inviteManDesc"));

        GameHost.Tap("openTravelGroupIncomeDetail");
        Assert.True(GameHost.RunUntil(() => UnityEngine.Object.FindObjectsOfType<ShouYiItem>().Length == 2), "income rows");
        // Rows are read top to bottom by sorting on descending anchored y.
        var money = UnityEngine.Object.FindObjectsOfType<ShouYiItem>().OrderBy(i => -((RectTransform)i.transform).anchoredPosition.y)
            .Select(i => i.GetComponentsInChildren<Text>().First(t => t.name == "money").text);
        Assert.Equal(new[] { "￥1.25", "￥0.5" }, money);

        GameHost.Tap("page3BackBtn");
        GameHost.Tap("openTravelGroupRule");
        // The stage table's fifth row: goal 1000 at ×3.
        Assert.Equal("第五阶段", GameHost.Text("row5/title"));
        Assert.Equal("1000", GameHost.Text("row5/goal"));
        Assert.Equal("×3", GameHost.Text("row5/beiLv"));

        GameHost.Tap("page4BackBtn");
        GameHost.Tap("openGlobalExplain");
        Assert.Equal("当前总收益说明", GameHost.Text("TipsPopUp(Clone)/title"));
        GameHost.Tap("openIncomeExplain");
        // The second explanation is looked for among all TipsPopUp objects, so it passes while the
        // first popup still exists.
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<TipsPopUp>(), p => p.GetComponentsInChildren<Text>().Any(t => t.text == "阶段目标说明"));
    }

    // The three tabs from the server, rank images for the top three; the PlayerPrefs cache when not logged in.
    [Fact]
    public void RankTabsAndCacheWhenNotLoggedIn()
    {
        UserRecord[] top = Enumerable.Range(1, 4).Select(i => GameHost.Seed("fr-37-" + i)).ToArray();
        for (int i = 0; i < 4; i++)
        {
            // Values fall by one per user, so star and level run 90000 down to 89997, and gold
            // drops by 765433 each: the second user's 1999234567 is shown as 1999.2m.
            top[i].starNum = 90000 - i;
            top[i].currentGold = 2000000000 - i * 765433;
            top[i].level = 90000 - i;
        }
        GameHost.Login("fr-37-1");
        GameHost.Tap("_rankMenuToggleItem/_toggle");
        // More than three rows must be shown so the fourth, which has a number instead of an
        // image, can be checked.
        Assert.True(GameHost.RunUntil(() => Rows().Length > 3), "star rows");
        RankItem[] rows = Rows();
        // Each of the top three rows shows the rank image for its place, taken from GetRankNumImg
        // with a 0-based index.
        for (int i = 0; i < 3; i++)
        {
            Image img = rows[i].GetComponentsInChildren<Image>().First(x => x.name == "idImg");
            Assert.True(img.enabled);
            Assert.Same(SceneDataManager.Instance.GetRankNumImg(i), img.sprite);
        }
        Assert.Equal("4", Row(rows[3], "id"));
        Assert.Equal(top[3].nickname, Row(rows[3], "name"));
        // 89997 is the fourth user's 90000 - 3 stars.
        Assert.Equal("89997", Row(rows[3], "starText"));

        GameHost.Tap("goldMenuToggleItem/_toggle");
        // Switching tabs reuses rows, so the wait is for the second row's gold text to be filled
        // by the reply.
        Assert.True(GameHost.RunUntil(() => Rows().Length > 1 && Row(Rows()[1], "goldText") != ""), "gold rows");
        Assert.Equal("1999.2m", Row(Rows()[1], "goldText"));
        GameHost.Tap("levelMenuToggleItem/_toggle");
        Assert.True(GameHost.RunUntil(() => Rows().Length > 0 && Row(Rows()[0], "levelText") == "90000"), "level rows");

        string old = top[1].nickname;
        // The rename is made on the server only; the restart keeps saved prefs, and after
        // LoginFailHandle the rank tabs show the old name and gold, so their rows come from the
        // PlayerPrefs cache.
        top[1].nickname = "renamed";
        GameHost.Boot(false);
        Assert.True(GameHost.RunUntil(() => GameHost.MainPage() != null && SceneDataManager.Instance.loginState == LoginState.HaveLogin), "next start");
        SceneDataManager.Instance.LoginFailHandle();
        GameHost.Tap("_rankMenuToggleItem/_toggle");
        GameHost.Run(0.5f);
        Assert.Equal(old, Row(Rows()[1], "name"));
        GameHost.Tap("goldMenuToggleItem/_toggle");
        GameHost.Run(0.5f);
        Assert.Equal("1999.2m", Row(Rows()[1], "goldText"));
    }

    /// <summary>
    /// Only active rows count, ordered top to bottom by descending anchored y.
    /// </summary>
    static RankItem[] Rows()
    {
        return UnityEngine.Object.FindObjectsOfType<RankItem>().Where(r => r.gameObject.activeInHierarchy)
            .OrderBy(r => -((RectTransform)r.transform).anchoredPosition.y).ToArray();
    }

    /// <summary>
    /// A row without that child text gives "", so the waits above can compare before the row is
    /// filled.
    /// </summary>
    static string Row(RankItem row, string text)
    {
        return row.GetComponentsInChildren<Text>().FirstOrDefault(t => t.name == text)?.text ?? "";
    }
}
