/*
 * Tests of the mecha deploy screen, driven end to end. Deploy builds the menu, level-select and
 * deploy prefabs through Fixture, saves wins for 1001-1004 and clicks into a level. Tests then
 * click named panel children and check SaveDataManager keys, LocalModel fields and the active
 * scene. LoadScene is added to SceneManager.sceneLoaded only for the tests that load scenes, and
 * is removed in finally so it does not leak into other tests. Engine.Run between clicks lets
 * frames and timed animations advance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Mode = LocalModel.DifficultyMode;

public class DeployTests
{
    static SaveDataManager Save { get { return SaveDataManager.Instance; } }

    /// <summary>The deploy screen with its mecha, map-skill and support panels (closed), each with a one-cell template.</summary>
    static void DeployPrefab()
    {
        // Registered at the Resources path the deploy screen is opened from. Children are made by
        // name only, so just the names the views look up matter.
        GameObject ui = Fixture.Prefab("UIPrefab/MechaDeploy");
        // Bare children that the views find by path: buttons, markers and effects.
        foreach (string path in new[] { "Main/Back", "Main/EquipMecha", "Main/Start", "Main/Support/Mask", "Main/MechaPoint", "Main/Package", "Main/GetStarDes",
            "Main/PropContainer/P/Buy", "StarDesc", "Plane", "eff_UIdjlibao01" })
            Fixture.Child(ui, path);
        foreach (string path in new[] { "Main/Support", "Main/PackageIcon", "Main/PackageTag", "Main/MapSkillIcon", "Main/IncomeContainer/I/Icon",
            "Main/PropContainer/P/Icon", "Tips/Icon" })
            Fixture.Add<Image>(ui, path);
        // Star images 0-2 for the level's three stars.
        for (int i = 0; i < 3; i++) Fixture.Add<Image>(ui, "Main/StarContainer/" + i);
        foreach (string path in new[] { "Main/LevelName", "Main/Rank", "Main/Energy", "Main/PropContainer/P/Count", "Tips/Name", "Tips/Desc" }) Fixture.Add<Text>(ui, path);
        Fixture.Add<GridLayoutGroup>(ui, "Main/IncomeContainer");
        Fixture.Add<GridLayoutGroup>(ui, "Main/PropContainer");
        // The main-mecha and support panels get the same layout, each with the one-cell "C" icon
        // template under MechaIconContainer.
        foreach (string panel in new[] { "MechaSwitch", "EquipMechaSwitch" })
        {
            foreach (string path in new[] { "Back", "EquipMecha", "EquipMechaMask", "Bottom", "Warning", "MechaIconContainer/C/Select", "MechaIconContainer/C/Empty",
                "MechaIconContainer/C/IsEquip" })
                Fixture.Child(ui, panel + "/" + path);
            foreach (string path in new[] { "SkillIcon", "MechaIconContainer/C/Icon", "MechaIconContainer/C/Frame" }) Fixture.Add<Image>(ui, panel + "/" + path);
            foreach (string path in new[] { "SkillName", "SkillCoolingTime", "SkillDesc", "MechaIconContainer/C/Level" }) Fixture.Add<Text>(ui, panel + "/" + path);
            // The panel is made inactive before its view component is added below.
            Fixture.Child(ui, panel).SetActive(false);
        }
        // Only the support panel's icon container gets a GridLayoutGroup.
        Fixture.Add<GridLayoutGroup>(ui, "EquipMechaSwitch/MechaIconContainer");
        Fixture.Child(ui, "MechaSwitch").AddComponent<MechaSwitchView>();
        Fixture.Child(ui, "EquipMechaSwitch").AddComponent<EquipMechaView>();
        foreach (string path in new[] { "Back", "EquipSkill", "EquipSkillMask", "SkillGrid/S/Max", "SkillGrid/S/Button/I", "SkillGrid/S/Price" })
            Fixture.Child(ui, "MapSkillSwitch/" + path);
        foreach (string path in new[] { "SkillIcon", "Price/ConsumeType", "Frame", "Frame1", "Frame2", "Button/I" }) Fixture.Add<Image>(ui, "MapSkillSwitch/SkillGrid/S/" + path);
        foreach (string path in new[] { "SkillName", "SkillCoolingTime", "SkillDesc", "Price/PriceValue" }) Fixture.Add<Text>(ui, "MapSkillSwitch/SkillGrid/S/" + path);
        foreach (string path in new[] { "eff_skill_Unlock", "eff_skill_UP" }) Fixture.Add<ParticleSystem>(ui, "MapSkillSwitch/SkillGrid/S/" + path);
        Fixture.Add<Toggle>(ui, "MapSkillSwitch/SkillGrid/S");
        Fixture.Add<MapSkillDeployShow>(ui, "MapSkillSwitch/SkillGrid/S");
        Fixture.Child(ui, "MapSkillSwitch").SetActive(false);
        // The map-skill panel view gets an array of four empty sprites.
        Fixture.Child(ui, "MapSkillSwitch").AddComponent<MapSkillSwitchView>().icons = new Sprite[4];
        // The root view is added last, once every child it looks up exists.
        ui.AddComponent<MechaDeployView>();
    }

    /// <summary>
    /// The "Levels" root made by the latest non-Load scene load. The theory reads it after its
    /// level scene has loaded, to check which map child is active.
    /// </summary>
    static GameObject levels;

    /// <summary>Scene contents placed when a scene becomes active: the "Load" scene's loading screen; in a level scene,
    /// the SceneChoose root over the endless map and this level's map.</summary>
    static void LoadScene(Scene scene, LoadSceneMode mode)
    {
        // Every scene other than "Load" is treated as a level scene.
        if (scene.name != "Load")
        {
            levels = new GameObject("Levels");
            Fixture.Child(levels, "endless").SetActive(false);
            // The map is named by LocalModel.LevelID at load time. For example, level 1010 loads
            // scene "1006" but gets a child "1010", so SceneChoose must pick by level rather than
            // by scene.
            Fixture.Child(levels, LocalModel.Instance.LevelID.ToString()).SetActive(false);
            // SceneChoose is added after both maps exist, and both start inactive, so any active
            // map after the load was turned on by it.
            levels.AddComponent<SceneChoose>();
            return;
        }
        GameObject load = new GameObject("LoadView");
        load.AddComponent<Image>();
        Fixture.Add<Text>(load, "Tip");
        // The LoadController's slider is a Slider on the same object.
        load.AddComponent<LoadController>().slider = load.AddComponent<Slider>();
    }

    /// <summary>The menu (all six mechas owned), level 1001-1004 won on Easy, and the deploy screen of a level opened
    /// through the menu's entrance and level select.</summary>
    static Transform Deploy(uint level)
    {
        // Hub.Open is given the six owned mechas, so every mecha slot the tests click exists.
        MainUIController main = Hub.Open(mechas: "1001/1|2001/1|3001/1|4001/1|5001/1|6001/1");
        main.energyAnim = Fixture.Prefab("UI/EnergyAnim");
        main.energyAnim.AddComponent<Text>();
        main.energyAnim.AddComponent<CanvasGroup>();
        main.energyAnim.AddComponent<PlayAnimReward>();
        main.energyAnim.SetActive(false); // shown by the menu once its unscaled flag is set
        LevelModeTests.Prefabs();
        DeployPrefab();
        // Each of 1001-1004 is won with three stars and the next level is opened. This makes 1005
        // the furthest open level on Easy.
        for (uint id = 1001; id <= 1004; id++) LevelModeTests.Win(id, 3, id + 1);
        Save.InitLevel(level, Mode.Easy);
        Fixture.Click(Hub.Find(main, "LevelMode"));
        Engine.Run(0.1f);
        // The level toggle path comes from the chapter number. For example, 1005 / 1000 = 1,
        // giving "SelectChapter/Chapter/1/Level/1005".
        Fixture.Click(UIManager.Instance.GetUIInstance("LevelMode").transform.Find("SelectChapter/Chapter/" + level / 1000 + "/Level/" + level).gameObject);
        Engine.Run(0.1f);
        // After the level click and a frame, the deploy screen is the current UI.
        return UIManager.Instance.GetCurrentUI().transform;
    }

    static void Click(Transform ui, string path) { Fixture.Click(ui.Find(path).gameObject); }

    /// <summary>
    /// The whole deploy flow: the main mecha, support and map skill are each confirmed and saved,
    /// then Start spends energy and goes through Load to the level's scene.
    /// </summary>
    [Fact]
    public void DeployChoicesAreSavedAndStartSpendsEnergyAndLoadsTheLevelScene()
    {
        // Start loads real scenes, so each loaded scene needs its objects placed.
        SceneManager.sceneLoaded += LoadScene;
        try
        {
            Transform ui = Deploy(1005);
            Assert.Equal("MechaDeploy", ui.name);
            Assert.Equal(1005u, LocalModel.Instance.LevelID);
            // The level select is hidden while the deploy screen shows.
            Assert.False(UIManager.Instance.GetUIInstance("LevelMode").activeSelf);

            Click(ui, "Main/EquipMecha");
            Engine.Run(0.1f);
            // Mecha cells are named by mecha id. Confirming with EquipMecha saves the id as a
            // string under "SelectMecha" and also sets LocalModel.SelectMechaID.
            Click(ui, "MechaSwitch/MechaIconContainer/2001");
            Click(ui, "MechaSwitch/EquipMecha");
            Assert.Equal("2001", Save.Get<string>("SelectMecha"));
            Assert.Equal(2001u, LocalModel.Instance.SelectMechaID);

            Click(ui, "Main/Support");
            Engine.Run(0.1f);
            Click(ui, "EquipMechaSwitch/MechaIconContainer/3001");
            Click(ui, "EquipMechaSwitch/EquipMecha");
            Engine.Run(0.1f);
            Assert.Equal("3001", Save.Get<string>("SelectSupport"));
            Assert.Equal(3001u, LocalModel.Instance.EquipSupportMechaID);
            // With a support chosen, the mask over the Support button is hidden.
            Assert.False(ui.Find("Main/Support/Mask").gameObject.activeSelf);

            // Picking the support as main clears it; Back puts both back, and the slot left stops pulsing.
            Click(ui, "Main/EquipMecha");
            Engine.Run(0.1f);
            Click(ui, "MechaSwitch/MechaIconContainer/3001");
            Assert.Equal("0", Save.Get<string>("SelectSupport"));
            Assert.Equal(0u, LocalModel.Instance.EquipSupportMechaID);
            // 0.3 s lets the Select marker of the slot just left settle back at scale one.
            Engine.Run(0.3f);
            Assert.Equal(Vector3.one, ui.Find("MechaSwitch/MechaIconContainer/2001/Select").localScale);
            Click(ui, "MechaSwitch/Back");
            Assert.Equal("2001", Save.Get<string>("SelectMecha"));
            Assert.Equal("3001", Save.Get<string>("SelectSupport"));
            Assert.Equal(3001u, LocalModel.Instance.EquipSupportMechaID);
            // The support made main on the menu is cleared for the battle too when the screen shows again.
            MainUIController.Instance.SelectMecha(3001);
            ui.GetComponent<MechaDeployView>().Show();
            Assert.Equal("0", Save.Get<string>("SelectSupport"));
            Assert.Equal(0u, LocalModel.Instance.EquipSupportMechaID);

            // Saving skill 800001 gives the skill grid a cell named by that id.
            Save.SaveMapSkill(new SaveDataManager.MapSkillData(800001));
            Click(ui, "Main/MapSkillIcon");
            Engine.Run(0.1f);
            Click(ui, "MapSkillSwitch/SkillGrid/800001");
            Click(ui, "MapSkillSwitch/EquipSkill");
            Assert.Equal("800001", Save.Get<string>("SelectMapSkill"));
            Assert.Equal(800001u, LocalModel.Instance.MapSkillID);

            Click(ui, "Main/Start");
            // Energy is spent at once on Start, before any scene change, leaving 45.
            Assert.Equal(45, PlayerPrefs.GetInt("Energy"));
            // The energy animation waits 0.5 s of real time, then fades out in 0.2 s.
            Engine.Run(0.9f);
            // Level 1005 maps to scene "1001", the first scene of the 1001-1005 block, as the
            // theory below also shows.
            Assert.Equal("Load", SceneManager.GetActiveScene().name);
            Assert.Equal("1001", LocalModel.Instance.SceneName);
            // Each level start counts once toward the GoLevelCount mission.
            Assert.Equal(1, Save.GetMissionData((uint)SaveDataManager.MissionCategory.GoLevelCount).count);
            // After 4.5 s more, the Load scene has finished and the level scene is active.
            Engine.Run(4.5f);
            Assert.Equal("1001", SceneManager.GetActiveScene().name);
            Assert.Empty(Engine.exceptions);
        }
        finally { SceneManager.sceneLoaded -= LoadScene; }
    }

    /// <summary>
    /// A choice is written to save as soon as a cell is clicked. Back without confirming restores
    /// the choice held when the panel opened.
    /// </summary>
    [Fact]
    public void LeavingThePanelsWithoutConfirmingRestoresTheChoices()
    {
        Transform ui = Deploy(1005);
        Click(ui, "Main/EquipMecha");
        Engine.Run(0.1f);
        // Clicking cell 3001 already saves "3001". The Back below brings back "1001", the main
        // mecha held before.
        Click(ui, "MechaSwitch/MechaIconContainer/3001");
        Assert.Equal("3001", Save.Get<string>("SelectMecha"));
        Click(ui, "MechaSwitch/Back");
        Assert.Equal("1001", Save.Get<string>("SelectMecha"));

        Click(ui, "Main/Support");
        Engine.Run(0.1f);
        Click(ui, "EquipMechaSwitch/MechaIconContainer/2001");
        Assert.Equal("2001", Save.Get<string>("SelectSupport"));
        Engine.Run(0.3f);
        // Cell "0" is the empty support slot. Choosing it leaves the 2001 marker to settle back at
        // scale one.
        Click(ui, "EquipMechaSwitch/MechaIconContainer/0");
        Engine.Run(0.3f);
        Assert.Equal(Vector3.one, ui.Find("EquipMechaSwitch/MechaIconContainer/2001/Select").localScale);
        Click(ui, "EquipMechaSwitch/Back");
        Assert.Equal("0", Save.Get<string>("SelectSupport"));
        // With no support restored, the Support mask shows again.
        Assert.True(ui.Find("Main/Support/Mask").gameObject.activeSelf);

        // Main/Back returns to the level select. The menu's first child is shown again, and the
        // select marker goes back under mechaPoint.
        Click(ui, "Main/Back");
        Engine.Run(0.1f);
        Assert.Equal("LevelMode", UIManager.Instance.GetCurrentUI().name);
        Assert.True(UIManager.Instance.GetCurrentUI().activeSelf);
        Assert.True(MainUIController.Instance.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(MainUIController.Instance.mechaPoint, MainUIController.Instance.select.parent);
        Assert.Empty(Engine.exceptions);
    }

    /// <summary>
    /// A support that was confirmed and then levelled up on the menu is no longer in the list under
    /// its old id.
    /// </summary>
    [Fact]
    public void TheSupportPanelOpensOnTheEmptySlotOnceTheChosenSupportHasLevelledUp()
    {
        Transform ui = Deploy(1005);
        Click(ui, "Main/Support");
        Engine.Run(0.1f);
        Click(ui, "EquipMechaSwitch/MechaIconContainer/3001");
        Click(ui, "EquipMechaSwitch/EquipMecha");
        MainUIController main = MainUIController.Instance;
        // Index 2 of the menu's mecha list holds 3001 here, the third owned mecha.
        main.SwitchMecha(2);
        // 1000 of item 40001 pays for the LevelUp click, which replaces entry 2 with 3002.
        Save.SaveItemData(new SaveDataManager.ItemData(40001, 1000));
        Fixture.Click(Hub.Find(main, "LevelUp"));
        Assert.Equal(3002u, main.MechaDefList[2].ID);
        main.SwitchMecha(0);

        Click(ui, "Main/Support");
        Engine.Run(0.1f);
        // The saved support 3001 no longer matches an owned mecha, so the panel shows its Warning.
        // Back still leaves "3001" saved.
        Assert.True(ui.Find("EquipMechaSwitch/Warning").gameObject.activeSelf);
        Click(ui, "EquipMechaSwitch/Back");
        Assert.Equal("3001", Save.Get<string>("SelectSupport"));
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void StartWithTooLittleEnergyOpensTheEnergyPackInstead()
    {
        Transform ui = Deploy(1005);
        // The Package screen that a start without enough energy opens, built from the children its
        // controller looks up.
        GameObject pack = Fixture.Prefab("UIPrefab/Package");
        foreach (string path in new[] { "Button", "Back_Gray_Normal", "Back_Black", "Grid", "Tip" }) Fixture.Child(pack, path);
        foreach (string path in new[] { "Title", "Desc", "ButtonImage", "Back", "Luck" }) Fixture.Add<Image>(pack, path);
        foreach (string path in new[] { "DescPrice", "Price" }) Fixture.Add<Text>(pack, path);
        foreach (string path in new[] { "eff_clickLibao", "eff_XZlight_01" }) Fixture.Add<ParticleSystem>(pack, path);
        pack.AddComponent<PackageController>();
        // Item 40003 is lowered by 47 and AddEnergyCall is run. The later assertion shows 3 energy
        // left and nothing spent by Start.
        Save.SaveItemData(new SaveDataManager.ItemData(40003, -47));
        EnergyRestoreManager.Instance.AddEnergyCall();

        // Cleared so that the null check afterwards shows Start picked no scene.
        LocalModel.Instance.SceneName = null;
        Click(ui, "Main/Start");
        Assert.Equal(3, PlayerPrefs.GetInt("Energy"));
        // The package screen opens with the single argument 42u.
        Assert.Equal(new object[] { 42u }, UIManager.Instance.GetCurrentUI().GetComponent<UIArgs>().Args);
        Assert.True(ui.Find("Plane").gameObject.activeSelf);
        Assert.Null(LocalModel.Instance.SceneName);
        Assert.Empty(Engine.exceptions);
    }

    /// <summary>
    /// Levels in a block of five share the block's first scene: 1003→1001, 1010→1006, 2008→2006 and
    /// 2001→2001. The endless case, written as level 0, loads 1001.
    /// </summary>
    [Theory]
    [InlineData(1003u, "1001")]
    [InlineData(1010u, "1006")]
    [InlineData(2001u, "2001")]
    [InlineData(2008u, "2006")]
    [InlineData(0u, "1001")]
    public void EachLevelLoadsTheSceneOfItsBlockAndEndlessLoads1001(uint level, string scene)
    {
        SceneManager.sceneLoaded += LoadScene;
        try
        {
            // Level 0 stands for endless. It boots without the deploy screen, sets the Wujing
            // level type and loads "endless" directly.
            if (level == 0)
            {
                Fixture.Boot();
                LocalModel.Instance.levelType = LocalModel.LevelType.Wujing;
                LocalModel.Instance.LoadScene("endless");
            }
            else Click(Deploy(level), "Main/Start");
            // 6 s covers the Load scene and the switch to the level scene.
            Engine.Run(6f);
            Assert.Equal(scene, SceneManager.GetActiveScene().name);
            Transform map = levels.transform.Find(level == 0 ? "endless" : level.ToString());
            // Exactly one map is active: "endless" for level 0, otherwise the child named by the
            // level id.
            foreach (Transform child in levels.transform) Assert.Equal(child == map, child.gameObject.activeSelf);
            Assert.Empty(Engine.exceptions);
        }
        finally { SceneManager.sceneLoaded -= LoadScene; }
    }
}
