/*
 * Drives the main scene's reward features through GameHost, one account per test. Each test seeds
 * and logs in an account, taps UI objects by name, and compares the client's loginData with the
 * seeded server record. GameHost.RunUntil waits for server replies to arrive, while GameHost.Run
 * advances a fixed time for animations and countdowns. Program.Find returns null for absent
 * objects, so Assert.Null is how the tests check that a popup or button has gone.
 */
using DalnoRa.Core;
using DalnoRa.Game.Common;
using DalnoRa.Game.Popups;
using DalnoRa.Game.Scenes;
using DalnoRa.Game.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameHost;

public class RewardTests
{
    /// <summary>
    /// Shorthand so tests can call Find&lt;T&gt; unqualified. The name may include a parent path
    /// such as "Popup(Clone)/child".
    /// </summary>
    static T Find<T>(string name) where T : Component
    {
        return Program.Find<T>(name);
    }

    /// <summary>
    /// Read afresh on each use, so after the GameHost.Boot restart it returns the new login's data
    /// rather than the earlier object.
    /// </summary>
    static GCLogin Data
    {
        get { return SceneDataManager.Instance.loginData; }
    }

    [Fact]
    public void LevelButtonOpensStartPopupOrTipsOrBuyLives()
    {
        GameHost.Login("rw-13");
        Assert.Equal("1", GameHost.Text("levelNum"));
        // No Levels files are shipped, so level 1 lies past gameMaxLevel: a faker level.
        Assert.Equal("tapped levelButton", GameHost.Tap("levelButton"));
        Assert.Equal("1", GameHost.Text("NewStartGamePopup(Clone)/levelText"));
        GameHost.Tap("NewStartGamePopup(Clone)/closeButton");
        // A level counted as real whose Levels/1 file is missing: error 101.
        PuzzleMatchManager.Instance.gameMaxLevel = 1;
        GameHost.Tap("levelButton");
        Assert.Equal("内部错误", GameHost.Text("TipsPopUp(Clone)/title"));
        Assert.Equal("101", GameHost.Text("TipsPopUp(Clone)/desc"));
        // With no lives left, the level button opens the buy-lives popup instead of a start popup
        // or tips.
        SceneDataManager.Instance.GetGameData().numlives = 0;
        GameHost.Tap("levelButton");
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<BuyLivesPopup>());
        // One half-breath takes speedBreath (0.5 s): 1 -> 1.02.
        Transform t = new GameObject("breath").transform;
        GlobalUtil.AddBreathAnim(t);
        // 0.45 s is just short of the 0.5 s half-breath, so the scale is already above 1.019 on
        // its way to 1.02.
        GameHost.Run(0.45f);
        Assert.True(t.localScale.x > 1.019f, t.localScale.x.ToString());
    }

    [Fact]
    public void SoundSwitchesSurviveRestartAndSettingPopupShowsThemInverted()
    {
        GameHost.Login("rw-14");
        // Main-page toggles mean "enabled". Turning both off mutes the AudioSource of SoundManager
        // and of BackgroundMusic.
        Assert.Equal("toggled voiceToggle off", GameHost.Tap("voiceToggle"));
        Assert.Equal("toggled musicToggle off", GameHost.Tap("musicToggle"));
        Assert.True(SoundManager.instance.GetComponent<AudioSource>().mute);
        Assert.True(BackgroundMusic.instance.GetComponent<AudioSource>().mute);
        // A restart with the saved token logs in by itself.
        GameHost.Boot(false, "rw-14");
        // Boot rebuilds the scene, so the test waits until the main page and its voiceToggle exist
        // before reading the restored states.
        Assert.True(GameHost.RunUntil(() => GameHost.MainPage() != null && Find<Toggle>("voiceToggle") != null));
        Assert.False(Find<Toggle>("voiceToggle").isOn);
        Assert.False(Find<Toggle>("musicToggle").isOn);
        Assert.True(BackgroundMusic.instance.GetComponent<AudioSource>().mute);
        // The in-level popup's toggles mean "muted"; turning its music toggle off turns music on.
        LevelScene.Instance.OpenPopup<SettingGamePopup>("Popups/SettingGamePopup", p => p.Show());
        Assert.True(Find<Toggle>("SettingGamePopup(Clone)/musicToggle").isOn);
        GameHost.Tap("SettingGamePopup(Clone)/musicToggle");
        Assert.True(SceneDataManager.Instance.GetGameData().isOpenMusic);
        Assert.False(BackgroundMusic.instance.GetComponent<AudioSource>().mute);
    }

    [Fact]
    public void SignInClaimsTodayAndDaySeven()
    {
        var me = GameHost.Seed("rw-15");
        // Days 1 to 5 are state 2, which the test later treats as claimed. Day 6 is the first
        // state 1, so it is today's tile, and day 7 is also 1.
        me.signStates = new[] { 2, 2, 2, 2, 2, 1, 1 };
        GameHost.Login("rw-15");
        // The popup opens by itself on the first visit with a day to claim; today's tile pulses.
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<SignPopup>());
        // After 0.3 s the pulsing todayBg has faded below alpha 0.9, which shows the animation is
        // running.
        GameHost.Run(0.3f);
        Assert.True(Find<Image>("day6/todayBg").color.a < 0.9f);
        Assert.Equal("第六天", GameHost.Text("day6/rewardDay"));
        Assert.Equal("day1/getBtn: not interactable", GameHost.Tap("day1/getBtn"));
        // Claiming day 6 sets state 2 on the server and in loginData and gives one booster of id
        // 2.
        GameHost.Tap("day6/getBtn");
        Assert.True(GameHost.RunUntil(() => me.signStates[5] == 2 && Data.GetSignList()[5].state == 2));
        Assert.Equal(1, SceneDataManager.Instance.GetGameData().GetBoosterNumById(2));
        // The day-seven reward adds 0.5 cash, 500 gold and two boosters of id 3. Afterwards both
        // its button and the main signButton are gone.
        GameHost.Tap("sevenDayCanGetBG");
        Assert.True(GameHost.RunUntil(() => Data.GetSignList()[6].state == 2));
        Assert.Equal("0.5", GameHost.Text("playerMoney"));
        Assert.Equal(500, Data.user.currentGold);
        Assert.Equal(2, SceneDataManager.Instance.GetGameData().GetBoosterNumById(3));
        Assert.Null(Find<Button>("sevenDayCanGetBG"));
        Assert.Null(Find<Button>("signButton"));
    }

    [Fact]
    public void StarBoxOpensWithThreeRewardsThenShowsNextTarget()
    {
        var me = GameHost.Seed("rw-16");
        // 25 stars passes box 1's target of 20, shown as "25/20".
        me.starNum = 25;
        GameHost.Login("rw-16");
        Assert.Equal("25/20", GameHost.Text("boxProgressText"));
        GameHost.Tap("boxBtn");
        GameHost.Tap("openBtn");
        // Opening waits for the server reply. The get tile then replaces the open tile, and each
        // of the three reward counts starts with ×.
        Assert.True(GameHost.RunUntil(() => Find<Image>("getBtnTile") != null && Find<Image>("getBtnTile").enabled));
        Assert.False(Find<Image>("openBtnTile").enabled);
        foreach (string n in new[] { "reward1Num", "reward2Num", "reward3Num" })
        {
            Assert.StartsWith("×", GameHost.Text(n));
        }
        // The server moves maxBoxID to 2 and the client's gold matches the server's, whatever was
        // drawn. Progress now measures against 40.
        Assert.Equal(2, me.maxBoxID);
        Assert.Equal(me.currentGold, Data.user.currentGold);
        Assert.Equal("25/40", GameHost.Text("boxProgressText"));
        // Tapping openBtn again closes GetBoxPopup.
        GameHost.Tap("openBtn");
        GameHost.Run(0.1f);
        Assert.Null(UnityEngine.Object.FindObjectOfType<GetBoxPopup>());
        // Too few stars for box 2: only the progress.
        GameHost.Tap("boxBtn");
        Assert.Equal("25/40", GameHost.Text("noGetProgress"));
    }

    [Fact]
    public void OnlineRewardShowsClaimedRewardThenCountsDown()
    {
        var me = GameHost.Seed("rw-17");
        GameHost.Login("rw-17");
        // Level 1 needs 0 minutes: claimable at once.
        GameHost.Tap("onlineBtn");
        // Claiming adds 0.1元 to playerMoney and raises onlineLevel from 1 to 2.
        Assert.True(GameHost.RunUntil(() => GameHost.Text("GetRewardPopup(Clone)/amountText") != null));
        Assert.Equal("红包\n+0.1元", GameHost.Text("GetRewardPopup(Clone)/amountText"));
        Assert.Equal(2, me.onlineLevel);
        Assert.Equal("0.1", GameHost.Text("playerMoney"));
        GameHost.Run(1);
        // One second later the next level's countdown reads 02:5x, just under three minutes.
        // Tapping now gives the countdown toast and leaves onlineLevel at 2.
        Assert.StartsWith("02:5", GameHost.Text("onlineProgressText"));
        GameHost.Tap("onlineBtn");
        Assert.True(Toast("倒计时结束后可领取红包奖励"));
        Assert.Equal(2, me.onlineLevel);
    }

    [Fact]
    public void WheelSpinsWithVideoOnAlternateSpinsUntilNoneLeft()
    {
        var me = GameHost.Seed("rw-18");
        me.surplusTurntableNum = 2;
        GameHost.Login("rw-18");
        // The red tip shows while spins remain. The counter shows spins left out of a daily 10,
        // and noADIcon marks a spin that needs no video.
        Assert.True(Find<Image>("wheelRedTips").enabled);
        GameHost.Tap("wheelObj");
        Assert.Equal("剩余次数:2/10", GameHost.Text("countText"));
        Assert.NotNull(Find<Transform>("noADIcon"));
        // The wheel stops on the sector (45° apart, turning clockwise) of the reward granted.
        void StopsOnReward()
        {
            var wheel = Find<Transform>("Wheel");
            // Worked example: eulerAngles.z of 270 gives (360 - 270) / 45 = 2, so sector 2. A z of
            // 0 gives 8 % 8 = 0. That sector's WheelData text must end the _tips message.
            int sector = Mathf.RoundToInt((360 - wheel.eulerAngles.z) / 45) % 8;
            Assert.EndsWith(wheel.GetComponentsInChildren<WheelData>()[sector].rewardDesc.text, GameHost.Text("_tips"));
        }
        GameHost.Tap("turnWheelButton");
        Assert.True(GameHost.RunUntil(() => GameHost.Text("_tips")?.StartsWith("恭喜你获得") == true));
        StopsOnReward();
        Assert.Equal("剩余次数:1/10", GameHost.Text("countText"));
        // No video has been counted yet, and the cash display equals the server's sumCash after
        // the reward.
        Assert.Equal(0, me.totalAdCount);
        Assert.Equal(me.sumCash.ToString(), GameHost.Text("playerMoney"));
        // The second spin needs the rewarded video first.
        Assert.NotNull(Find<Transform>("haveADIcon"));
        GameHost.Run(3);
        GameHost.Tap("turnWheelButton");
        Assert.True(GameHost.RunUntil(() => GameHost.Text("countText") == "剩余次数:0/10"));
        StopsOnReward();
        // The video watched for the second spin is counted on the server as totalAdCount 1.
        Assert.True(GameHost.RunUntil(() => me.totalAdCount == 1));
        GameHost.Run(4);
        // With no spins left, the tap gives the used-up toast. After closing the wheel the red tip
        // is hidden.
        GameHost.Tap("turnWheelButton");
        Assert.True(Toast("今日转盘次数已用尽"));
        GameHost.Tap("WheelPopUp(Clone)/closeButton");
        Assert.False(Find<Image>("wheelRedTips").enabled);
    }

    [Fact]
    public void RedEnvelopeOpensThroughVideoAndShowsAmountAlsoWhenIndulged()
    {
        var me = GameHost.Seed("rw-19");
        me.hasRedPacket = true;
        me.sumCash = 2;
        // 29 envelope videos are already counted today, so this opening is the 30th.
        me.todayRedAdNum = 29;
        GameHost.Login("rw-19");
        GameHost.Tap("getAD");
        Assert.NotNull(Find<Transform>("waitOpen"));
        GameHost.Tap("openButton");
        GameHost.Tap("openButton");
        Assert.True(GameHost.RunUntil(() => GameHost.Text("currRedNum") != null));
        // One envelope video is added to sumRedAdNum and to totalAdCount. The balance text follows
        // the server's sumCash, and the getAD entry is replaced by getCash.
        Assert.Equal(1, me.sumRedAdNum);
        Assert.True(GameHost.RunUntil(() => me.totalAdCount == 1));
        Assert.Equal("余额：" + me.sumCash + "元", GameHost.Text("allRedNum"));
        Assert.Null(Find<Transform>("getAD"));
        Assert.NotNull(Find<Transform>("getCash"));
        // The 31st envelope today is an isIndulge reply; with no GameScene it is still shown.
        RedEnvelopeManager.Instance.GetADHandler();
        GameHost.Tap("openButton");
        // That reply shows 0.01元, and the balance text still matches the server.
        Assert.True(GameHost.RunUntil(() => GameHost.Text("currRedNum") == "0.01元"));
        Assert.Equal("余额：" + me.sumCash + "元", GameHost.Text("allRedNum"));
    }

    [Fact]
    public void AccountFormChecksNameAccountAndPhone()
    {
        GameHost.Seed("rw-20").lastRedAdTime = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        GameHost.Login("rw-20");
        var red = RedEnvelopeManager.Instance;
        GameHost.Tap("getCash");
        GameHost.Tap("fillInfoBtn");
        // Submitting the empty form gets the enter-name toast first.
        GameHost.Tap("subInfoBtn");
        Assert.True(Toast("请输入姓名"));
        GameHost.Tap("nameInput 张三");
        GameHost.Tap("acountInput pay@example.com");
        GameHost.Tap("phoneInput 1380013800");
        GameHost.Run(3);
        GameHost.Tap("subInfoBtn");
        // A 10-digit phone number is refused and isHaveSub stays false. With 11 digits the
        // submission goes through.
        Assert.True(Toast("请输入正确的手机号"));
        Assert.False(red.isHaveSub);
        GameHost.Tap("phoneInput 13800138000");
        GameHost.Tap("subInfoBtn");
        Assert.True(red.isHaveSub);
    }

    [Fact]
    public void GrandPrizePopupFloatsTipAndCloses()
    {
        GameHost.Login("rw-21");
        GameHost.Tap("cashButton");
        // The description's rich text must contain the 1000 amount before the unit.
        Assert.Contains("1000</size></color>元", GameHost.Text("GetCashPopup(Clone)/desc"));
        GameHost.Tap("tipsButton");
        Assert.NotNull(Find<Transform>("GetCashPopup(Clone)/tips"));
        // The floating tip is removed within 1.6 s, and closing removes GetCashPopup itself.
        GameHost.Run(1.6f);
        Assert.Null(Find<Transform>("GetCashPopup(Clone)/tips"));
        GameHost.Tap("GetCashPopup(Clone)/closeButton");
        GameHost.Run(0.1f);
        Assert.Null(UnityEngine.Object.FindObjectOfType<GetCashPopup>());
    }

    [Fact]
    public void VideoRewardPopupGivesGoldOnServerOrABooster()
    {
        var me = GameHost.Seed("rw-40");
        GameHost.Login("rw-40");
        GetRewardPopup popup = null;
        LevelScene.Instance.OpenPopup<GetRewardPopup>("Popups/GetRewardPopup", p => popup = p);
        GameData data = SceneDataManager.Instance.GetGameData();
        int gold = 0, boosters = 0;
        // The draw is random (gold weighs 30 of 100): show again until both branches have come up.
        for (int i = 0; i < 100 && (gold == 0 || boosters == 0); i++)
        {
            // Each OnShow draws again. A gold draw shows +50, and the client's gold must reach the
            // running total once the server replies. A booster draw must raise the sum of the four
            // local booster counts by exactly one.
            popup.OnShow();
            string text = GameHost.Text("GetRewardPopup(Clone)/amountText");
            if (text.StartsWith("金币"))
            {
                Assert.Equal("金币\n+50", text);
                gold += 50;
                Assert.True(GameHost.RunUntil(() => Data.user.currentGold == gold));
            }
            else
            {
                Assert.EndsWith("\n+1", text);
                Assert.Equal(++boosters, data.numboosters1 + data.numboosters2 + data.numboosters3 + data.numboosters4);
            }
        }
        // The loop stops after 100 draws. With gold weighing 30 of 100, both branches are all but
        // certain to have come up. The server's gold must equal the total of all gold draws.
        Assert.True(gold > 0 && boosters > 0);
        Assert.Equal(gold, me.currentGold);
    }

    [Fact]
    public void GoldEarnAndSpendFollowTheServerAndShowItsRefusal()
    {
        var me = GameHost.Seed("rw-39");
        GameHost.Login("rw-39");
        // AddGold goes through the server, so the client's total changes only when the reply
        // arrives.
        Data.AddGold(30);
        Assert.True(GameHost.RunUntil(() => Data.user.currentGold == 30));
        bool paid = false;
        // Spending more than is held gets the not-enough-gold toast and the callback does not run.
        // Spending 10 runs it and leaves 30 - 10 = 20 on both sides.
        Data.SubGold(100, () => paid = true);
        Assert.True(Toast("金币不足"));
        Assert.False(paid);
        Data.SubGold(10, () => paid = true);
        Assert.True(GameHost.RunUntil(() => paid));
        Assert.Equal(20, Data.user.currentGold);
        Assert.Equal(20, me.currentGold);
    }
}
