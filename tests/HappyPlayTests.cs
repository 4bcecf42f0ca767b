/*
 * Tests for the three happy-play modes (endless "Wujing", boss "Mecha", gold "Jinbi"), from the
 * menu's entry rule through each mode's battle and settlement. Each test registers, as Resources
 * prefabs, only the named children the screens look up; a path never registered would load as a
 * blank placeholder. It then opens screens through UIManager, taps with Fixture.Click and advances
 * time with Engine.Run. Results are read from PlayerPrefs, the shared LocalModel and
 * SaveDataManager singletons, and the active scene. Every test ends by asserting that
 * Engine.exceptions stayed empty.
 */
using System;
using System.Linq;
using TDTK;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class HappyPlayTests
{
    /// <summary>
    /// Item 40002's count. Tests set an exact balance by saving an ItemData with the difference
    /// from this value, e.g. a target of 10 with 25 held saves -15.
    /// </summary>
    static int Diamonds { get { return SaveDataManager.Instance.GetItemData(40002).itemCount; } }

    /// <summary>
    /// Searches at any depth below ui, so a test can name a child without the full path it was
    /// built at.
    /// </summary>
    static GameObject Find(GameObject ui, string name) { return UITools.RecursiveSearch(ui.transform, name).gameObject; }

    /// <summary>Opens the happy-play screen built from the children it looks up (and the dialog it may open).</summary>
    static GameObject OpenHappyPlay()
    {
        // The dialog prefab goes in first because an entry still on cooldown opens a dialog
        // instead of the mode.
        StorePrefabs.DialogPrefab();
        GameObject p = Fixture.Prefab("UIPrefab/HappyPlay");
        p.AddComponent<HappyPlayUIController>().icon = new Sprite[2];
        Fixture.Child(p, "Left/Bar/Back");
        Fixture.Child(p, "Right");
        // Each mode gets an Enter button (Icon, then Free) and a Panel with its time and price
        // texts. Only the endless time text is spelled "WuJingTime", under "WujingPanel".
        foreach (string mode in new[] { "Wujing", "Mecha", "Jinbi" })
        {
            Fixture.Add<Image>(p, "Min/" + mode + "Enter/Icon");
            Fixture.Child(p, "Min/" + mode + "Enter/Free");
            Fixture.Add<Text>(p, "Min/" + mode + "Panel/" + (mode == "Wujing" ? "WuJing" : mode) + "Time");
            Fixture.Add<Text>(p, "Min/" + mode + "Panel/Cost/" + mode + "Price");
        }
        // Runs a tenth of a second so the screen's first frames pass before the tests search
        // whatever UIManager now reports as current.
        UIManager.Instance.OpenUI("HappyPlay");
        Engine.Run(0.1f);
        return UIManager.Instance.GetCurrentUI();
    }

    [Fact]
    public void EndlessIsEnteredFreeWithItsLevelTypeAndSceneAndStartsTheCooldown()
    {
        Fixture.Boot();
        Fixture.Menu();
        GameObject ui = OpenHappyPlay();
        // Child 1 is "Free", because Icon was made before it. It is shown because no
        // "WujingModeTime" is saved yet.
        Assert.True(Find(ui, "WujingEnter").transform.GetChild(1).gameObject.activeSelf);
        Fixture.Click(Find(ui, "WujingEnter"));
        Assert.Equal(LocalModel.LevelType.Wujing, LocalModel.Instance.levelType);
        Assert.True(PlayerPrefs.HasKey("WujingModeTime"));
        Assert.Equal(1, SaveDataManager.Instance.GetMissionData(1009).count);
        Assert.Equal("endless", LocalModel.Instance.SceneName);
        // A scene load takes effect only at the end of a frame, so a frame must run before the
        // active scene reads "Load".
        Engine.Run(0.1f);
        Assert.Equal("Load", SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.exceptions);
    }

    // The rule: open once the easy record's last level (the one the last pass unlocked) is past UnLockHappyPlay (1004).
    [Theory]
    [InlineData(1003, false)]
    [InlineData(1004, true)]
    public void HappyPlayOpensFromTheMenuOnlyAfterTheFourthLevel(uint passed, bool open)
    {
        MainUIController menu = Hub.Open();
        // Records levels 1002 through passed + 1, the last one being the level the last pass
        // unlocked. For 1003 that is 1002 to 1004; for 1004 it is 1002 to 1005.
        for (uint id = 1002; id <= passed + 1; id++) SaveDataManager.Instance.InitLevel(id, LocalModel.DifficultyMode.Easy);
        // The locked case answers with this dialog, and its Content text is checked below.
        StorePrefabs.DialogPrefab();
        Fixture.Click(Find(menu.gameObject, "HappyPlay"));
        GameObject ui = UIManager.Instance.GetCurrentUI();
        Assert.Equal(open ? "HappyPlay" : "Dialog", ui.name);
        if (!open) Assert.Equal("通过第四关后将自动解锁趣味玩法", Find(ui, "Content").GetComponent<Text>().text);
        Assert.Empty(Engine.exceptions);
    }

    // While a mode's cooldown runs, entry is a dialog that charges shop row 800108 (20 diamonds); a shortfall opens
    // the diamond package instead; once the cooldown has passed, the screen clears it and entry is free again.
    [Theory]
    [InlineData(60, 10, false)]
    [InlineData(60, 30, true)]
    [InlineData(7200, 0, true)]
    public void CooldownEntryCostsDiamondsUntilItHasPassed(int secondsAgo, int diamonds, bool enters)
    {
        Fixture.Boot();
        Fixture.Menu();
        // The start time is saved as a DateTime string. Comparing it later shows whether entry
        // wrote a fresh start.
        string started = DateTime.Now.AddSeconds(-secondsAgo).ToString();
        SaveDataManager.Instance.Save(started, "MechaModeTime");
        SaveDataManager.Instance.SaveItemData(new SaveDataManager.ItemData(40002, diamonds - Diamonds));
        GameObject ui = OpenHappyPlay();
        // Opening the screen keeps the key only while under an hour has passed. 7200 s ago is past
        // it, so the key is removed and MechaTime is hidden.
        Assert.Equal(secondsAgo < 3600, PlayerPrefs.HasKey("MechaModeTime"));
        Assert.Equal(secondsAgo < 3600, Find(ui, "MechaTime").activeSelf);
        // 60 s ago leaves 3600 − 60 = 3540 s, which shows as 00:59:00. A second ticking over gives
        // 00:58:59, so the pattern accepts both minutes.
        if (secondsAgo < 3600) Assert.Matches("^00:5[89]:..以后免费$", Find(ui, "MechaTime").GetComponent<Text>().text);
        Fixture.Click(Find(ui, "MechaEnter"));
        if (secondsAgo < 3600)
        {
            Engine.Run(0.1f);
            GameObject dialog = UIManager.Instance.GetCurrentUI();
            Assert.Equal("是否花费20钻石立即进入？", Find(dialog, "Content").GetComponent<Text>().text);
            // Buy charges the 20 diamonds. With only 10 held the entry fails, and the package
            // screen opens instead.
            Fixture.Click(Find(dialog, "Buy"));
        }
        Engine.Run(0.1f);
        Assert.Equal(enters ? "Load" : "GameLauncher", SceneManager.GetActiveScene().name);
        if (enters) Assert.Equal("bossfight", LocalModel.Instance.SceneName);
        else Assert.Equal(41u, UIManager.Instance.GetCurrentUI().GetComponent<UIArgs>().Args[0]);
        // Worked: 30 diamonds on cooldown enters and leaves 10. 10 diamonds stays at 10. 7200 s
        // ago enters free and 0 stays 0.
        Assert.Equal(diamonds - (enters && secondsAgo < 3600 ? 20 : 0), Diamonds);
        Assert.Equal(enters, PlayerPrefs.GetString("MechaModeTime") != started);
        // Checks that no path through the dialog or the entry leaves the game speed changed.
        Assert.Equal(1, Time.timeScale);
        Assert.Empty(Engine.exceptions);
    }

    /// <summary>The gold mode's ready screen (MPReady) and its mecha picker, with the children they look up.</summary>
    static void MPReadyPrefab()
    {
        GameObject p = Fixture.Prefab("UIPrefab/MPReady");
        // An empty list, so the screen finds a list of step icons even though no sprites are
        // loaded.
        p.AddComponent<MPReadyController>().stepIcons = new System.Collections.Generic.List<Sprite>();
        foreach (string n in new[] { "Back", "EquipMecha", "Start", "Package" }) Fixture.Child(p, "Main/" + n);
        foreach (string n in new[] { "PackageIcon", "PackageTag", "MapSkillIcon" }) Fixture.Add<Image>(p, "Main/" + n);
        foreach (string n in new[] { "IncomeContainer", "PropContainer" })
        {
            Fixture.Add<GridLayoutGroup>(p, "Main/" + n);
            Fixture.Add<Image>(p, "Main/" + n + "/Item/Icon");
            Fixture.Add<Text>(p, "Main/" + n + "/Item/Count");
            Fixture.Child(p, "Main/" + n + "/Item/Buy");
        }
        Fixture.Add<Text>(p, "Rank");
        Fixture.Add<Image>(p, "Step");
        Fixture.Child(p, "Plane");
        Fixture.Child(p, "Tips");
        // The map-skill switch starts inactive, as the screen holds it before it is opened.
        Fixture.Child(p, "MapSkillSwitch").SetActive(false);
        Fixture.Child(p, "MapSkillSwitch").AddComponent<MapSkillSwitchView>();
        // Three mecha stands, one per slot of LocalModel.MechaArray.
        for (int i = 0; i < 3; i++) Fixture.Child(p, "3DMode/Container/" + i + "/Base");
        // The picker starts hidden; the EquipMecha tap on the ready screen opens it.
        GameObject sw = Fixture.Child(p, "MechaSwitch");
        sw.SetActive(false);
        sw.AddComponent<MoreMechaSwitch>();
        foreach (string n in new[] { "Back", "EquipMecha", "EquipMechaMask" }) Fixture.Child(sw, n);
        // A single Cell template. The picker fills it per mecha, and the test later finds a cell
        // named "4001".
        GameObject cell = Fixture.Child(sw, "MechaIconContainer/Cell");
        cell.AddComponent<ButtonScale>();
        foreach (string n in new[] { "Icon", "Frame" }) Fixture.Add<Image>(cell, n);
        Fixture.Add<Text>(cell, "Level");
        for (int i = 0; i < 3; i++) { Fixture.Child(sw, "MechaContainer/" + i + "/Bg"); Fixture.Add<Image>(sw, "MechaContainer/" + i + "/Icon"); }
    }

    [Fact]
    public void GoldModeIsEnteredFromItsReadyScreenWithTheChosenMecha()
    {
        Hub.Open();
        MPReadyPrefab();
        GameObject happy = OpenHappyPlay();
        // The gold entry sets the level type and level 8001 and opens MPReady. It does not load a
        // scene.
        Fixture.Click(Find(happy, "JinbiEnter"));
        Assert.Equal(LocalModel.LevelType.GoldLevel, LocalModel.Instance.levelType);
        Assert.Equal(8001u, LocalModel.Instance.LevelID);
        GameObject ready = UIManager.Instance.GetCurrentUI();
        Engine.Run(0.1f);
        Fixture.Click(Find(ready, "EquipMecha"));
        GameObject sw = Find(ready, "MechaSwitch");
        Engine.Run(0.1f);
        // Selecting 4001 and confirming fills the third of three slots, leaving the first two at
        // 0. The choice is saved as "4001/0|".
        Fixture.Click(Find(sw, "4001"));
        Fixture.Click(Find(sw, "EquipMecha"));
        Assert.Equal("4001/0|", PlayerPrefs.GetString("MorePlayer"));
        Assert.Equal(new uint[] { 0, 0, 4001 }, LocalModel.Instance.MechaArray);
        // Start saves the gold mode's cooldown key and names the "Gold" scene. The load follows
        // after a frame.
        Fixture.Click(Find(ready, "Start"));
        Assert.True(PlayerPrefs.HasKey("JinbiModeTime"));
        Assert.Equal("Gold", LocalModel.Instance.SceneName);
        Engine.Run(0.1f);
        Assert.Equal("Load", SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.exceptions);
    }

    /// <summary>A battle scene as far as the modes' own scripts reach: toolkit managers with one wave, the HUD and
    /// the player (hosts only), the mode's canvas and its start countdown.</summary>
    static GameObject ModeScene(ResourceManager[] rm)
    {
        // rm is an out slot: ModeScene returns the UI root and hands the ResourceManager back
        // through rm[0] for the gold checks.
        GameObject battle = new GameObject("Battle");
        battle.AddComponent<GameControl>();
        rm[0] = battle.AddComponent<ResourceManager>();
        battle.AddComponent<SpawnManager>().waveList.Add(new Wave());
        GameObject hud = Fixture.Child(battle, "HUD");
        hud.SetActive(false);
        // The HUD and player singletons are set by hand, since their objects are inactive and only
        // host the mode's lookups.
        BaseSingleton<BattleUIHUD>.Instance = hud.AddComponent<BattleUIHUD>();
        Fixture.Child(hud, "MechaHeadGrid");
        Fixture.Child(hud, "NextWaveTag");
        GameObject player = Fixture.Child(battle, "Player");
        player.SetActive(false);
        BaseSingleton<PlayerController>.Instance = player.AddComponent<PlayerController>();
        Fixture.Child(player, "Mode");
        Fixture.Child(player, "shadow");
        // The UI root carries the timer, the main and function canvases and the countdown, and
        // BossGame is added to it by the test.
        GameObject ui = new GameObject("UIRoot");
        Fixture.Add<Text>(ui, "GoldTimer/BossTimer");
        Fixture.Child(ui, "GoldTimer").SetActive(false);
        Fixture.Child(ui, "CanvasMain/AllUI");
        Fixture.Child(ui, "CanvasMain/FunctionUI").SetActive(false);
        Fixture.Add<Text>(ui, "CanvasMain/Countdown/Number");
        Fixture.Child(ui, "CanvasMain/Countdown/BossGameTips").SetActive(false);
        return ui;
    }

    // The countdown starts the boss level; the timer pays 10 build gold a second and wins when MechaLevelTime (180 s)
    // runs out; the rewind prop pauses it for 3.5 s, and a second one within the pause moves the resume on: one timer
    // runs, goes on from where it stopped, and wins once. Before the timer has started there is nothing to pause.
    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    public void BossLevelStartsAfterTheCountdownPaysEachSecondAndIsWonWhenTheTimeRunsOut(int rewinds)
    {
        Fixture.Boot();
        // The boss level type is set before the scene is built so that BossGame sees it.
        LocalModel.Instance.levelType = LocalModel.LevelType.MechaLevel;
        var rm = new ResourceManager[1];
        GameObject ui = ModeScene(rm);
        ui.AddComponent<BossGame>();
        Find(ui, "Countdown").AddComponent<HeartBeatAnimation>();
        // 9.5 s into the countdown the game has not started, and a rewind sent now is the one
        // there is nothing to pause.
        Engine.Run(9.5f);
        Assert.False(GameControl.IsGameStarted());
        GlobalEvent.DispatchMechaLevelPropTwo();
        // The countdown layout holds after that early rewind: tips, function bar and timer shown;
        // main UI, portraits and the player's Mode child hidden.
        Assert.True(Find(ui, "BossGameTips").activeSelf && Find(ui, "FunctionUI").activeSelf && Find(ui, "GoldTimer").activeSelf);
        Assert.False(Find(ui, "AllUI").activeSelf || BattleUIHUD.Instance.transform.FindChild("MechaHeadGrid").gameObject.activeSelf);
        Assert.False(PlayerController.Instance.transform.FindChild("Mode").gameObject.activeSelf);
        // By 12.5 s the countdown has ended, the game has started and the main UI is back.
        Engine.Run(3);
        Assert.True(GameControl.IsGameStarted() && Find(ui, "AllUI").activeSelf);
        Assert.False(Find(ui, "Countdown").activeSelf);
        Engine.Run(10);
        // 10 s at 10 gold a second gives 100 at most. The lower bound of 80 allows for frame
        // timing.
        Assert.InRange(rm[0].rscList[0], 80, 100);
        int gold = rm[0].rscList[0], wins = 0;
        // Counts OnGameOver calls, to prove a single timer wins a single time.
        Action<bool> over = win => wins++;
        GlobalEvent.OnGameOver += over;
        // For rewinds = 2: rewind, run 1 s, rewind again inside the 3.5 s pause, then run 3 s. For
        // rewinds = 1: rewind, then run 3 s. Gold must not move during either.
        for (int i = 0; i < rewinds; i++)
        {
            GlobalEvent.DispatchMechaLevelPropTwo();
            Engine.Run(i + 1 < rewinds ? 1 : 3);
        }
        Assert.Equal(gold, rm[0].rscList[0]);
        // The extra half second ends the pause. One rewind gives 3 + 0.5 = 3.5 s; two give 1 + 3 +
        // 0.5, which is 3.5 s after the second.
        if (rewinds > 0) Engine.Run(0.5f);
        // 10 s ran before the rewinds, and 168 more bring the timer to 178 s of its 180. The game
        // is not over, and the timer reads "00/0…".
        Engine.Run(168);
        Assert.False(GameControl.IsGameOver());
        Assert.StartsWith("00/0", Find(ui, "BossTimer").GetComponent<Text>().text);
        // Three more seconds pass 180 s, so the level is won.
        Engine.Run(3);
        Assert.True(GameControl.IsGameOver());
        Engine.Run(2);
        GlobalEvent.OnGameOver -= over;
        Assert.Equal(1, wins);
        // 180 s × 10 = 1800 gold. The range allows for frames at either end.
        Assert.InRange(rm[0].rscList[0], 1700, 1800);
        Assert.Empty(Engine.exceptions);
    }

    // A mode's retry after its battle is offered at the same price while its cooldown key is saved.
    [Fact]
    public void RetryingAModeBattleCostsTheEntryPrice()
    {
        Fixture.Boot();
        Fixture.Menu();
        StorePrefabs.DialogPrefab();
        LocalModel.Instance.levelType = LocalModel.LevelType.Wujing;
        // Five minutes ago is inside the cooldown, so the retry goes through the paid dialog.
        SaveDataManager.Instance.Save(DateTime.Now.AddMinutes(-5).ToString(), "WujingModeTime");
        SaveDataManager.Instance.SaveItemData(new SaveDataManager.ItemData(40002, 25 - Diamonds));
        GameObject hud = new GameObject("HUD");
        hud.SetActive(false);
        bool restarted = false;
        hud.AddComponent<BattleUIHUD>().RestartHappyPlay(() => restarted = true);
        Engine.Run(0.1f);
        Fixture.Click(Find(UIManager.Instance.GetCurrentUI(), "Buy"));
        Assert.True(restarted);
        // Worked: 25 − 20 = 5, and the dialog closes, leaving no UI open.
        Assert.Equal(5, Diamonds);
        Assert.Equal(0, UIManager.Instance.GetUICount());
        Assert.Empty(Engine.exceptions);
    }

    // Endless: past the level's waves come its rounds again, each with the creeps' HP raised, until the life runs
    // out; the loss shows the happy-play settlement (no level record) whose menu button returns to this screen.
    [Fact]
    public void EndlessGoesPastItsWavesAndItsLossShowsTheSettlement()
    {
        BattleTests.Boot();
        LocalModel.Instance.levelType = LocalModel.LevelType.Wujing;
        // One wave whose single creep is built with 100. Past the level's waves it comes back
        // raised.
        BattleUIHUD hud = BattleTests.Level(2, BattleTests.Wave(3, BattleTests.Sub(BattleTests.Creep("101", 100, 8), 1, false)));
        Fixture.Click(hud.nextWave);
        BattleTests.RunUntil(() => SpawnManager.GetCurrentWaveID() == 1 && BattleTests.Creeps().Length == 1, 5);
        // Worked: the creep built with 100 returns at 200 on wave ID 1.
        Assert.Equal(200, BattleTests.Creeps()[0].HP);
        BattleTests.RunUntil(() => GameControl.IsGameOver(), 5);
        Assert.Equal(0, GameControl.GetPlayerLife());
        BattleTests.RunUntil(() => hud.happyPlayEnds.gameObject.activeSelf, 5);
        Assert.False(hud.loseOver.gameObject.activeSelf);
        Engine.Run(4);
        // Happy-play battles leave no level record, so level 1002 has none.
        Assert.Null(BattleTests.Record(1002));
        Fixture.Click(Find(hud.happyPlayEnds.gameObject, "MainMenu"));
        // One frame applies the scene load requested by MainMenu.
        Engine.Frame(Engine.frameTime);
        Assert.Equal("HappyPlay", LocalModel.Instance.NavigationUIName);
        Assert.Equal("MainTown", SceneManager.GetActiveScene().name);
        LocalModel.Instance.NavigationUIName = null;
        Assert.Empty(Engine.exceptions);
    }

    /// <summary>Gold level 8001 with these mechas in their slots (0 for an empty one) and its countdown.</summary>
    static LocalModel GoldLevel(params uint[] mechas)
    {
        BattleTests.Boot();
        LocalModel m = LocalModel.Instance;
        m.levelType = LocalModel.LevelType.GoldLevel;
        m.LevelID = 8001;
        // Slots hold mecha IDs, with 0 for empty. The countdown with its HeartBeatAnimation is
        // what starts the waves.
        m.MechaArray = mechas;
        Fixture.Add<Text>(BattleTests.root, "Countdown/Number").transform.parent.gameObject.AddComponent<HeartBeatAnimation>();
        return m;
    }

    // Gold: the chosen mechas are brought in, the countdown starts the waves; when the base falls the tally pays
    // GoldValue (10) a kill, and the settlement saves the battle's gold and the level's drop (1000 gold).
    [Fact]
    public void GoldLevelPaysItsKillsAndEndsInItsSettlement()
    {
        // Only the third slot is filled, so PlayerList[2] is the controlled player and its mecha
        // is the HUD's portrait.
        LocalModel m = GoldLevel(0, 0, 6030);
        GameObject grunt = BattleTests.Creep("101", 100, 2), runner = BattleTests.Creep("101", 100, 4);
        BattleUIHUD hud = BattleTests.Level(1, BattleTests.Wave(8, BattleTests.Sub(grunt, 2)), BattleTests.Wave(8, BattleTests.Sub(runner, 1, false)));
        GameObject tally = hud.getGoldAnim = new GameObject("GetGold");
        tally.SetActive(false);
        tally.transform.SetParent(hud.transform.parent, false);
        foreach (string n in new[] { "KillCount", "TotalCount", "GoldValue" }) Fixture.Add<Text>(tally, n);
        for (int i = 1; i <= 5; i++) Fixture.Child(tally, i.ToString());
        tally.AddComponent<GetGoldAnimation>();
        int gold = SaveDataManager.Instance.GetItemData(40001).itemCount;
        BattleTests.RunUntil(() => GameControl.IsGameStarted(), 15);
        Assert.Same(m.PlayerList[2], PlayerController.Instance);
        Assert.Equal(6030u, hud.mechaDie.mechaDef.ID);
        BattleTests.RunUntil(() => GameControl.IsGameOver(), 30);
        Assert.Equal(2, hud.totalCreepCount);
        BattleTests.RunUntil(() => hud.happyPlayEnds.gameObject.activeSelf, 10);
        Assert.False(hud.loseOver.gameObject.activeSelf);
        Engine.Run(4);
        // Worked: 2 kills × GoldValue 10 = 20, plus the battle's TotalGold, plus the 1000-gold
        // drop, added to the gold held before.
        Assert.Equal(gold + hud.TotalGold + 20 + 1000, SaveDataManager.Instance.GetItemData(40001).itemCount);
        Assert.Null(BattleTests.Record(8001));
        Assert.Empty(Engine.exceptions);
    }

    // Gold with two mechas and an empty slot between them: each mecha gets its own portrait's health bar, the waves'
    // HP is raised once for the difficulty (Hard, 2x), and one mecha's revival leaves the other's portrait dead:
    // masked, and its tap offers the paid revive.
    [Fact]
    public void GoldLevelsMechasKeepTheirOwnPortraitsAndTheWavesAreRaisedOnce()
    {
        // Slots 0 and 2 are filled with 1 empty between them, on Hard difficulty.
        LocalModel m = GoldLevel(6030, 0, 6010);
        m.DifficultyModeType = LocalModel.DifficultyMode.Hard;
        BattleUIHUD hud = BattleTests.Level(5, BattleTests.Wave(30, BattleTests.Sub(BattleTests.Creep("101", 100, 0.1f), 1, false)));
        // Two portrait textures, one for each filled slot.
        hud.mechaDie.texttureSum = new Texture[] { new RenderTexture(), new RenderTexture() };
        Fixture.Add<Slider>(hud.mechaDie.gameObject, "Health");
        BattleTests.RunUntil(() => GameControl.IsGameStarted() && BattleTests.Creeps().Length == 1, 20);
        PlayerController first = m.PlayerList[0], last = m.PlayerList[2];
        // Single finds each mecha's portrait by ID and throws if none or two match, so it also
        // checks there is exactly one per mecha.
        Func<PlayerController, GameObject> head = p => UnityEngine.Object.FindObjectsOfType<BattleMechaHead>().Single(h => h.mechaDef.ID == p.data.def.ID).gameObject;
        Assert.Same(head(first).GetComponentInChildren<Slider>(), first.headSlider);
        Assert.Same(head(last).GetComponentInChildren<Slider>(), last.headSlider);
        // Worked: 100 doubled once for Hard gives 200, not 400.
        Assert.Equal(200, BattleTests.Creeps()[0].HP);
        // The first dies 5 s before the last, so its revival comes while the last is still dead.
        first.MechaDie();
        Engine.Run(5);
        last.MechaDie();
        BattleTests.RunUntil(() => !first.isDie, 25);
        Assert.True(last.isDie);
        Assert.True(Find(head(last), "CoolingMask").activeSelf);
        Fixture.Click(head(last));
        Engine.Run(0.1f);
        Assert.Equal("Dialog", UIManager.Instance.GetCurrentUI().name);
        Assert.Empty(Engine.exceptions);
    }
}
