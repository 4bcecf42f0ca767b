using System;
using TDTK;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class HappyPlayTests
{
    static int Diamonds { get { return SaveDataManager.Instance.GetItemData(40002).itemCount; } }

    static GameObject Find(GameObject ui, string name) { return UITools.RecursiveSearch(ui.transform, name).gameObject; }

    /// <summary>The confirm dialog with the children Dialog looks up.</summary>
    static void DialogPrefab()
    {
        GameObject d = Fixture.Prefab("UIPrefab/Dialog");
        d.AddComponent<Dialog>();
        Fixture.Add<Text>(d, "Active/Content");
        Fixture.Child(d, "Active/Buy");
        Fixture.Child(d, "Active/Close");
    }

    /// <summary>Opens the happy-play screen built from the children it looks up (and the dialog it may open).</summary>
    static GameObject OpenHappyPlay()
    {
        DialogPrefab();
        GameObject p = Fixture.Prefab("UIPrefab/HappyPlay");
        p.AddComponent<HappyPlayUIController>().icon = new Sprite[2];
        Fixture.Child(p, "Left/Bar/Back");
        Fixture.Child(p, "Right");
        foreach (string mode in new[] { "Wujing", "Mecha", "Jinbi" })
        {
            Fixture.Add<Image>(p, "Min/" + mode + "Enter/Icon");
            Fixture.Child(p, "Min/" + mode + "Enter/Free");
            Fixture.Add<Text>(p, "Min/" + mode + "Panel/" + (mode == "Wujing" ? "WuJing" : mode) + "Time");
            Fixture.Add<Text>(p, "Min/" + mode + "Panel/Cost/" + mode + "Price");
        }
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
        Assert.True(Find(ui, "WujingEnter").transform.GetChild(1).gameObject.activeSelf);
        Fixture.Click(Find(ui, "WujingEnter"));
        Assert.Equal(LocalModel.LevelType.Wujing, LocalModel.Instance.levelType);
        Assert.True(PlayerPrefs.HasKey("WujingModeTime"));
        Assert.Equal(1, SaveDataManager.Instance.GetMissionData(1009).count);
        Assert.Equal("endless", LocalModel.Instance.SceneName);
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
        for (uint id = 1002; id <= passed + 1; id++) SaveDataManager.Instance.InitLevel(id, LocalModel.DifficultyMode.Easy);
        DialogPrefab();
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
        string started = DateTime.Now.AddSeconds(-secondsAgo).ToString();
        SaveDataManager.Instance.Save(started, "MechaModeTime");
        SaveDataManager.Instance.SaveItemData(new SaveDataManager.ItemData(40002, diamonds - Diamonds));
        GameObject ui = OpenHappyPlay();
        Assert.Equal(secondsAgo < 3600, PlayerPrefs.HasKey("MechaModeTime"));
        Assert.Equal(secondsAgo < 3600, Find(ui, "MechaTime").activeSelf);
        if (secondsAgo < 3600) Assert.Matches("^00:5[89]:..以后免费$", Find(ui, "MechaTime").GetComponent<Text>().text);
        Fixture.Click(Find(ui, "MechaEnter"));
        if (secondsAgo < 3600)
        {
            Engine.Run(0.1f);
            GameObject dialog = UIManager.Instance.GetCurrentUI();
            Assert.Equal("是否花费20钻石立即进入？", Find(dialog, "Content").GetComponent<Text>().text);
            Fixture.Click(Find(dialog, "Buy"));
        }
        Engine.Run(0.1f);
        Assert.Equal(enters ? "Load" : "GameLauncher", SceneManager.GetActiveScene().name);
        if (enters) Assert.Equal("bossfight", LocalModel.Instance.SceneName);
        else Assert.Equal(41u, UIManager.Instance.GetCurrentUI().GetComponent<UIArgs>().Args[0]);
        Assert.Equal(diamonds - (enters && secondsAgo < 3600 ? 20 : 0), Diamonds);
        Assert.Equal(enters, PlayerPrefs.GetString("MechaModeTime") != started);
        Assert.Equal(1, Time.timeScale);
        Assert.Empty(Engine.exceptions);
    }

    /// <summary>The gold mode's ready screen (MPReady) and its mecha picker, with the children they look up.</summary>
    static void MPReadyPrefab()
    {
        GameObject p = Fixture.Prefab("UIPrefab/MPReady");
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
        Fixture.Child(p, "MapSkillSwitch").SetActive(false);
        Fixture.Child(p, "MapSkillSwitch").AddComponent<MapSkillSwitchView>();
        for (int i = 0; i < 3; i++) Fixture.Child(p, "3DMode/Container/" + i + "/Base");
        GameObject sw = Fixture.Child(p, "MechaSwitch");
        sw.SetActive(false);
        sw.AddComponent<MoreMechaSwitch>();
        foreach (string n in new[] { "Back", "EquipMecha", "EquipMechaMask" }) Fixture.Child(sw, n);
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
        Fixture.Click(Find(happy, "JinbiEnter"));
        Assert.Equal(LocalModel.LevelType.GoldLevel, LocalModel.Instance.levelType);
        Assert.Equal(8001u, LocalModel.Instance.LevelID);
        GameObject ready = UIManager.Instance.GetCurrentUI();
        Engine.Run(0.1f);
        Fixture.Click(Find(ready, "EquipMecha"));
        GameObject sw = Find(ready, "MechaSwitch");
        Engine.Run(0.1f);
        Fixture.Click(Find(sw, "4001"));
        Fixture.Click(Find(sw, "EquipMecha"));
        Assert.Equal("4001/0|", PlayerPrefs.GetString("MorePlayer"));
        Assert.Equal(new uint[] { 0, 0, 4001 }, LocalModel.Instance.MechaArray);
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
        GameObject battle = new GameObject("Battle");
        battle.AddComponent<GameControl>();
        rm[0] = battle.AddComponent<ResourceManager>();
        battle.AddComponent<SpawnManager>().waveList.Add(new Wave());
        GameObject hud = Fixture.Child(battle, "HUD");
        hud.SetActive(false);
        BaseSingleton<BattleUIHUD>.Instance = hud.AddComponent<BattleUIHUD>();
        Fixture.Child(hud, "MechaHeadGrid");
        Fixture.Child(hud, "NextWaveTag");
        GameObject player = Fixture.Child(battle, "Player");
        player.SetActive(false);
        BaseSingleton<PlayerController>.Instance = player.AddComponent<PlayerController>();
        Fixture.Child(player, "Mode");
        Fixture.Child(player, "shadow");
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
    // runs out; the rewind prop stops it and starts it afresh 3.5 s later.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void BossLevelStartsAfterTheCountdownPaysEachSecondAndIsWonWhenTheTimeRunsOut(bool rewind)
    {
        Fixture.Boot();
        LocalModel.Instance.levelType = LocalModel.LevelType.MechaLevel;
        var rm = new ResourceManager[1];
        GameObject ui = ModeScene(rm);
        ui.AddComponent<BossGame>();
        Find(ui, "Countdown").AddComponent<HeartBeatAnimation>();
        Engine.Run(9.5f);
        Assert.False(GameControl.IsGameStarted());
        Assert.True(Find(ui, "BossGameTips").activeSelf && Find(ui, "FunctionUI").activeSelf && Find(ui, "GoldTimer").activeSelf);
        Assert.False(Find(ui, "AllUI").activeSelf || BattleUIHUD.Instance.transform.FindChild("MechaHeadGrid").gameObject.activeSelf);
        Assert.False(PlayerController.Instance.transform.FindChild("Mode").gameObject.activeSelf);
        Engine.Run(3);
        Assert.True(GameControl.IsGameStarted() && Find(ui, "AllUI").activeSelf);
        Assert.False(Find(ui, "Countdown").activeSelf);
        Engine.Run(10);
        Assert.InRange(rm[0].rscList[0], 80, 100);
        if (rewind)
        {
            GlobalEvent.DispatchMechaLevelPropTwo();
            Engine.Run(3);
            Assert.InRange(rm[0].rscList[0], 80, 100);
            Engine.Run(0.5f);
        }
        Engine.Run(rewind ? 178 : 168);
        Assert.False(GameControl.IsGameOver());
        Assert.StartsWith("00/0", Find(ui, "BossTimer").GetComponent<Text>().text);
        Engine.Run(3);
        Assert.True(GameControl.IsGameOver());
        Assert.Empty(Engine.exceptions);
    }

    // A mode's retry after its battle is offered at the same price while its cooldown key is saved.
    [Fact]
    public void RetryingAModeBattleCostsTheEntryPrice()
    {
        Fixture.Boot();
        Fixture.Menu();
        DialogPrefab();
        LocalModel.Instance.levelType = LocalModel.LevelType.Wujing;
        SaveDataManager.Instance.Save(DateTime.Now.AddMinutes(-5).ToString(), "WujingModeTime");
        SaveDataManager.Instance.SaveItemData(new SaveDataManager.ItemData(40002, 25 - Diamonds));
        GameObject hud = new GameObject("HUD");
        hud.SetActive(false);
        bool restarted = false;
        hud.AddComponent<BattleUIHUD>().RestartHappyPlay(() => restarted = true);
        Engine.Run(0.1f);
        Fixture.Click(Find(UIManager.Instance.GetCurrentUI(), "Buy"));
        Assert.True(restarted);
        Assert.Equal(5, Diamonds);
        Assert.Equal(0, UIManager.Instance.GetUICount());
        Assert.Empty(Engine.exceptions);
    }
}
