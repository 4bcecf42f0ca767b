/*
 * Tests the main menu through Hub. Hub boots the managers, seeds PlayerPrefs with the guide index,
 * gold, diamonds and an optional mecha list, builds the menu, audio and tip prefabs as assets, and
 * returns the instantiated MainUIController after a short engine run. Each test then clicks
 * through Fixture, advances time with Engine.Run and reads results back from PlayerPrefs strings,
 * SaveDataManager item and mission counts, and the visible UI text. The drag test works alone:
 * after Fixture.Fresh it builds a bare DragMechaC without the menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The menu scene as the mecha, tower and map-skill screens need it: the booted managers, the UI root
/// (named Canvas, where tips go), the audio player and the main menu with the children MainUIController,
/// MechaHead and PlayerInfoBar look up. The menu is a scene object: built as an asset, then instantiated.</summary>
static class Hub
{
    public static Image I(GameObject root, string path) { return Fixture.Add<Image>(root, path); }
    public static Text T(GameObject root, string path) { return Fixture.Add<Text>(root, path); }
    public static GameObject C(GameObject root, string path) { return Fixture.Child(root, path); }

    /// <summary>
    /// PlayerPrefs are written after Fixture.Boot and before the menu is instantiated, so the menu
    /// reads the seeded gold, diamonds and mecha list when it starts; a null mechas leaves the
    /// MechaData key untouched.
    /// </summary>
    public static MainUIController Open(int gold = 0, int diamond = 0, string mechas = null)
    {
        Fixture.Boot();
        PlayerPrefs.SetInt("GuideIndex", 999);
        PlayerPrefs.SetFloat("Gold", gold);
        PlayerPrefs.SetFloat("Diamond", diamond);
        if (mechas != null) PlayerPrefs.SetString("MechaData", mechas);
        LocalModel.Instance.LevelID = 1001;
        Fixture.Menu().gameObject.name = "Canvas";
        var tip = Fixture.Prefab("UIPrefab/OkBuyTip");
        tip.AddComponent<OkBuyTip>().icons = new Sprite[0];
        I(tip, "Icon");
        // Each of the six mecha codes gets an Animator on its UI prefab; the carousel test expects
        // the first code, BLZB, as the selected object once the list wraps.
        foreach (string code in new[] { "BLZB", "PTZB", "CMZB", "XCZB", "XGZB", "MTZB" })
            Fixture.Prefab("UI/Mecha/" + code).AddComponent<Animator>();

        var a = Fixture.Prefab("Scene/Audio");
        var audio = a.AddComponent<AudioManager>();
        audio.background = Fixture.Add<AudioSource>(a, "Bg");
        audio.sound = Fixture.Add<AudioSource>(a, "Sound");
        audio.backgroundClips = new[] { new AudioClip { name = "bgmain" } };
        audio.soundClips = new AudioClip[0];
        audio.background.clip = audio.backgroundClips[0];
        // The player is configured on the asset and then copied into the scene, so every field
        // above must be set before this call.
        Object.Instantiate(a);

        // Every child the controllers look up is added to this asset before the single Instantiate
        // at the end; a child added after that call would be missing from the returned copy.
        var m = Fixture.Prefab("Scene/MainUI");
        var main = m.AddComponent<MainUIController>();
        foreach (string n in new[] { "Mecha", "LevelMode", "Tower", "Skill", "Task", "HappyPlay", "Sign", "Shop", "Picture", "Box", "Package1", "Package2" })
            I(m, n);
        // Red-dot children under the three entrances whose badges the red-dot test checks.
        foreach (string n in new[] { "Mecha", "Tower", "Skill" }) C(m, n + "/Red");
        main.root = C(m, "Root").transform;
        foreach (string n in new[] { "MechaPoint", "LastPoint", "NextPoint", "eff_taji_max", "eff_taji01" }) C(m, "Root/" + n);
        main.upgradeEff = Fixture.Add<ParticleSystem>(m, "UpgradeEff");
        main.icons = new Sprite[0];
        I(m, "LeftArrow");
        I(m, "RightArrow");
        // Each price text gets its own Icon child, at Bottom/<name>/Icon.
        foreach (string n in new[] { "LevelUpPrice", "LevelMaxPrice", "BuyPrice" }) { T(m, "Bottom/" + n); I(m, "Bottom/" + n + "/Icon"); }
        foreach (string n in new[] { "LevelUp", "LevelMax" }) { I(m, "Bottom/" + n); I(m, "Bottom/" + n + "/Icon"); }
        I(m, "Bottom/LevelStar");
        I(m, "Bottom/Buy");
        C(m, "Bottom/Max");
        I(m, "Bottom/Data/0/Icon");
        T(m, "Bottom/Data/0/Count");
        I(m, "zuanShiPackage");
        C(m, "MaxBan");
        var top = C(m, "TopLeft");
        top.AddComponent<MechaHead>();
        I(top, "MechaName");
        I(top, "Head/HeadIcon");
        C(top, "Head/Red");
        T(top, "Badge/Level");
        var bar = C(m, "PlayerInfo");
        bar.AddComponent<PlayerInfoBar>();
        foreach (string n in new[] { "EnergyValue", "GoldValue", "DiamondValue" }) T(bar, n);
        foreach (string n in new[] { "GoldAdd", "DiamondAdd", "EnergyAdd" }) C(bar, n);
        // main is reassigned to the copy's controller; the component added to the asset above is
        // never the one returned.
        main = Object.Instantiate(m).GetComponent<MainUIController>();
        // The 0.1 s run lets the copy start, so GoldValue and the other texts are filled in before
        // the caller asserts.
        Engine.Run(0.1f);
        return main;
    }

    /// <summary>
    /// Searches the whole subtree by name, so tests can name a child like LevelUp without its
    /// Bottom/ path.
    /// </summary>
    public static GameObject Find(MonoBehaviour ui, string name) { return UITools.RecursiveSearch(ui.transform, name).gameObject; }
    /// <summary>
    /// Items 40001 and 40002 are the gold and diamond counts that Hub.Open seeded through
    /// PlayerPrefs.
    /// </summary>
    public static int Gold() { return SaveDataManager.Instance.GetItemData(40001).itemCount; }
    public static int Diamond() { return SaveDataManager.Instance.GetItemData(40002).itemCount; }
    public static int Mission(SaveDataManager.MissionCategory m)
    {
        var data = SaveDataManager.Instance.GetMissionData((uint)m);
        // Gives 0 when no mission of that category has been recorded yet.
        return data == null ? 0 : data.count;
    }
}

public class MainMenuTests
{
    [Fact]
    public void EntrancesOpenTheirScreensAndTheShownMechaLevelsUp()
    {
        MainUIController main = Hub.Open(gold: 1000);
        Assert.Empty(Engine.exceptions);
        main.SwitchMecha(3);
        Assert.Equal(4001u, main.SelectData.selectMecha.ID);
        Assert.Equal("1000", Hub.Find(main, "GoldValue").GetComponent<Text>().text);

        // One LevelUp costs 200 of the 1000 gold: the saved entry goes from id 4001 to 4002, one
        // level-up mission is counted, and both the Level badge and GoldValue update.
        Fixture.Click(Hub.Find(main, "LevelUp"));
        Assert.Equal(800, Hub.Gold());
        Assert.Equal("4002/1", PlayerPrefs.GetString("MechaData"));
        Assert.Equal(1, Hub.Mission(SaveDataManager.MissionCategory.UpLevelMechaCount));
        Assert.Equal("2", Hub.Find(main, "Level").GetComponent<Text>().text);
        Assert.Equal("800", Hub.Find(main, "GoldValue").GetComponent<Text>().text);

        // While the Tower screen is open the MaxBan cover is active, and closing the screen clears
        // it.
        Fixture.Click(Hub.Find(main, "Tower"));
        Assert.Equal("Tower", UIManager.Instance.GetCurrentUI().name);
        Assert.True(Hub.Find(main, "MaxBan").activeSelf);
        UIManager.Instance.CloseUI();
        Assert.False(Hub.Find(main, "MaxBan").activeSelf);
        Fixture.Click(Hub.Find(main, "Head"));
        Assert.Equal("MechaLevel", UIManager.Instance.GetCurrentUI().name);
        Assert.Empty(Engine.exceptions);
    }

    static bool Shown(MainUIController main, string name) { return Hub.Find(main, name).activeSelf; }

    [Fact]
    public void TheCarouselWrapsAndTheShownMechaIsStarredUpAndBought()
    {
        MainUIController main = Hub.Open(diamond: 1000, mechas: "4010/1");
        PlayerPrefs.SetString("BagData", "50001|5/50002|5");
        main.SwitchMecha(3);
        Assert.True(Shown(main, "LevelStar"));
        Assert.False(Shown(main, "LevelUp"));
        // With the saved 4010/1, LevelStar replaces LevelUp; one star-up spends all five 50001 and
        // all five 50002 and rewrites the entry as 4010/2.
        Fixture.Click(Hub.Find(main, "LevelStar"));
        Assert.Equal("4010/2", PlayerPrefs.GetString("MechaData"));
        Assert.Equal("50001|0/50002|0", PlayerPrefs.GetString("BagData"));
        Assert.True(Shown(main, "LevelUp"));

        // The 0.6 s run lets the move finish; the next entry is the unowned 5001 at 1000 diamonds,
        // and buying it appends 5001/1 to the saved list.
        Fixture.Click(Hub.Find(main, "RightArrow"));
        Engine.Run(0.6f);
        Assert.Equal(5001u, main.SelectData.selectMecha.ID);
        Assert.True(Shown(main, "Buy"));
        Assert.Equal("1000", Hub.Find(main, "BuyPrice").GetComponent<Text>().text);
        Fixture.Click(Hub.Find(main, "Buy"));
        Assert.Equal(0, Hub.Diamond());
        Assert.Equal("4010/2|5001/1", PlayerPrefs.GetString("MechaData"));
        Assert.True(Shown(main, "LevelUp"));

        // Two more right turns pass the end of the list and bring the index back to 0.
        Fixture.Click(Hub.Find(main, "RightArrow"));
        Engine.Run(0.6f);
        Fixture.Click(Hub.Find(main, "RightArrow"));
        Engine.Run(0.6f);
        Assert.Equal(0, main.SelectData.index);
        Assert.Equal("BLZB", main.select.name);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void RedDotsFollowTheSavedGoldAndAPendingScreenOpensOnReturn()
    {
        // A NavigationUIName set before Open makes the menu open that screen on start and then
        // clear the name.
        LocalModel.Instance.NavigationUIName = "LevelMode";
        MainUIController main = Hub.Open(mechas: "4010/1");
        Assert.Equal("LevelMode", UIManager.Instance.GetCurrentUI().name);
        Assert.Null(LocalModel.Instance.NavigationUIName);
        // With no gold and no bag items, no entrance shows its red dot.
        foreach (string n in new[] { "Mecha/Red", "Tower/Red", "Skill/Red" }) Assert.False(main.transform.Find(n).gameObject.activeSelf);

        SaveDataManager.Instance.SaveItemData(new SaveDataManager.ItemData(50001, 5));
        UIManager.Instance.CloseUI();
        Assert.True(main.transform.Find("Mecha/Red").gameObject.activeSelf); // the level-10 1-star mecha's star-up

        // SaveItemData adds to the stored count, so 0 + 1000 shows as 1000; at that gold all three
        // entrances show a red dot without another screen change.
        SaveDataManager.Instance.SaveItemData(new SaveDataManager.ItemData(40001, 1000));
        foreach (string n in new[] { "Mecha/Red", "Tower/Red", "Skill/Red" }) Assert.True(main.transform.Find(n).gameObject.activeSelf);
        Assert.Equal("1000", Hub.Find(main, "GoldValue").GetComponent<Text>().text);
        // Gold added through the bar's SaveData shows when the bar refreshes.
        Hub.Find(main, "PlayerInfo").GetComponent<PlayerInfoBar>().SaveData(ConsumeType.Gold, 20);
        GlobalEvent.DispatchUpdatePlayerInfoUI();
        Assert.Equal("1020", Hub.Find(main, "GoldValue").GetComponent<Text>().text);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void TheDragCarouselTurnsOnALongDragAndSnapsBackOnAShortOne()
    {
        // The DragMechaC moves the children of mode (here its own transform), placed at x 0, 400
        // and -400.
        Fixture.Fresh();
        var drag = new GameObject("Mode").AddComponent<DragMechaC>();
        drag.mode = drag.transform;
        foreach (var (n, x) in new[] { ("A", 0f), ("B", 400f), ("C", -400f) })
            Fixture.Child(drag.gameObject, n).transform.localPosition = new Vector3(x, 0, 0);
        Engine.Run(0.1f);
        var left = new UnityEngine.EventSystems.PointerEventData(null) { delta = new Vector2(-5, 0) };
        // turn takes 1, then 3: a single 0.15 s leftward drag is short and snaps back, while three
        // make a long drag that turns the ring once, leaving C first in child order at x 0 and A
        // at 400.
        for (int turn = 1; turn <= 3; turn += 2)
        {
            for (int i = 0; i < turn; i++) { drag.OnDrag(left); Engine.Run(0.15f); }
            drag.OnEndDrag(left);
            // The 0.4 s run lets the snap or the turn finish before the next drag starts.
            Engine.Run(0.4f);
        }
        Assert.Equal("C", drag.transform.GetChild(0).name);
        Assert.Equal(400f, drag.transform.Find("A").localPosition.x, 2);
        Assert.Equal(0f, drag.transform.Find("C").localPosition.x, 2);
        Assert.Empty(Engine.exceptions);
    }
}
