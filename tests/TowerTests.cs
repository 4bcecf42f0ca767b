/*
 * Tests the tower upgrade screen reached from the menu's Tower entrance. Open starts the hub with
 * the given gold and diamonds, optionally replaces TowerData, builds the screen prefab and clicks
 * the entrance, then returns the current UI's TowerController. Slot and Shown read the row slots
 * and the upgrade window by path and name. The tests compare the saved TowerData, made of id/level
 * pairs joined by '|', together with gold and mission counts after each buy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TowerTests
{
    /// <summary>The menu (which saves the first slot of each tower) and its "Tower" entrance opening the tower screen.</summary>
    static TowerController Open(int gold = 0, int diamond = 0, string towers = null)
    {
        MainUIController main = Hub.Open(gold, diamond);
        // Written after Hub.Open so that it replaces the first-slot data the menu has just saved.
        if (towers != null) PlayerPrefs.SetString("TowerData", towers);
        // The tower prefab must exist before the entrance is clicked, so the click has a screen to
        // open.
        Screen();
        Fixture.Click(Hub.Find(main, "Tower"));
        Engine.Run(0.1f);
        return UIManager.Instance.GetCurrentUI().GetComponent<TowerController>();
    }

    /// <summary>The tower screen: the "UpLevelWindow" (made first, so a name search meets its children first) and a
    /// template row with six level slots.</summary>
    internal static GameObject Screen()
    {
        var s = Fixture.Prefab("UIPrefab/Tower");
        s.AddComponent<TowerController>().icon = new List<Sprite>();
        Hub.C(s, "Body");
        var w = Hub.C(s, "UpLevelWindow");
        w.AddComponent<TowerWindow>();
        Hub.T(w, "Level");
        Hub.T(w, "Price");
        Hub.C(w, "Buy");
        Hub.C(w, "Close");
        Hub.C(s, "Bar/Back");
        var row = Hub.C(s, "List/Scroll/View/Grid/Row");
        row.AddComponent<TowerDetails>();
        Hub.I(row, "BG");
        Hub.C(row, "Model");
        Hub.I(row, "TowerName/Icon");
        Hub.I(row, "TowerName");
        // Six slots, indexed 0 to 5, each with the same set of children.
        for (int i = 0; i < 6; i++)
        {
            foreach (string n in new[] { "Button", "CanUp", "Suo", "Max", "Dj" }) Hub.C(row, "LevelUp/" + i + "/" + n);
            Hub.I(row, "LevelUp/" + i + "/Image");
            Hub.I(row, "LevelUp/" + i + "/HeadIcon");
            Hub.T(row, "LevelUp/" + i + "/Level");
        }
        return s;
    }

    static GameObject Slot(TowerController ui, int row, int slot, string child)
    {
        // Rows are named by number. Row 1's buy changes the 1001xx entry and row 2's the 2001xx
        // entry.
        return ui.transform.Find("List/Scroll/View/Grid/" + row + "/LevelUp/" + slot + "/" + child).gameObject;
    }

    internal static string Shown(TowerController ui, string name) { return Hub.Find(ui.window, name).GetComponent<Text>().text; }

    [Fact]
    public void AnUpgradeBoughtInTheWindowIsSavedInTowerData()
    {
        TowerController ui = Open(gold: 1000);
        // The menu saved level 1 for four towers.
        Assert.Equal("100101/1|200101/1|300101/1|400101/1", PlayerPrefs.GetString("TowerData"));
        Assert.True(Slot(ui, 1, 0, "CanUp").activeSelf);
        Engine.Run(0.5f);
        Fixture.Click(Slot(ui, 1, 0, "Button"));
        Assert.True(ui.window.gameObject.activeSelf);
        Assert.Equal("1", Shown(ui, "Level"));
        Assert.Equal("200", Shown(ui, "Price"));

        Fixture.Click(Hub.Find(ui.window, "Buy"));
        // Buying level 2 costs the 200 shown in the window: 1000 − 200 = 800.
        Assert.Equal(800, Hub.Gold());
        // Only the first entry changes, from 100101/1 to 100102/2.
        Assert.Equal("100102/2|200101/1|300101/1|400101/1", PlayerPrefs.GetString("TowerData"));
        Assert.Equal(1, Hub.Mission(SaveDataManager.MissionCategory.UpLevelTowerCount));
        // UpToLevelTower records the level reached, 2, while UpLevelTowerCount counts one upgrade.
        Assert.Equal(2, Hub.Mission(SaveDataManager.MissionCategory.UpToLevelTower));
        Assert.Equal("2", Slot(ui, 1, 0, "Level").GetComponent<Text>().text);
        Assert.Equal("2", Shown(ui, "Level"));
        // The open window refreshes to the new level and the next price, 400.
        Assert.Equal("400", Shown(ui, "Price"));
        // The redraw keeps the slot's one hint tween: a second would hold it above the rest spot its loop restarts from.
        Engine.Run(0.6f);
        Assert.True(Slot(ui, 1, 0, "CanUp").transform.localPosition.y < 0.05f);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void TheLastLevelCountsTheMaxMissionsAndNoUpgradeIsOfferedPastItOrBeforeTheUnlock()
    {
        TowerController ui = Open(gold: 900, towers: "100104/4|200101/1");
        // Before the buy, tower 1 at level 4 has an affordable upgrade, so the red hint shows.
        Assert.True(TowerController.HasTowerRed());
        Fixture.Click(Slot(ui, 1, 0, "Button"));
        Fixture.Click(Hub.Find(ui.window, "Buy"));
        // Level 5 is the last. Buy is hidden and Max is shown from then on.
        Assert.Equal("100105/5|200101/1", PlayerPrefs.GetString("TowerData"));
        Assert.Equal(1, Hub.Mission(SaveDataManager.MissionCategory.MaxLevelTowerCount));
        Assert.Equal(1, Hub.Mission(SaveDataManager.MissionCategory.UpTowerMaxCount));
        Assert.False(Hub.Find(ui.window, "Buy").activeSelf);
        Assert.True(Slot(ui, 1, 0, "Max").activeSelf);
        // The buy leaves 100 gold, which is below the 300 that tower 2 needs, so no red hint
        // remains.
        Assert.False(TowerController.HasTowerRed());

        Fixture.Click(Slot(ui, 1, 1, "Button"));
        // Slot 1 of row 1 opens the window at level 0 with no Buy, which is the before-unlock
        // case.
        Assert.Equal("0", Shown(ui, "Level"));
        Assert.False(Hub.Find(ui.window, "Buy").activeSelf);
        Fixture.Click(Hub.Find(ui.window, "Close"));
        Assert.False(ui.window.gameObject.activeSelf);

        // 100 gold is short of the 300 the next level costs: the gold package opens and nothing is saved.
        Fixture.Click(Slot(ui, 2, 0, "Button"));
        Fixture.Click(Hub.Find(ui.window, "Buy"));
        // The current UI becomes the Package screen, opened with 40 as its first argument.
        Assert.Equal("Package", UIManager.Instance.GetCurrentUI().name);
        Assert.Equal(40u, UIManager.Instance.GetCurrentUI().GetComponent<UIArgs>().Args[0]);
        // TowerData and gold are left exactly as they were before this click.
        Assert.Equal("100105/5|200101/1", PlayerPrefs.GetString("TowerData"));
        Assert.Equal(100, Hub.Gold());
        Assert.Empty(Engine.exceptions);
    }
}
