/*
 * Tests the MechaLevel screen. Open builds it as a prefab with every child MechaController looks
 * up, switches Hub's menu to the wanted mecha, and opens the screen through UIManager. Clicks
 * spend gold and diamonds, and the saved MechaData string records each mecha as a bar-separated
 * id/star pair; missions and the bag's 50001 and 50002 counts are checked after each step. The
 * theory test calls SaveMechaData alone on a booted engine.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MechaTests
{
    /// <summary>The menu, the shown mecha switched to the given type (sort) and the "MechaLevel" screen opened on it.</summary>
    static MechaController Open(int sort, int gold = 0, int diamond = 0, string mechas = null)
    {
        MainUIController main = Hub.Open(gold, diamond, mechas);
        // The switch comes before OpenUI, so the screen opens on that mecha.
        main.SwitchMecha(sort);
        var s = Fixture.Prefab("UIPrefab/MechaLevel");
        s.AddComponent<MechaController>().stepIcon = new List<Sprite>();
        Hub.C(s, "Bar/Back");
        Hub.I(s, "HeadIcon/0/Frame");
        Hub.C(s, "HeadIcon/0/red");
        s.transform.Find("HeadIcon").gameObject.AddComponent<GridLayoutGroup>();
        Hub.I(s, "HeadIcon/0");
        Hub.I(s, "Step");
        Fixture.Add<ParticleSystem>(s, "Step/Glow");
        for (int i = 0; i < 3; i++) Hub.I(s, "Star/" + i);
        foreach (string n in new[] { "Name", "SkillInfor/SkillIcon", "SkillInfor/SkillName" }) Hub.I(s, "MechaInfor/" + n);
        foreach (string n in new[] { "MechaLevel", "MechaDes", "SkillInfor/SkillLevel", "SkillInfor/CoolTime", "SkillInfor/SkillDes" }) Hub.T(s, "MechaInfor/" + n);
        Hub.C(s, "RadarImage/TipsButton");
        Hub.C(s, "Radar").AddComponent<RadarController>().gameObject.AddComponent<MeshFilter>();
        for (int i = 0; i < 4; i++) Hub.I(s, "AllSkill/" + i);
        Hub.T(s, "SkillTips/Desc");
        Hub.C(s, "Model");
        Fixture.Add<ParticleSystem>(s, "eff_taji01_1");
        Fixture.Add<ParticleSystem>(s, "eff_taji_max_1");
        Hub.C(s, "Buttons/One/UpOne");
        Hub.I(s, "Buttons/One/CostType");
        Hub.T(s, "Buttons/One/Text");
        Hub.I(s, "Buttons/Max/UpMax");
        Hub.T(s, "Buttons/Max/Cost");
        Hub.C(s, "LevelMax");
        Hub.C(s, "Buttons/Buy/BuyMecha");
        Hub.I(s, "Buttons/Buy/CostType");
        Hub.T(s, "Buttons/Buy/Text");
        Hub.C(s, "Buttons/Evolute/Evolution");
        for (int i = 0; i < 2; i++) { Hub.I(s, "Buttons/Evolute/Data/" + i + "/Icon"); Hub.T(s, "Buttons/Evolute/Data/" + i + "/Count"); }
        Fixture.Add<ParticleSystem>(s, "Effect/0");
        Fixture.Add<ParticleSystem>(s, "Effect/1");
        // The screen is opened by name from the asset, and its controller is then taken from
        // UIManager's current screen.
        UIManager.Instance.OpenUI("MechaLevel");
        Engine.Run(0.1f);
        return UIManager.Instance.GetCurrentUI().GetComponent<MechaController>();
    }

    static Text Txt(MechaController ui, string path) { return ui.transform.Find(path).GetComponent<Text>(); }

    [Fact]
    public void UpgradeOneBuyAndEvolvePayAndSaveMechaData()
    {
        MechaController ui = Open(3, gold: 1000, diamond: 1000);
        Assert.Empty(Engine.exceptions);
        // Each mecha whose next step is affordable is marked, the unowned ones that the grid moves to its end too.
        foreach (string n in new[] { "0", "1", "2", "3", "4" }) Assert.True(ui.transform.Find("HeadIcon/" + n + "/red").gameObject.activeSelf);
        // The radar redraws each step and destroys the mesh it replaces.
        Mesh drawn = ui.transform.Find("Radar").GetComponent<MeshFilter>().sharedMesh;
        Engine.Run(0.1f);
        // Unity's == reports a destroyed object as null, which is how the replaced mesh is
        // detected.
        Assert.True(drawn == null);
        Assert.Equal("200", Txt(ui, "Buttons/One/Text").text);
        Assert.Equal("1000", Txt(ui, "Buttons/Max/Cost").text);
        // UpOne spends the 200 shown (1000 to 800) and moves id 4001 to 4002, level 2 of 30;
        // UpToLevelMecha records the level reached, 2.
        Fixture.Click(Hub.Find(ui, "UpOne"));
        Assert.Equal(800, Hub.Gold());
        Assert.Equal("4002/1", PlayerPrefs.GetString("MechaData"));
        Assert.Equal("等级:2/30", Txt(ui, "MechaInfor/MechaLevel").text);
        Assert.Equal(1, Hub.Mission(SaveDataManager.MissionCategory.UpLevelMechaCount));
        Assert.Equal(2, Hub.Mission(SaveDataManager.MissionCategory.UpToLevelMecha));

        // Head icon 0 is an unowned mecha; buying it costs 200 diamonds and appends 1001/1.
        Fixture.Click(ui.transform.Find("HeadIcon/0").gameObject);
        Assert.True(Hub.Find(ui, "Buy").activeSelf);
        Assert.Equal("200", Txt(ui, "Buttons/Buy/Text").text);
        Fixture.Click(Hub.Find(ui, "BuyMecha"));
        Assert.Equal(800, Hub.Diamond());
        Assert.Equal("4002/1|1001/1", PlayerPrefs.GetString("MechaData"));
        Assert.False(Hub.Find(ui, "Buy").activeSelf);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void EvolveSpendsTheMaterialsAndUpgradeToMaxBuysTheLastLevel()
    {
        // A 1-star mecha is asked to star up at level 10 and again at 20.
        MechaController ui = Open(3, gold: 29000, diamond: 1000, mechas: "4010/1");
        // BagData is set after the screen opened, so the dispatch makes the screen refresh and
        // read it.
        PlayerPrefs.SetString("BagData", "50001|17/50002|15");
        MechaController.DispatchRefreshMechaView();
        // On each pass the evolve block replaces One and Evolution raises the star (4010/2, then
        // 4020/3); after the first pass, ten UpOne clicks climb from level 10 to 20.
        for (int level = 10; level <= 20; level += 10)
        {
            Assert.True(Hub.Find(ui, "Evolute").activeSelf);
            Assert.False(Hub.Find(ui, "One").activeSelf);
            Fixture.Click(Hub.Find(ui, "Evolution"));
            Assert.Equal("40" + level + "/" + (level / 10 + 1), PlayerPrefs.GetString("MechaData"));
            Assert.True(Hub.Find(ui, "One").activeSelf);
            if (level == 10) for (int i = 0; i < 10; i++) Fixture.Click(Hub.Find(ui, "UpOne"));
        }
        // The ten level-ups use all 29000 gold, and the two star-ups take 15 of each bag item: 17
        // down to 2 and 15 down to 0.
        Assert.Equal(0, Hub.Gold());
        Assert.Equal("50001|2/50002|0", PlayerPrefs.GetString("BagData"));

        // UpMax buys levels 20 to 30 for all 1000 diamonds.
        Fixture.Click(Hub.Find(ui, "UpMax"));
        Assert.Equal(0, Hub.Diamond());
        Assert.Equal("4030/3", PlayerPrefs.GetString("MechaData"));
        Assert.True(Hub.Find(ui, "LevelMax").activeSelf);
        Assert.Equal(1, Hub.Mission(SaveDataManager.MissionCategory.MaxLevelMechaCount));
        Assert.Equal(30, Hub.Mission(SaveDataManager.MissionCategory.UpToLevelMecha));
        Assert.Empty(Engine.exceptions);
    }

    [Theory]
    [InlineData("4010/3", 1, "4011/3")]
    [InlineData("4010/1", 2, "4011/2")]
    public void AMechasStarNeverGoesDown(string saved, int star, string expected)
    {
        Fixture.Boot();
        PlayerPrefs.SetString("MechaData", saved);
        // Saving 4011 with star 1 over 4010/3 keeps star 3; saving it with star 2 over 4010/1
        // takes 2.
        SaveDataManager.Instance.SaveMechaData(new SaveDataManager.MechaData(4011, star));
        Assert.Equal(expected, PlayerPrefs.GetString("MechaData"));
    }
}
