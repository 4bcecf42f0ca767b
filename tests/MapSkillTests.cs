/*
 * Tests the map-skill screen and the deploy-time skill list on top of Hub's menu. Both are built
 * as prefabs with three placeholder cells, yet the assertions find the cells by skill id, so the
 * views name each cell after its skill. Costs are read back through Hub.Gold and Hub.Diamond and
 * the saved MapSkill and SelectMapSkill strings. MapSkill holds one bar-separated id per skill,
 * and a save keeps the higher id of a skill.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapSkillTests
{
    /// <summary>The menu (which gives skill 700001) and its "Skill" entrance opening the map-skill screen, whose grid
    /// holds one card a skill.</summary>
    static MapSkillViewController Open(int gold, int diamond)
    {
        MainUIController main = Hub.Open(gold, diamond);
        var s = Fixture.Prefab("UIPrefab/MapSkill");
        s.AddComponent<MapSkillViewController>().icons = new Sprite[0];
        Hub.C(s, "Back");
        Hub.C(s, "Navigation");
        Hub.C(s, "Grid").AddComponent<GridLayoutGroup>();
        // Three cells, one for each of the skills 700001, 800001 and 900001 that the tests
        // address.
        for (int i = 0; i < 3; i++)
        {
            var c = Hub.C(s, "Grid/" + i);
            var cell = c.AddComponent<MapSkillCell>();
            cell.textColor = new Color[2];
            cell.buttonImage = new Sprite[2];
            Hub.I(c, "ColorDynamic/Frame");
            foreach (string n in new[] { "Title", "SkillIcon", "ConsumeType", "Buy/Icon", "Buy", "Upgrade", "UpMax" }) Hub.I(c, n);
            foreach (string n in new[] { "Desc", "Price", "Level", "MaxPrice" }) Hub.T(c, n);
            for (int k = 1; k <= 3; k++) { Hub.T(c, "Skill" + k + "/Text"); Hub.I(c, "Skill" + k); }
            Fixture.Add<ParticleSystem>(c, "eff_skill_Unlock");
            Fixture.Add<ParticleSystem>(c, "eff_skill_UP");
            foreach (string n in new[] { "Max", "UpButton", "buyRed", "upRed" }) Hub.C(c, n);
            // Select starts hidden, so the first check sees the view turn it on for the selected
            // skill.
            Hub.C(c, "Select").SetActive(false);
        }
        Fixture.Click(Hub.Find(main, "Skill"));
        // The 1.5 s run lets the screen finish opening before its controller is taken from
        // UIManager.
        Engine.Run(1.5f);
        return UIManager.Instance.GetCurrentUI().GetComponent<MapSkillViewController>();
    }

    static GameObject Cell(MapSkillViewController ui, string id, string child)
    {
        // Cells are addressed by skill id, which the view gives them in place of the indices 0 to
        // 2 built in Open.
        return ui.transform.Find("Grid/" + id + "/" + child).gameObject;
    }

    [Fact]
    public void SkillsAreUnlockedUpgradedToMaxAndSelected()
    {
        MapSkillViewController ui = Open(gold: 400, diamond: 1000);
        // Builds the package popup, so the gold shortfall below has a screen to open.
        StorePrefabs.Package();
        Assert.Empty(Engine.exceptions);
        Assert.True(Cell(ui, "700001", "Select").activeSelf);
        Assert.Equal("1000", Cell(ui, "700001", "Price").GetComponent<Text>().text);

        // Buying 800001 costs 300 of the 1000 diamonds, appends it to MapSkill and makes it the
        // selected skill, so 700001 loses its Select mark.
        Fixture.Click(Cell(ui, "800001", "Buy"));
        Assert.Equal(700, Hub.Diamond());
        Assert.Equal("700001|800001", PlayerPrefs.GetString("MapSkill"));
        Assert.Equal("800001", PlayerPrefs.GetString("SelectMapSkill"));
        Assert.False(Cell(ui, "700001", "Select").activeSelf);

        // A shortfall opens the gold package; once the gold is there, the same button buys.
        Fixture.Click(Cell(ui, "700001", "Upgrade"));
        // The popup opens on pack 40 because 400 gold is short of the 1000 shown as 700001's
        // price.
        Assert.Equal(new object[] { 40u }, UIManager.Instance.GetCurrentUI().GetComponent<UIArgs>().Args);
        UIManager.Instance.CloseUI();
        // SaveItemData adds, so 400 + 4600 = 5000; the 1000 upgrade leaves 4000 and turns 700001
        // into 700002, level 2 of 10.
        SaveDataManager.Instance.SaveItemData(new SaveDataManager.ItemData(40001, 4600));
        Fixture.Click(Cell(ui, "700001", "Upgrade"));
        Assert.Equal(4000, Hub.Gold());
        Assert.Equal("700002|800001", PlayerPrefs.GetString("MapSkill"));
        Assert.Equal("2/10", Cell(ui, "700002", "Level").GetComponent<Text>().text);

        // UpMax takes 700002 straight to 700010 for 500 diamonds (700 down to 200), shows Max and
        // counts one max-upgrade mission.
        Fixture.Click(Cell(ui, "700002", "UpMax"));
        Assert.Equal(200, Hub.Diamond());
        Assert.Equal("700010|800001", PlayerPrefs.GetString("MapSkill"));
        Assert.True(Cell(ui, "700010", "Max").activeSelf);
        Assert.Equal(1, Hub.Mission(SaveDataManager.MissionCategory.UpMapSkillMaxCount));

        // Tapping a cell's icon selects that skill in the menu, in LocalModel and in the saved
        // SelectMapSkill.
        Fixture.Click(Cell(ui, "800001", "SkillIcon"));
        Assert.Equal(800001u, MainUIController.Instance.SelectMapSkill.ID);
        Assert.Equal(800001u, LocalModel.Instance.MapSkillID);
        Assert.Equal("800001", PlayerPrefs.GetString("SelectMapSkill"));
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void CardsHintWhatTheSavedGoldAndDiamondsCanBuy()
    {
        // 1000 gold covers 700001's 1000 upgrade and 300 diamonds cover 800001's 300 price, while
        // 900001 stays out of reach, so only the first two cards hint.
        MapSkillViewController ui = Open(gold: 1000, diamond: 300);
        Assert.True(Cell(ui, "700001", "upRed").activeSelf);
        Assert.True(Cell(ui, "800001", "buyRed").activeSelf);
        Assert.False(Cell(ui, "900001", "buyRed").activeSelf);
    }

    [Theory]
    [InlineData("700007|800001", 700005u, "700007|800001")]
    [InlineData("700007|800001", 700008u, "700008|800001")]
    public void AMapSkillKeepsItsHigherId(string saved, uint id, string expected)
    {
        Fixture.Boot();
        PlayerPrefs.SetString("MapSkill", saved);
        // Saving 700005 over a saved 700007 keeps 700007, while 700008 replaces it; the 800001
        // entry is left as it was.
        SaveDataManager.Instance.SaveMapSkill(new SaveDataManager.MapSkillData(id));
        Assert.Equal(expected, PlayerPrefs.GetString("MapSkill"));
    }

    [Fact]
    public void TheDeployListUnlocksUpgradesAndPicksASkill()
    {
        Hub.Open(gold: 5000, diamond: 1000);
        var s = Fixture.Prefab("Test/Deploy");
        var v = Hub.C(s, "MapSkillSwitch");
        v.AddComponent<MapSkillSwitchView>().icons = new Sprite[4];
        foreach (string n in new[] { "Back", "EquipSkill", "EquipSkillMask" }) Hub.C(v, n);
        for (int i = 0; i < 3; i++)
        {
            var e = Hub.C(v, "SkillGrid/" + i);
            e.AddComponent<Toggle>();
            e.AddComponent<MapSkillDeployShow>();
            foreach (string n in new[] { "SkillIcon", "Price/ConsumeType", "Frame", "Frame1", "Frame2", "Button/Icon", "Button" }) Hub.I(e, n);
            foreach (string n in new[] { "SkillName", "SkillCoolingTime", "SkillDesc", "Price/PriceValue" }) Hub.T(e, n);
            Hub.C(e, "Max");
            Fixture.Add<ParticleSystem>(e, "eff_skill_Unlock");
            Fixture.Add<ParticleSystem>(e, "eff_skill_UP");
        }
        // The list lives under a parent prefab; after one frame it selects 700001 and leaves the
        // unbought 800001's toggle disabled.
        var view = Object.Instantiate(s).GetComponentInChildren<MapSkillSwitchView>();
        Engine.Run(0.1f);
        Transform grid = view.transform.Find("SkillGrid");
        Assert.Equal("700001", view.currentSelect);
        Assert.False(grid.Find("800001").GetComponent<Toggle>().enabled);

        // Button buys an unowned skill (800001 for 300 diamonds) and upgrades an owned one (700001
        // for 1000 gold, 5000 to 4000); the upgrade also moves the menu's selected skill to 700002
        // and shows the next price, 1500.
        Fixture.Click(grid.Find("800001/Button").gameObject);
        Assert.Equal(700, Hub.Diamond());
        Assert.Equal("700001|800001", PlayerPrefs.GetString("MapSkill"));
        Fixture.Click(grid.Find("700001/Button").gameObject);
        Assert.Equal(4000, Hub.Gold());
        Assert.Equal("700002|800001", PlayerPrefs.GetString("MapSkill"));
        Assert.Equal(700002u, MainUIController.Instance.SelectMapSkill.ID);
        Assert.Equal("1500", grid.Find("700002/Price/PriceValue").GetComponent<Text>().text);

        // Once bought, 800001's toggle picks it as the current selection.
        Fixture.Click(grid.Find("800001").gameObject);
        Assert.Equal("800001", view.currentSelect);
        // Over a screen other than the deploy view, as the gold mode's ready screen, Back closes the list.
        Fixture.Click(view.transform.Find("Back").gameObject);
        Assert.False(view.gameObject.activeSelf);
        Assert.Empty(Engine.exceptions);
    }
}
