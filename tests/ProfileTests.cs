// Profile, withdrawal and settings: run from the hub against the server stand-in.
using System.Linq;
using Newtonsoft.Json.Linq;
using RenteNor.Config;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Most tests go through the same chain: seed an account with GameHost.Seed, log in, tap
/// getCashButton to open the player-info popup, then go down to the page under test. Assertions
/// then check the seeded account as the server holds it and SceneDataManager.Instance.loginData as
/// the client holds it. The two can differ on purpose.
/// </summary>
public class ProfileTests
{
    /// <summary>Taps and runs a few frames, so what the tap opened has started.</summary>
    static void Tap(string name)
    {
        // The exact "tapped <name>" reply is required, so a missing or non-interactable target
        // fails at this step rather than in a later assertion. Other replies, such as "<name>: not
        // interactable", are checked by calling GameHost.Tap directly.
        Assert.Equal("tapped " + name, GameHost.Tap(name));
        GameHost.Run(0.1f);
    }

    [Fact]
    public void PlayerInfoShowsProfileAndOpensEachPopup()
    {
        // Fields set on the seed before Login shape what the login returns. The same object is
        // read afterwards to see what the server side now holds.
        var seed = GameHost.Seed("pf-info");
        seed.sumCash = 2.5;
        // The avatar is served by GameHost.server, so the load can complete inside the test. The
        // RunUntil below waits until the _image sprite's texture is 2 pixels wide, which is how
        // the test tells the download arrived.
        seed.icon = GameHost.server.Url + "/avatar/pf-info.png";
        GameHost.Login("pf-info");
        Tap("getCashButton");
        Assert.Equal(seed.nickname, GameHost.Text("PlayerInfoPopup(Clone)/playerName"));
        Assert.Equal("邀请码:" + seed.inviteCode, GameHost.Text("PlayerInfoPopup(Clone)/playerInviteCode"));
        // 2.5 is shown as the number followed by the unit in a size tag, so the expected text
        // includes the rich-text markup.
        Assert.Equal("2.5<size=80>元</size>", GameHost.Text("PlayerInfoPopup(Clone)/playerMoney"));
        Assert.True(GameHost.RunUntil(() => Program.Find<Image>("PlayerInfoPopup(Clone)/_image").sprite?.texture.width == 2), "avatar");
        // Each pair is a button on the player-info popup and the popup type it must open. Popups
        // are not closed between taps, so each later button must still be tappable with the
        // earlier popups open.
        var buttons = new (string, System.Type)[] { ("inputInviteCodeBtn", typeof(MyInviteInfoPopup)), ("getCashBtn", typeof(NewGetCashPopup)),
            ("openTrueNamePageBtn", typeof(TrueNamePopup)), ("openSettingPageBtn", typeof(InfoSettingPopup)),
            ("openSharePageBtn", typeof(MyInviteCodePopup)), ("openMsgBtn", typeof(MessagePopup)) };
        foreach (var (button, popup) in buttons)
        {
            Tap("PlayerInfoPopup(Clone)/" + button);
            Assert.NotNull(Object.FindObjectOfType(popup));
        }
    }

    [Fact]
    public void FirstWithdrawalWithoutNewcomerOptionTakesTheChosenAmount()
    {
        var seed = GameHost.Seed("pf-cash");
        // A non-null wxUserInfo and trueName set to true satisfy the first two withdrawal checks
        // tested in WithdrawalChecksStopAtTheFirstUnmet.
        seed.wxUserInfo = "{}";
        seed.trueName = true;
        seed.sumCash = 1.5;
        GameHost.Login("pf-cash");
        // The flag is changed after login but before the withdrawal popup opens. The first option
        // then reads 1元, where the seeded config gives 0.3元 in the next test.
        ConfigManager<PuzzleConfig>.Instance.GetConfig().isOpen03Cash = false;
        Tap("getCashButton");
        Tap("getCashBtn");
        Assert.Equal("<size=48>¥</size>1.5", GameHost.Text("playerMoneyNum"));
        Assert.Equal("1元", GameHost.Text("cash1/cashNum"));
        // Choosing cash2 and then cash1 leaves cash2 off, so the amount toggles act as one group.
        GameHost.Tap("cash2/toggle");
        GameHost.Tap("cash1/toggle");
        Assert.False(Program.Find<Toggle>("cash2/toggle").isOn);
        // A balance of 1.5 minus the chosen 1 leaves 0.5. That is checked in the level scene's
        // money panel and in seed.sumCash, and cashCount becomes 1. The success page also shows a
        // fee of 0.03.
        Tap("commitButton");
        Assert.True(GameHost.RunUntil(() => Program.Find<Transform>("successPage") != null), "success page");
        Assert.Equal("1元", GameHost.Text("successPage/cashNum"));
        Assert.Equal("0.03", GameHost.Text("successPage/shouXuNum"));
        Assert.Equal("0.5", GameHost.Text("LevelScene/playerMoneyPanel/playerMoney"));
        Assert.Equal((0.5, 1), (seed.sumCash, seed.cashCount));
        // After the success page closes, the first option is still 1元. With 0.5 left, a second
        // commit ends in the insufficient-balance toast.
        Tap("overBtn");
        Assert.Equal("1元", GameHost.Text("cash1/cashNum"));
        Tap("commitButton");
        Assert.True(GameHost.Toast("余额不足"));
    }

    [Fact]
    public void WithdrawalChecksStopAtTheFirstUnmet()
    {
        // Tips follow the check order: WeChat binding, real-name verification, video count, then
        // the server's refusal. Run i meets the first i conditions and so expects tip i. For
        // example, i = 2 has wxUserInfo "{}" and trueName true but a totalAdCount of 4 against 5
        // elsewhere, so the video-count tip appears.
        string[] tips = { "请先绑定微信", "请先完成实名认证", "提现视频次数不足,当前为4次", "提现申请提交失败" };
        for (int i = 0; i < tips.Length; i++)
        {
            var seed = GameHost.Seed("pf-cashcheck" + i);
            seed.wxUserInfo = i >= 1 ? "{}" : null;
            seed.trueName = i >= 2;
            seed.totalAdCount = i == 2 ? 4 : 5;
            seed.sumCash = 1.5;
            GameHost.Login("pf-cashcheck" + i);
            Tap("getCashButton");
            Tap("getCashBtn");
            // With the seeded config the first option is 0.3元, below the 1.5 balance the client
            // read at login.
            Assert.Equal("0.3元", GameHost.Text("cash1/cashNum"));
            // The last one passes the client's checks, but the money went elsewhere since the login.
            seed.sumCash = 0.1;
            Tap("commitButton");
            Assert.True(GameHost.Toast(tips[i]), tips[i]);
        }
    }

    [Fact]
    public void CashRecordListsNewestFirstWithTitlesSignsAndTimes()
    {
        var seed = GameHost.Seed("pf-record");
        // Two records 60 000 ms apart; createTime is in milliseconds. The later one, recordType 7
        // with param 1.0, must be listed first as a black "-1". The recordType 5 record must show
        // as sign-in income in red, rounded to two places: 0.456 gives "+0.46".
        seed.records.Add(JObject.FromObject(new { userID = seed.id, createTime = 1700000000000, eventID = 2, param = 0.456, recordType = 5, extraInfo = "" }));
        seed.records.Add(JObject.FromObject(new { userID = seed.id, createTime = 1700000060000, eventID = 2, param = 1.0, recordType = 7, extraInfo = "" }));
        GameHost.Login("pf-record");
        Tap("getCashButton");
        Tap("getCashBtn");
        Tap("openRecordButton");
        // Rows are built after the record request returns, so the test waits for both
        // CashRecordItem rows before reading them.
        Assert.True(GameHost.RunUntil(() => Object.FindObjectsOfType<CashRecordItem>().Length == 2), "record rows");
        Assert.Equal("红包记录", GameHost.Text("GetCashRecordPopup(Clone)/title"));
        // Each row's Text components are joined with spaces in hierarchy order: title, time, then
        // the coloured amount.
        var rows = Program.Find<Transform>("GetCashRecordPopup(Clone)").GetComponentsInChildren<CashRecordItem>()
            .Select(r => string.Join(" ", r.GetComponentsInChildren<Text>().Select(t => t.text))).ToArray();
        // The 60 000 ms gap appears as one minute between the two shown times.
        Assert.Equal(new[] { "提现 2023-11-15 06:14:20 <color=#000000>-1</color>", "签到收益 2023-11-15 06:13:20 <color=#FF0000>+0.46</color>" }, rows);
    }

    [Fact]
    public void RealNameNeedsWeChatAndANameAndShowsTheDonePage()
    {
        // This account has no WeChat binding, so OK is refused before the name is looked at.
        GameHost.Seed("pf-truename0");
        GameHost.Login("pf-truename0");
        Tap("getCashButton");
        Tap("openTrueNamePageBtn");
        Assert.Equal("实名认证", GameHost.Text("TrueNamePopup(Clone)/title"));
        Tap("OkBtn");
        Assert.True(GameHost.Toast("请先到提现界面绑定微信"));

        var seed = GameHost.Seed("pf-truename");
        seed.wxUserInfo = "{}";
        GameHost.Login("pf-truename");
        Tap("getCashButton");
        Tap("openTrueNamePageBtn");
        Tap("OkBtn");
        Assert.True(GameHost.Toast("请输入你的姓名"));
        // GameHost.Tap with a field name followed by text types that text, here a blank name. A
        // blank name gets the wrong-input toast, while the untouched empty field got the
        // enter-your-name toast.
        Assert.Equal("typed realNameInputField   ", GameHost.Tap("realNameInputField   "));
        Tap("OkBtn");
        Assert.True(GameHost.Toast("输入信息有误"));
        GameHost.Tap("realNameInputField 张三");
        GameHost.Tap("cardIdInputField 110101199001011234");
        Tap("OkBtn");
        // On success the input page is removed and the done page shown. trueName is set both on
        // the seeded account and in loginData, and the seeded account holds the submitted name and
        // ID number.
        Assert.True(GameHost.RunUntil(() => Program.Find<Transform>("completePage") != null), "done page");
        Assert.Null(Program.Find<Transform>("inputPage"));
        Assert.True(seed.trueName && SceneDataManager.Instance.loginData.user.trueName);
        Assert.Equal(("张三", "110101199001011234"), (seed.realName, seed.idCard));
    }

    [Fact]
    public void SettingsPageShowsAccountAndOpensPrivacyAndNickname()
    {
        var seed = GameHost.Seed("pf-settings");
        GameHost.Login("pf-settings");
        Tap("getCashButton");
        Tap("openSettingPageBtn");
        Assert.Equal("设置", GameHost.Text("InfoSettingPopup(Clone)/title"));
        // The page shows version 1.0.0 and the nickname from the seed. Program.Find returning null
        // shows there is no logout button.
        Assert.Equal("1.0.0", GameHost.Text("versionText"));
        Assert.Equal(seed.nickname, GameHost.Text("playerNickNameText"));
        Assert.Null(Program.Find<Button>("logOutBtn"));
        Tap("privateButton");
        Assert.NotNull(Object.FindObjectOfType<PrivateSettingPopUp>());
        // The nickname page opens with the field pre-filled with the current name.
        Tap("nickNameButton");
        Assert.Equal(seed.nickname, Program.Find<InputField>("nickNameInputField").text);
    }

    [Fact]
    public void ChangeNameRefusesBlankStoresItWithoutSpacesThenWaitsTwoHours()
    {
        var seed = GameHost.Seed("pf-name");
        GameHost.Login("pf-name");
        Tap("getCashButton");
        Tap("openSettingPageBtn");
        Tap("nickNameButton");
        // With the field unchanged the save button is not interactable, and GameHost.Tap reports
        // that instead of tapping.
        Assert.Equal("saveBtn: not interactable", GameHost.Tap("saveBtn"));
        GameHost.Tap("nickNameInputField   ");
        Tap("saveBtn");
        Assert.True(GameHost.Toast("请勿输入非法字符"));
        // Spaces inside a name are removed before saving, so "小 明" is stored on the server, in
        // loginData and on the settings page as "小明".
        GameHost.Tap("nickNameInputField 小 明");
        Tap("saveBtn");
        Assert.True(GameHost.RunUntil(() => Object.FindObjectOfType<ChangeNamePopUp>() == null), "closed");
        Assert.True(GameHost.Toast("保存成功"));
        Assert.Equal("小明", seed.nickname);
        Assert.Equal("小明", SceneDataManager.Instance.loginData.user.nickname);
        Assert.Equal("小明", GameHost.Text("playerNickNameText"));
        // A second change right after the first gets the two-hour toast, and the server keeps the
        // first name.
        Tap("nickNameButton");
        GameHost.Tap("nickNameInputField 小刚");
        Tap("saveBtn");
        Assert.True(GameHost.Toast("两个小时内只能修改一次昵称"));
        Assert.Equal("小明", seed.nickname);
    }

    [Fact]
    public void PrivacySendsOnlyTheChangedToggleOnClose()
    {
        var seed = GameHost.Seed("pf-privacy");
        GameHost.Login("pf-privacy");
        Tap("getCashButton");
        Tap("openSettingPageBtn");
        Tap("privateButton");
        // Both toggles start on. Turning fatherCanSeeToggle off means hiding from the inviter.
        // friendCanSeeToggle is turned off and back on, so its final state equals its start.
        Assert.Equal("toggled fatherCanSeeToggle off", GameHost.Tap("fatherCanSeeToggle"));
        GameHost.Tap("friendCanSeeToggle");
        Assert.Equal("toggled friendCanSeeToggle on", GameHost.Tap("friendCanSeeToggle"));
        // Closing the popup updates loginData at once, while the server's hideToInviter is only
        // set once the request lands, hence the RunUntil.
        GameHost.Tap("PrivateSettingPopUp(Clone)/closeButton");
        Assert.True(SceneDataManager.Instance.loginData.user.hideToInviter);
        Assert.True(GameHost.RunUntil(() => seed.hideToInviter), "server hides from inviter");
        // Half a second more lets any further request land. hideToFriend must still be false on
        // both sides, so the unchanged toggle is not sent.
        GameHost.Run(0.5f);
        Assert.False(seed.hideToFriend || SceneDataManager.Instance.loginData.user.hideToFriend);
        Assert.True(SceneDataManager.Instance.loginData.user.hideToInviter);
    }

    [Fact]
    public void ContactSaveIsEnabledOnlyOnAChangeAndKeepsWhatTheServerTakes()
    {
        var seed = GameHost.Seed("pf-contact");
        GameHost.Login("pf-contact");
        Tap("getCashButton");
        Tap("openSettingPageBtn");
        Tap("privateButton");
        Tap("socialSettingBtn");
        // Save starts disabled and goes back to disabled once the QQ field is cleared again, so
        // only a real change enables it.
        Assert.Equal("saveBtn: not interactable", GameHost.Tap("saveBtn"));
        GameHost.Tap("qqNumberInput 12");
        GameHost.Tap("qqNumberInput ");
        Assert.Equal("saveBtn: not interactable", GameHost.Tap("saveBtn"));
        GameHost.Tap("qqNumberInput 12");
        // A two-digit QQ number gets the fill-in-error toast. An eight-digit one with a WeChat id
        // is accepted and stored both on the server and in loginData.
        Tap("saveBtn");
        Assert.True(GameHost.Toast("您的填写有误，请重新填写"));
        GameHost.Tap("qqNumberInput 12345678");
        GameHost.Tap("wcNumberInput wx_xiaoming");
        Tap("saveBtn");
        Assert.True(GameHost.Toast("保存成功"));
        Assert.Equal(("12345678", "wx_xiaoming"), (seed.qq, seed.weChat));
        Assert.Equal("12345678", SceneDataManager.Instance.loginData.user.qq);
    }

    [Fact]
    public void MessageCentreListsNewsNewestFirst()
    {
        var seed = GameHost.Seed("pf-news");
        // The seeded account already has one news item at index 0. The added item is 60 000 ms
        // later, so it must be listed first and the welcome item second.
        long later = (long)seed.news[0]["createTime"] + 60000;
        seed.news.Add(JObject.FromObject(new { userID = seed.id, title = "提现", content = "已到账", isShow = true, createTime = later }));
        GameHost.Login("pf-news");
        Tap("getCashButton");
        Tap("openMsgBtn");
        Assert.True(GameHost.RunUntil(() => Object.FindObjectsOfType<MessageItem>().Length == 2), "news rows");
        Assert.Equal("消息中心", GameHost.Text("MessagePopup(Clone)/title"));
        var rows = Program.Find<Transform>("MessagePopup(Clone)").GetComponentsInChildren<MessageItem>()
            .Select(r => string.Join(" ", r.GetComponentsInChildren<Text>().Select(t => t.text))).ToArray();
        // The expected time is the createTime read as UTC plus 8 hours, formatted to the second,
        // and must match the row's time text.
        string time = System.DateTimeOffset.FromUnixTimeMilliseconds(later).UtcDateTime.AddHours(8).ToString("yyyy-MM-dd HH:mm:ss");
        Assert.Equal("提现 已到账 " + time, rows[0]);
        Assert.StartsWith("欢迎 ", rows[1]);
    }
}
