/*
 * Drives the level scene and its popups, HUD, map, layout and animation components, plus a few
 * curve and expression helpers, through GameHost. GameHost logs in or boots, advances time, reads
 * on-screen text and counts recorded native calls. Most tests first build the level scene with
 * LoadLevel, open popups through Open, then act on them and check both game data and what is
 * shown. Unity's == null turns true once an object is destroyed, so a captured popup or component
 * doubles as a closed-yet flag. Some tests read a value such as the life count once and compare
 * later results against it.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AnyThinkAds.Api;
using DalnoRa.Core;
using DalnoRa.Game.Common;
using DalnoRa.Game.Popups;
using DalnoRa.Game.Scenes;
using DalnoRa.Game.UI;
using DG.Tweening;
using DragonBones;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelTests
{
    // The level scene as Unity's GameScene holds it: the level root, its HUD, a booster slot, and the map.
    static void LoadLevel()
    {
        // Builds the object list for three map pages: page p gets a line for its Mask image and
        // one for each of three LevelButtons, so page 0 adds mapPrefabList0/Mask and
        // mapPrefabList0/button1 to button3, nine buttons in all.
        string pages = string.Concat(Enumerable.Range(0, 3).Select(p => "\nmapPrefabList" + p + "/Mask: Image"
            + string.Concat(Enumerable.Range(1, 3).Select(b => "\nmapPrefabList" + p + "/button" + b + ": DalnoRa.Game.UI.LevelButton"))));
        // The MapList entry declares three page prefabs and three sprites, then appends the page
        // lines, so the map tests find nine LevelButtons already in the scene.
        SceneManager.AddBuildScene("LevelTest", "DalnoRa.Game.Scenes.GameScene",
            "DalnoRa.Game.UI.GameUi\nitemGoal: DalnoRa.Game.UI.GoalUiElement", "DalnoRa.Game.UI.BuyBoosterButton",
            "DalnoRa.Game.UI.ProgressStar", "DalnoRa.Game.UI.TileParticles",
            "MapList\nmapPrefabList = 3\nmapSpriteList = 3\navatarPrefab: DalnoRa.Game.UI.LevelAvatar" + pages);
        SceneManager.LoadScene("LevelTest");
        // Runs the host briefly so the loaded scene is in place before a test looks up its
        // objects.
        GameHost.Run(0.1f);
    }

    static T Open<T>(string name) where T : Popup
    {
        // Filled by OpenPopup's callback; if the popup has not arrived within the 0.1 s run, null
        // is returned.
        T popup = null;
        GameScene.Instance.OpenPopup<T>("Popups/" + name, p => popup = p);
        GameHost.Run(0.1f);
        return popup;
    }

    static T Find<T>(string name) where T : Component
    {
        return Program.Find<T>(name);
    }

    static bool BackAtHub()
    {
        // Polls, with a limit of 5, until the hub scene is active and its main page exists;
        // returns false on timeout, which callers assert.
        return GameHost.RunUntil(() => SceneManager.GetActiveScene().name == "LevelScene" && GameHost.MainPage() != null, 5);
    }

    [Fact]
    public void BuyBoostersWithGoldOrVideo()
    {
        GameHost.Login("lv-38");
        LoadLevel();
        var server = GameHost.server.FindUser(u => u.deviceId == "lv-38");
        var data = SceneDataManager.Instance.GetGameData();
        // The scene's BuyBoosterButton serves as the popup's slot; its type is set before
        // SetBooster so the popup shows the dynamite name, text and a cost of 150.
        var slot = Object.FindObjectOfType<BuyBoosterButton>();
        slot.boosterType = BoosterType.Dynamite;
        var popup = Open<BuyBoostersPopup>("BuyBoostersPopup");
        popup.SetBooster(slot);
        Assert.Equal("炸弹", GameHost.Text("boosterNameText"));
        Assert.Equal("消除周围一圈的所有砖块", GameHost.Text("boosterDescriptionText"));
        Assert.Equal("150", GameHost.Text("boosterCostText"));

        // 0 gold: the tip, nothing spent.
        popup.OnBuyButtonPressed();
        Assert.Equal("金币不足", GameHost.Text("_tips"));

        // Gold is set both on the server record and in the local login data so the two start from
        // the same 400; 400 − 150 = 250 is then expected on both.
        server.currentGold = 400;
        SceneDataManager.Instance.loginData.SetCurrGold(400);
        popup.OnBuyButtonPressed();
        // popup keeps its reference, but Unity's overloaded == reports null once the object is
        // destroyed, so this waits for the popup to close.
        Assert.True(GameHost.RunUntil(() => popup == null, 5));
        Assert.Equal(250, server.currentGold);
        Assert.Equal(250, SceneDataManager.Instance.loginData.user.currentGold);
        // Dynamite's count is kept in numboosters3, and the HUD slot's amountText is expected to
        // show the same number.
        Assert.Equal(1, data.numboosters3);
        Assert.Equal("1", GameHost.Text("BuyBoosterButton/amountText"));

        // The video path costs nothing.
        popup = Open<BuyBoostersPopup>("BuyBoostersPopup");
        popup.SetBooster(slot);
        popup.OnADButtonPressed();
        Assert.True(GameHost.RunUntil(() => popup == null, 5));
        Assert.Equal(2, data.numboosters3);
        Assert.Equal("2", GameHost.Text("BuyBoosterButton/amountText"));
        Assert.Equal(250, server.currentGold);
    }

    [Fact]
    public void WinAndLosePopups()
    {
        GameHost.Login("lv-41");
        LoadLevel();
        var data = SceneDataManager.Instance.GetGameData();
        // Lives are read before any popup opens; the lose popup's check below counts one down from
        // this value.
        int lives = data.numlives;
        var win = Open<WinPopup>("WinPopup");
        win.SetStars(2);
        // SetStars(2) is expected to make exactly one recorded native call whose text contains
        // ,WinPop,.
        Assert.Equal(1, GameHost.JavaCalls(",WinPop,"));
        Assert.Equal(new[] { true, true, false }, new[] { "star1", "star2", "star3" }.Select(n => Find<Image>(n).enabled));
        Assert.NotNull(Find<ParticleSystem>("star2Particles"));
        Assert.Null(Find<ParticleSystem>("star3Particles"));
        // Out of range: no star shows.
        win.SetStars(4);
        Assert.Equal(new[] { false, false, false }, new[] { "star1", "star2", "star3" }.Select(n => Find<Image>(n).enabled));

        // The current GameScene is kept so that the replay can be recognised by a different
        // instance appearing.
        var level = GameScene.Instance;
        win.OnReplayButtonPressed();
        Assert.True(GameHost.RunUntil(() => GameScene.Instance != null && GameScene.Instance != level, 5));
        // Runs 2 s more so the reloaded scene has settled before the replay flag is read and the
        // next popup opens.
        GameHost.Run(2);
        Assert.True(SceneDataManager.Instance.isRePlayGame);

        var lose = Open<LosePopup>("LosePopup");
        // ShowAD on the lose popup still takes one life and makes one ,LosePopup, native call.
        lose.ShowAD();
        Assert.Equal(lives - 1, data.numlives);
        Assert.Equal(1, GameHost.JavaCalls(",LosePopup,"));

        // The next button on a fresh win popup leaves the level and returns to the hub.
        Open<WinPopup>("WinPopup").OnNextButtonPressed();
        Assert.True(BackAtHub());
    }

    [Fact]
    public void PauseAndLeaveLevel()
    {
        GameHost.Login("lv-42");
        LoadLevel();
        var data = SceneDataManager.Instance.GetGameData();
        int lives = data.numlives;
        var settings = Open<SettingGamePopup>("SettingGamePopup");
        settings.OnResumeButtonPressed();
        var exit = Open<ExitGamePopup>("ExitGamePopup");
        exit.OnCloseButtonPressed();
        GameHost.Run(0.1f);
        // Resume and close each destroy their own popup within the short run.
        Assert.True(settings == null && exit == null);

        // The banner is shown while the level runs and is gone once the level is left through
        // settings, which also takes one life.
        Assert.True(ATBannerAd.Instance.shown.ContainsKey("banner-local-1"));
        Open<SettingGamePopup>("SettingGamePopup").OnExitButtonPressed();
        Assert.Equal(lives - 1, data.numlives);
        Assert.False(ATBannerAd.Instance.shown.ContainsKey("banner-local-1"));
        Assert.True(BackAtHub());
        // Runs 2 s in the hub before the level scene is loaded again.
        GameHost.Run(2);

        // The exit popup leaves without taking a life.
        LoadLevel();
        Open<ExitGamePopup>("ExitGamePopup").OnExitButtonPressed();
        Assert.True(BackAtHub());
        // Compared with the same lives − 1 as after the first leave, so any second decrement would
        // show here.
        Assert.Equal(lives - 1, data.numlives);
    }

    [Fact]
    public void AwardAlertAndLoadingPopups()
    {
        GameHost.Boot();
        LoadLevel();
        var award = Open<BoosterAwardPopup>("BoosterAwardPopup");
        // At 1.2 s the award popup is still open; 0.5 s later it has closed by itself, so it
        // closes between 1.2 and 1.7 s.
        GameHost.Run(1.2f);
        Assert.False(award == null);
        GameHost.Run(0.5f);
        Assert.True(award == null);

        var alert = Open<AlertPopup>("AlertPopup");
        bool closed = false;
        // The listener records that closing also raises the popup's onClose event, not only
        // destroys it.
        alert.onClose.AddListener(() => closed = true);
        alert.SetTitle("提示");
        alert.SetText("网络连接失败");
        Assert.Equal("提示", GameHost.Text("AlertPopup(Clone)/titleText"));
        Assert.Equal("网络连接失败", GameHost.Text("AlertPopup(Clone)/bodyText"));
        alert.OnButtonPressed();
        GameHost.Run(0.1f);
        Assert.True(closed && alert == null);

        var loading = Open<LoadingPopup>("LoadingPopup");
        // The loading popup is given the scene that opened it as parentScene.
        Assert.Same(GameScene.Instance, loading.parentScene);
        loading.Close();
        GameHost.Run(0.1f);
        Assert.True(loading == null);
    }

    class RowBooster : Booster
    {
        /// <summary>
        /// Scans row idx / width with x from −1 to width, so the columns just outside the board are
        /// tried. Each tile is passed to AddTile twice. The expected lists in LevelHud show AddTile
        /// leaving out off-board columns, empty or collectable blocks and repeats. For idx 1 on a
        /// width of 3 the row is 1 / 3 = 0.
        /// </summary>
        public override List<GameObject> Resolve(GameScene scene, int idx)
        {
            var tiles = new List<GameObject>();
            for (int x = -1; x <= scene.level.width; x++)
            {
                AddTile(tiles, scene, x, idx / scene.level.width);
                AddTile(tiles, scene, x, idx / scene.level.width);
            }
            return tiles;
        }
    }

    [Fact]
    public void LevelHud()
    {
        GameHost.Boot();
        LoadLevel();
        var ui = Object.FindObjectOfType<GameUi>();
        var goals = new List<Goal> { new CollectBlockGoal { blockType = BlockType.Collectable, amount = 10 }, new CollectBlockerGoal { amount = 3 } };
        // SetGoals is called twice with the same goals; the two amount texts checked below show
        // that the second call replaces the elements rather than adding two more.
        ui.SetGoals(goals, Find<GoalUiElement>("itemGoal").gameObject);
        ui.SetGoals(goals, Find<GoalUiElement>("itemGoal").gameObject);
        ui.SetCurrLevel(7);
        GameHost.Run(0.1f);
        Assert.Equal("7", GameHost.Text("currLevel"));
        var amounts = ui.goalUi.group.GetComponentsInChildren<Text>();
        Assert.Equal(new[] { "10", "3" }, amounts.Select(t => t.text));
        var state = new GameState();
        state.collectedBlocks[BlockType.Collectable] = 4;
        state.collectedBlockers[BlockerType.None] = 5;
        // UpdateGoals shows what is left: 10 − 4 = 6 collectables, and 3 − 5 stops at 0 instead of
        // going negative.
        ui.goalUi.UpdateGoals(state);
        Assert.Equal(new[] { "6", "0" }, amounts.Select(t => t.text));
        // No goal tracks empty blocks, so no element is found; the blocker goal's element is the
        // parent of the second amount text.
        Assert.Null(ui.goalUi.CheckGoalElement(BlockType.Empty));
        Assert.Equal(amounts[1].GetComponentInParent<GoalUiElement>(), ui.goalUi.CheckGoalElement(BlockerType.None));

        var star = Object.FindObjectOfType<ProgressStar>();
        Assert.Same(star.offSprite, star.image.sprite);
        star.Activate();
        Assert.Same(star.onSprite, star.image.sprite);
        Assert.NotNull(Object.FindObjectOfType<TileParticles>().fragmentParticles);

        var label = new GameObject("score");
        var text = label.AddComponent<Text>();
        // ScoreText works on the Text of its own object: after 0.4 s the text is still opaque, and
        // by 1.2 s it has risen to y = 150 and faded to alpha 0.
        label.AddComponent<ScoreText>().StartAnimation();
        GameHost.Run(0.4f);
        Assert.Equal(1f, text.color.a);
        GameHost.Run(0.8f);
        Assert.Equal(150f, text.rectTransform.anchoredPosition.y, 1);
        Assert.Equal(0f, text.color.a, 2);
        label.SetActive(false);
        // Deactivating and reactivating restores full alpha, so a reused label starts visible.
        label.SetActive(true);
        Assert.Equal(1f, text.color.a);

        // A row booster on a 3x2 board: off-board, empty/collectable blocks and repeats are left out.
        var scene = GameScene.Instance;
        // A 3×2 board has tile indices 0 to 5 in rows of 3. Tile 0 holds a Blocker, tile 1 an
        // empty block and tile 3 a collectable block; the other tiles have neither.
        scene.level = new Level { width = 3, height = 2 };
        var tiles = Enumerable.Range(0, 6).Select(i => new GameObject("tile" + i)).ToList();
        tiles[0].AddComponent<Blocker>();
        tiles[1].AddComponent<Block>().type = BlockType.Empty;
        tiles[3].AddComponent<Block>().type = BlockType.Collectable;
        scene.tileEntities = tiles;
        var booster = new GameObject("booster").AddComponent<RowBooster>();
        // Index 1 is row 1 / 3 = 0: tile 1 is empty and dropped, leaving the blocker tile 0 and
        // tile 2. Index 4 is row 1: tile 3 is collectable and dropped, leaving tiles 4 and 5.
        Assert.Equal(new[] { tiles[0], tiles[2] }, booster.Resolve(scene, 1));
        Assert.Equal(new[] { tiles[4], tiles[5] }, booster.Resolve(scene, 4));
        Assert.Empty(new GameObject("b").AddComponent<Booster>().Resolve(scene, 0));
    }

    [Fact]
    public void LevelMap()
    {
        GameHost.Boot();
        LoadLevel();
        // The player has reached level 4, which decides which level buttons can be pressed.
        SceneDataManager.Instance.GetGameData().numLevel = 4;
        var map = Object.FindObjectOfType<MapScrollRect>();
        // In the scene the pages sit in the scroll content.
        for (int p = 0; p < 3; p++) GameObject.Find("mapPrefabList" + p).transform.SetParent(map.content, false);
        // Eight levels round up to nine: one round of the three pages, the last one masked.
        MapList.Instance.CreatList(8);
        GameHost.Run(0.1f);
        // Three pages of 1920 each make the content 5760 tall.
        Assert.Equal(3 * 1920f, map.content.sizeDelta.y);
        // Pages 0 and 1 fill the view; page 2 is not drawn yet.
        Assert.Equal(new[] { 0, 0, 0, 1, 2, 3, 4, 5, 6 }, map.content.GetComponentsInChildren<LevelButton>().Select(b => b.numLevel).OrderBy(n => n));
        // Page 1's first button shows level 4, one past page 0's three. It is pressable as the
        // reached level, level 5 is not, and page 1's mask is off.
        Assert.Equal("4", GameHost.Text("1/button1/numLevelText"));
        Assert.True(Find<Button>("1/button1/button").interactable);
        Assert.False(Find<Button>("1/button2/button").interactable);
        Assert.False(Find<Image>("1/Mask").enabled);

        MapList.Instance.StartListAtLevel(5, 3, true, true);
        GameHost.Run(0.2f);
        Assert.Equal(-2240f, map.content.localPosition.y, 1);
        // After the move page 2 is drawn: its third button is level 9, past the 8 real levels, and
        // its mask is on.
        Assert.Equal("9", GameHost.Text("2/button3/numLevelText"));
        Assert.True(Find<Image>("2/Mask").enabled);
        // The avatar walks from level 3 to level 5; the map stays still meanwhile.
        var avatar = Object.FindObjectsOfType<LevelAvatar>().Single(a => a.transform.parent == map.content);
        // The avatar starts 0.8 above level 3's button, and scrolling stays off while it walks.
        Assert.Equal(Find<LevelButton>("0/button3").transform.position.y + 0.8f, avatar.transform.position.y, 2);
        Assert.False(map.vertical);
        GameHost.Run(1.5f);
        Assert.True(map.vertical);
        float target = Find<LevelButton>("1/button2").transform.position.y + 0.8f;
        // After 1.5 s scrolling is back, and the avatar is at or above level 5's button plus 0.8;
        // the range allows it to sit up to 20 higher.
        Assert.InRange(avatar.transform.position.y, target - 0.01f, target + 20.01f);
    }

    [Fact]
    public void LevelMapOfUnevenPagesScrollsToLevel()
    {
        GameHost.Boot();
        LoadLevel();
        var map = Object.FindObjectOfType<MapScrollRect>();
        var pages = Enumerable.Range(0, 3).Select(p => GameObject.Find("mapPrefabList" + p)).ToArray();
        foreach (var page in pages) page.transform.SetParent(map.content, false);
        // Pages of 3, 4 and 3 levels: levels 1-3, 4-7, 8-10, then 11-13, 14-17, 18-20.
        Object.Instantiate(pages[0].GetComponentInChildren<LevelButton>().gameObject, pages[1].transform);
        MapList.Instance.CreatList(12);
        GameHost.Run(0.1f);
        // Level 6 is the third of page 1's four: 1920 + (3 - 2) * 480.
        MapList.Instance.StartListAtLevel(6, 0, false, false);
        GameHost.Run(0.1f);
        Assert.Equal(-2400f, map.content.localPosition.y, 1);
        // Level 16, the third of page 4: pages 3 to 5 are drawn.
        MapList.Instance.JumpLevel(16, 16, false, false);
        GameHost.Run(0.1f);
        // Page 4 starts at 4 × 1920 = 7680, and the third of its levels adds (3 − 2) × 480, giving
        // −8160.
        Assert.Equal(-8160f, map.content.localPosition.y, 1);
        // The three page objects are reused; the one at index 2 carries the number of the page it
        // now draws as its name.
        Assert.Equal("5", pages[2].name);
        // Scrolled back a page, page 5's object draws page 2; scrolled forward again, it draws page 5 again.
        map.content.localPosition = new Vector3(0, -5760, 0);
        GameHost.Run(0.1f);
        Assert.Equal("2", pages[2].name);
        map.content.localPosition = new Vector3(0, -8160, 0);
        GameHost.Run(0.1f);
        Assert.Equal("5", pages[2].name);
        // The reused object sits at its page's own offset, 5 × 1920 = 9600, and page 5, levels 18
        // to 20, is masked.
        Assert.Equal(5 * 1920f, pages[2].transform.localPosition.y);
        Assert.True(Find<Image>("5/Mask").enabled);
    }

    [Fact]
    public void LayoutComponents()
    {
        GameHost.Boot();
        var notch = new GameObject("notch");
        notch.transform.localPosition = new Vector3(0, 500, 0);
        notch.AddComponent<IOSLiuHai>();
        var image = new GameObject("image");
        image.transform.localScale = Vector3.one * 2;
        image.AddComponent<Image>();
        image.AddComponent<ImageSize>();
        var camera = new GameObject("camera").AddComponent<Camera>();
        camera.gameObject.AddComponent<CameraFix>().camera = camera;
        var canvas = new GameObject("canvas");
        canvas.AddComponent<CanvasScaler>().matchWidthOrHeight = 0.5f;
        canvas.AddComponent<CanvasFix>();
        var grid = new GameObject("grid");
        ((RectTransform)grid.transform).sizeDelta = new Vector2(1000, 100);
        grid.AddComponent<GridLayoutHelper>();
        // After one short run each component has adjusted its object: the notch keeps y = 500,
        // ImageSize resets the doubled scale to 1, the camera gets an orthographic size of 12 and
        // the scaler's match becomes 0.
        GameHost.Run(0.1f);
        Assert.Equal(500f, notch.transform.localPosition.y);
        Assert.Equal(Vector3.one, image.transform.localScale);
        Assert.Equal(12f, camera.orthographicSize, 3);
        Assert.Equal(0f, canvas.GetComponent<CanvasScaler>().matchWidthOrHeight);
        // Cells fit 4 in 80% of the width, capped at 85% of the height; spacing stays uncapped.
        var layout = grid.GetComponent<GridLayoutGroup>();
        // 80% of the 1000 width is 800, and 800 / 4 = 200 per cell, but 85% of the 100 height is
        // 85, so the height cap wins.
        Assert.Equal(new Vector2(85, 85), layout.cellSize);
        // Spacing is 800 / 5.5 × 0.5 ≈ 72.73, taken from the width alone.
        Assert.Equal(800f / 5.5f * 0.5f, layout.spacing.x, 3);
        // The left padding of 100 is half of the 200 left beside the 800-wide area.
        Assert.Equal(100, layout.padding.left);

        // The circle mesh: a centre and 30 rim vertices in 30 triangles; a half fill leaves the fan open.
        var circle = new GameObject("circle").AddComponent<CircleImage>();
        circle.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(100, 100);
        circle.GetComponent<Image>().sprite = new Sprite();
        var mesh = new VertexHelper();
        circle.ModifyMesh(mesh);
        // The 31 vertices are the centre plus 30 on the rim; the 90 indices are 30 triangles of
        // three.
        Assert.Equal(31, mesh.currentVertCount);
        Assert.Equal(90, mesh.currentIndexCount);
        var rim = new UIVertex();
        mesh.PopulateUIVertex(ref rim, 1);
        // Vertex 1 is the first rim point: it lies on +x at radius 50 of the 100-wide rect and
        // maps to the right edge, mid-height, of the sprite's UVs.
        Assert.Equal(new Vector3(50, 0, 0), rim.position);
        Assert.Equal(new Vector2(1, 0.5f), rim.uv0);
        circle.fillPercent = 0.5f;
        circle.ModifyMesh(mesh);
        // At half fill there is a centre plus 15 rim points, and the 42 indices make 14 triangles,
        // one fewer than the rim points, so the fan does not close.
        Assert.Equal(16, mesh.currentVertCount);
        Assert.Equal(42, mesh.currentIndexCount);
        circle.IsTopRect = true;
        circle.ModifyMesh(mesh);
        // IsTopRect adds 3 vertices and 4 triangles to the half-filled mesh, 54 / 3 = 18 in all.
        Assert.Equal(19, mesh.currentVertCount);
        Assert.Equal(54, mesh.currentIndexCount);
    }

    [Fact]
    public void AnimationAndPluginComponents()
    {
        GameHost.Boot();
        SceneManager.AddBuildScene("Components", "ToggleSpiteSwitch\nToggle\nImage");
        SceneManager.LoadScene("Components");
        GameHost.Run(0.1f);
        bool timedOut = false;
        // Flags only the exact timeout message text that the LeanTester check below waits for.
        Application.logMessageReceived += (c, s, t) => timedOut |= c == "<b>Tests timed out!</b>";
        var toggle = Object.FindObjectOfType<ToggleSpiteSwitch>().GetComponent<Toggle>();
        var image = toggle.GetComponent<Image>();
        var off = image.sprite;
        // Flipping the toggle swaps the image sprite, and flipping it back restores the first one.
        toggle.isOn = !toggle.isOn;
        Assert.NotSame(off, image.sprite);
        toggle.isOn = !toggle.isOn;
        Assert.Same(off, image.sprite);

        var breathe = new GameObject("breathe").AddComponent<SelfDoTween>();
        breathe.tweenType = TweenType.Huxi;
        GameHost.Run(0.5f);
        Assert.InRange(breathe.transform.localScale.x, 1.05f, 1.15f);
        Assert.InRange(breathe.transform.localRotation.eulerAngles.z, 0.5f, 19.5f);

        var atlas = UnityFactory.factory.LoadDragonBonesData("Animation/l1_a/l1_a_ske", "l1_a_ske");
        var show = new GameObject("show");
        show.SetActive(false);
        var play = show.AddComponent<PlayOnShow>();
        play.armature = UnityFactory.factory.BuildArmatureComponent(atlas.armatureNames[0]);
        // Activating the object makes PlayOnShow start its animation, idle or hit, which the
        // armature's last played name confirms.
        show.SetActive(true);
        Assert.Contains(play.animationName, new[] { "idle", "hit" });
        Assert.Equal(play.animationName, play.armature.animation.lastAnimationName);

        // The test scene: the armature plays idle; W steps through the names, F flips, the atlas pulses grey.
        var performance = new GameObject("performance").AddComponent<Performance>();
        GameHost.Run(0.5f);
        var armature = performance.GetComponentsInChildren<UnityArmatureComponent>().First(a => a.animation.isPlaying);
        Assert.Equal("idle", armature.animation.lastAnimationName);
        Assert.InRange(performance.siknTextureData.texture.color.r, 0.6f, 0.9f);
        Assert.Equal(new Vector2(2, 2), performance.transform.Find("测试").GetComponent<Image>().rectTransform.sizeDelta);
        // Each press gets one 0.04 s run. Starting from idle, W gives hit, W again gives idle, and
        // S gives hit.
        foreach (var (key, name) in new[] { (KeyCode.W, "hit"), (KeyCode.W, "idle"), (KeyCode.S, "hit") })
        {
            Input.PressKey(key);
            GameHost.Run(0.04f);
            Assert.Equal(name, armature.animation.lastAnimationName);
        }
        Input.PressKey(KeyCode.F);
        GameHost.Run(0.04f);
        Assert.True(armature.armature.flipX);

        // testsFinished is static and is set to false first, so the tester's 0.5 s timeout can
        // fire: not by 0.4 s, but by 0.7 s.
        LeanTest.testsFinished = false;
        new GameObject("tester").AddComponent<LeanTester>().timeout = 0.5f;
        GameHost.Run(0.4f);
        Assert.False(timedOut);
        GameHost.Run(0.3f);
        Assert.True(timedOut);

        // A second buzz within 0.2 s is dropped.
        int buzz = GameHost.JavaCalls(".vibrate(50)");
        IOSVibratePlugin.vibrateShort();
        IOSVibratePlugin.vibrateShort();
        Assert.Equal(buzz + 1, GameHost.JavaCalls(".vibrate(50)"));
        RenteNor.Utils.GamePlugin.showCommentPrompt();
        // The comment prompt is expected to make exactly one recorded WebViewPlugin.ShowComment()
        // call.
        Assert.Equal(1, GameHost.JavaCalls("WebViewPlugin.ShowComment()"));
    }

    [Fact]
    public void CurveEvalAndSpiralHelpers()
    {
        var path = RenteNor.Utils.BezierUtils.GetBeizerList(Vector3.zero, new Vector3(1, 2, 0), new Vector3(2, 0, 0), 4);
        // On the quadratic curve from (0,0) through control (1,2) to (2,0), t = 0.5 gives x =
        // 2·0.5·0.5·1 + 0.25·2 = 1 and y = 2·0.5·0.5·2 = 1, so index 1 is the midpoint and index 3
        // the end.
        Assert.Equal(new Vector3(1, 1, 0), path[1]);
        Assert.Equal(new Vector3(2, 0, 0), path[3]);
        var spiral = RenteNor.Utils.BezierUtils.GenerateArchimedeanSpirals(8, new Vector3(1, 1, 5), 2, 0, 1);
        // The checked points keep the centre's x and y and drop its z. Index 0 lies at angle π/2
        // with radius π/2, straight up. Index 7 lies at 4π with radius 4π, back on +x. That is
        // eight quarter-turn steps.
        Assert.True(spiral[0] == new Vector3(1, 1 + Mathf.PI / 2, 0) && spiral[7] == new Vector3(1 + 4 * Mathf.PI, 1, 0));

        var values = new Dictionary<string, object> { { "level", 5 }, { "isNew", false } };
        // Variables come from the dictionary; &&, || and ! work, != works without spaces, and a
        // name missing from the dictionary throws EvaluateException.
        Assert.True(NewLogic.eval.EvalUtils.EvalExpression("level > 3 && !isNew", values));
        Assert.False(NewLogic.eval.EvalUtils.EvalExpression("level > 6 || isNew", values));
        Assert.True(NewLogic.eval.EvalUtils.EvalExpression("level!=3&&!isNew", values));
        Assert.Throws<EvaluateException>(() => NewLogic.eval.EvalUtils.EvalExpression("level > 3 && missing", values));

        GameHost.Boot();
        var target = new GameObject("spiral").transform;
        // A 1 s spiral, run for 1.1 s, ends at distance 1 from the origin with z still 0.
        target.DOSpiral(1, null, SpiralMode.Expand, 0);
        GameHost.Run(1.1f);
        Assert.Equal(1f, target.localPosition.magnitude, 3);
        Assert.Equal(0f, target.localPosition.z);
    }
}
