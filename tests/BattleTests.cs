/*
 * Builds a playable battle level in code and drives it frame by frame to check waves, creeps,
 * life, skills, props, drops and the end screens. Boot writes the menu's choices and registers the
 * mecha, skill and screen prefabs. It then calls Scene, which makes the inactive level root and
 * its near and far paths. Level adds the managers, the player, the whole UI tree and the waves,
 * then activates the root and runs half a second. Tests click UI objects, press the mouse at world
 * points projected through the downward main camera, and advance time with RunUntil or Engine.Run.
 * Most of them end by asserting that the engine recorded no exception.
 */
using System.Collections.Generic;
using System.Linq;
using TDTK;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>A level as its engine scene holds it: the toolkit's managers, the wave and path data, the player's
/// mecha (the gold mode's three in a PlayerContainer) and the UI pieces that the battle code looks up. Path "near"
/// passes the mecha, "far" leads to the base out of its reach.</summary>
public class BattleTests
{
    /// <summary>
    /// Shared by Path, Level, Obstacle's callers and the tests that hang objects on it; each Scene
    /// call replaces it with a new inactive root.
    /// </summary>
    internal static GameObject root;
    /// <summary>
    /// Set by Scene. Sub reads them at the moment it is called, so a SubWave must be built after
    /// the Scene whose paths it should use.
    /// </summary>
    static PathTD near, far;

    /// <summary>
    /// The active flag is set before parenting. SetParent with worldPositionStays false keeps the
    /// new object's local transform at identity under the parent.
    /// </summary>
    static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        go.SetActive(active);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Forwards to Fixture.Add and returns the component T that sits on the object at the
    /// slash-separated path below parent.
    /// </summary>
    static T Add<T>(GameObject parent, string path) where T : Component { return Fixture.Add<T>(parent, path); }

    /// <summary>
    /// Makes sure each path exists below parent, then returns the parent's own transform rather
    /// than a child's. This lets a caller create child structure and still get the parent back, as
    /// effList does for Eff0.
    /// </summary>
    static Transform Pick(GameObject parent, params string[] paths)
    {
        foreach (string p in paths) Fixture.Child(parent, p);
        return parent.transform;
    }

    /// <summary>
    /// Builds the PathTD under root, so Scene must have made root first. Waypoints are added in
    /// argument order, and each one's world position is set after it is parented.
    /// </summary>
    static PathTD Path(string name, params Vector3[] points)
    {
        var path = Go(name, root.transform).AddComponent<PathTD>();
        foreach (Vector3 p in points)
        {
            var wp = Go("WP", path.transform);
            wp.transform.position = p;
            path.wpList.Add(wp.transform);
        }
        return path;
    }

    /// <summary>A creep prefab: monster id as its unit name, a collider on the Creep layer, its "Mode" model with
    /// the animator, the effect loader and the renderer list.</summary>
    internal static GameObject Creep(string monster, float hp, float speed, UnitCreepBase.TYPE type = UnitCreepBase.TYPE.EveryAhost, float damage = 0)
    {
        // The prefab path joins the monster id and the hp. grunt and runner in the first test
        // ("101", 100) therefore share one path while differing in speed.
        var go = Fixture.Prefab("Creep/" + monster + "_" + hp);
        go.layer = LayerMask.NameToLayer("Creep");
        go.AddComponent<SphereCollider>().radius = 0.5f;
        var model = Fixture.Child(go, "Mode/Model");
        var unit = go.AddComponent<UnitCreep>();
        unit.unitName = monster;
        unit.defaultHP = hp;
        unit.moveSpeed = speed;
        unit.type = type;
        // The damage argument goes to damageMax of the first stat entry. The brutes pass 400 or 40
        // here, and every other creep keeps 0.
        unit.stats[0].damageMax = damage;
        // The animator sits on the Mode/Model child, not on the prefab root, and UnitAnimation is
        // pointed at it.
        go.AddComponent<UnitAnimation>().animator = model.AddComponent<Animator>();
        go.AddComponent<LoadEffect>();
        go.AddComponent<RendererList>().list = new List<Renderer> { model.AddComponent<MeshRenderer>() };
        return go;
    }

    internal static Wave Wave(float duration, params SubWave[] subs)
    {
        // duration is the wave's countdown. After the first wave of 30 starts,
        // WavesCountAndTheCountdownSpawnsTheNext reads 30 from GetTimeToNextSpawn.
        var wave = new Wave { duration = duration };
        wave.subWaveList.AddRange(subs);
        return wave;
    }

    internal static SubWave Sub(GameObject creep, int count, bool onNear = true, float interval = 1)
    {
        // onNear picks between the near and far paths as they stand right now. interval defaults
        // to 1; the boss test passes 3.
        return new SubWave { unit = creep, count = count, interval = interval, path = onNear ? near : far };
    }

    /// <summary>
    /// For a map skill, the skill and its effects sit on a "Skill" child, and a "SkillMask" sibling
    /// on the SkillMask layer gives the aim collider. Otherwise everything sits on the prefab root.
    /// The returned holder is the object that got the skill component, so callers can GetComponent
    /// on it.
    /// </summary>
    static GameObject Skill(string path, System.Type skill, bool map)
    {
        var go = Fixture.Prefab(path);
        var holder = map ? Fixture.Child(go, "Skill") : go;
        Fixture.Child(holder, "Effect/Fx").AddComponent<ParticleSystem>();
        // The Effect object needs its own ParticleSystem as well as the one on its Fx child.
        holder.transform.Find("Effect").gameObject.AddComponent<ParticleSystem>();
        if (map)
        {
            var mask = Fixture.Child(go, "SkillMask");
            mask.layer = LayerMask.NameToLayer("SkillMask");
            mask.AddComponent<BoxCollider>();
        }
        holder.AddComponent(skill);
        return holder;
    }

    /// <summary>The mecha's model: its animator graph (attack swings on layer 2, the end pose on layer 5, the
    /// revival clip) and its effects.</summary>
    static void Mecha(string resName)
    {
        // The prefab path is "MechaPlayer/" plus resName. Tests pass MTZB, PTZB, XGZB and BLZB,
        // each paired with the SelectMechaID they set.
        var go = Fixture.Prefab("MechaPlayer/" + resName);
        // The controller holds a single clip, named Resurrection.
        var ctrl = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = "Resurrection" } } };
        // One default state per layer, in index order: 0 Base Layer, 1 Move, 2 Attack, 3 Skill, 4
        // Fly, 5 WinPreview. The ints in the trigger map below index this list.
        ctrl.defaultStates.AddRange(new[] { "Base Layer.Idle", "Move.New State", "Attack.New State", "Skill.New State", "Fly.New State", "WinPreview.New State" });
        // Each trigger maps to a pair of layer and state. All three attack triggers target layer
        // 2, the Attack layer, and WinOver targets layer 5, WinPreview.
        ctrl.triggers["Attack0"] = new KeyValuePair<int, string>(2, "Attack.Attack");
        ctrl.triggers["Attack1"] = new KeyValuePair<int, string>(2, "Attack.Attack2");
        ctrl.triggers["Attack2"] = new KeyValuePair<int, string>(2, "Attack.Attack3");
        ctrl.triggers["WinOver"] = new KeyValuePair<int, string>(5, "WinPreview.Over");
        go.AddComponent<Animator>().runtimeAnimatorController = ctrl;
        // Three effect children, named 0 to 2, each with its own ParticleSystem.
        for (int i = 0; i < 3; i++) Fixture.Child(go, "Effect/" + i).AddComponent<ParticleSystem>();
        Fixture.Child(go, "FlyEffct");
    }

    static GameObject Player(Transform parent)
    {
        // Builds one player under parent. PlayerController is added last, once every child object
        // and the lockMove prefab are in place.
        var go = Go("Player", parent);
        go.AddComponent<NavMeshAgent>();
        // Two "Point" objects go under Container.
        for (int i = 0; i < 2; i++) Go("Point", Fixture.Child(go, "Container").transform);
        Add<ParticleSystem>(go, "ResurrectionEffect");
        Pick(go, "Select/Lock", "SelectOK", "SelectFaild", "Mode", "RecoveryHPEffect", "SliderPoint", "shadow");
        Add<Camera>(go, "Camera").gameObject.AddComponent<WinCameraToMecha>();
        Add<ParticleSystem>(go, "Range/Circle").gameObject.AddComponent<ParticleSystemRenderer>();
        Add<ParticleSystem>(go, "Arrow");
        for (int i = 0; i < 2; i++) Add<ParticleSystemRenderer>(go, "Arrow/" + i);
        go.AddComponent<PlayerController>().lockMove = Fixture.Prefab("Fx/LockMove");
        return go;
    }

    /// <summary>
    /// Builds the skill button layout under parent/name: a Button image, plus a CoolingMask image
    /// that holds a Progress image and a Text. It returns the name object itself, so tests click
    /// its Button child.
    /// </summary>
    static GameObject Button(GameObject parent, string name)
    {
        Add<Image>(parent, name + "/Button");
        Add<Image>(parent, name + "/CoolingMask/Progress");
        Add<Text>(parent, name + "/CoolingMask/Text");
        parent.transform.Find(name + "/CoolingMask").gameObject.AddComponent<Image>();
        return parent.transform.Find(name).gameObject;
    }

    /// <summary>A settlement screen: the score rows, stars, grade, drops grid and buttons.</summary>
    static VictorySettlementController Settlement(Transform parent, string name)
    {
        // Starts inactive. Tests treat the screen becoming active as the sign that it has opened.
        var go = Go(name, parent, false);
        // Each grid gets one Row template with a Desc text and a Value text.
        foreach (string grid in new[] { "DataViewGrid/Row", "StarDataViewGrid/Row" })
        {
            Add<Text>(go, grid + "/Desc");
            Add<Text>(go, grid + "/Value");
        }
        Pick(go, "StarDataViewGrid/Row/Star/Enable", "MechaPoint", "MainMenu", "NextLevel", "Effect", "Tips/Icon");
        // Three star slots, 0 to 2, each with an Enable child.
        for (int i = 0; i < 3; i++) Fixture.Child(go, "StarContainer/" + i + "/Enable");
        Add<Text>(go, "TotalScore");
        Add<Text>(go, "Global");
        Add<Image>(go, "Evaluate/Sub");
        Fixture.Child(go, "Evaluate").AddComponent<Image>();
        Add<Image>(go, "PakageGrid/Item/Icon");
        Add<Text>(go, "PakageGrid/Item/Count");
        Add<Image>(go, "Tips/Icon");
        Add<Text>(go, "Tips/Name");
        Add<Text>(go, "Tips/Desc");
        var v = go.AddComponent<VictorySettlementController>();
        // effList order is Eff0, Eff1, Eff2. Pick returns Eff0 itself after creating its two
        // effect children, and the other two come from their CanvasGroups' transforms.
        v.effList = new[] { Pick(Fixture.Child(go, "Eff0"), "Effect", "Effect1"), Add<CanvasGroup>(go, "Eff1").transform, Add<CanvasGroup>(go, "Eff2").transform };
        return v;
    }

    static FailViewController Fail(Transform parent)
    {
        // The fail screen also starts inactive. LevelIsLostWhenLifeRunsOut waits for it to become
        // active.
        var go = Go("Lose", parent, false);
        Add<Image>(go, "ReturnGame");
        Pick(go, "Stronger", "MainMenu", "MechaPoint", "backBtn", "ButtonGrid/MechaLevel", "ButtonGrid/Tower");
        Add<Text>(go, "Desc1");
        Add<Text>(go, "Level");
        for (int i = 0; i < 3; i++) Add<Text>(go, "Grid/" + i);
        Add<Image>(go, "Package");
        return go.AddComponent<FailViewController>();
    }

    /// <summary>
    /// canvasMain must already hold an AllUI child, and its parent must be the UIManager object.
    /// </summary>
    static BattleUIHUD Hud(GameObject canvasMain)
    {
        // ui is CanvasMain's parent. The end screens built below go there, beside CanvasMain
        // rather than inside AllUI.
        Transform main = canvasMain.transform.Find("AllUI"), ui = canvasMain.transform.parent;
        var go = Go("BattleUIHUD", main);
        Pick(go, "Mask", "SkillPreview/Effect");
        Add<Image>(go, "zuanShiPackage");
        Add<Image>(go, "MapRed");
        Add<Image>(go, "guoBaoPackage");
        Add<Image>(go, "SkillPreview/MechaIcon");
        Add<Image>(go, "SkillPreview/Image");
        Add<Image>(go, "SkillPreview/SkillTextIcon");
        var hud = go.AddComponent<BattleUIHUD>();
        hud.canvasMain = canvasMain.GetComponent<CanvasGroup>();
        // An empty icon array.
        hud.icons = new Sprite[0];
        hud.skillButton = Button(go, "SkillButton");
        hud.mapskillButton = Button(go, "MapSkillButton");
        hud.supportSkill = Pick(Fixture.Child(go, "SupportSkill"), "Button", "CoolingMask", "Effect").gameObject;
        Add<Image>(hud.supportSkill, "Button");
        hud.nextWave = Pick(Fixture.Child(go, "NextWave"), "Eff", "TouchWarning/Finger").gameObject;
        hud.nextWaveProgress = Add<Image>(go, "WaveProgress");
        hud.skillPreview = go.transform.Find("SkillPreview").gameObject.AddComponent<CanvasGroup>();
        hud.skillMapPreview = Add<CanvasGroup>(go, "MapPreview");
        // The mecha head template starts inactive. It gets one Mode child per mecha model name,
        // which includes every resName the tests pass to Mecha.
        var head = Go("MechaHead", Fixture.Child(go, "MechaHeadGrid").transform, false);
        Add<RawImage>(head, "Icon");
        Add<Image>(head, "IconImage");
        Add<Image>(head, "CoolingMask");
        foreach (string m in new[] { "BLZB", "PTZB", "CMZB", "XCZB", "XGZB", "MTZB" }) Fixture.Child(head, "Mode/" + m);
        Add<Camera>(head, "Camera");
        hud.mechaDie = head.AddComponent<BattleMechaHead>();
        // A single render texture.
        hud.mechaDie.texttureSum = new Texture[] { new RenderTexture() };
        hud.bossSlider = Add<Slider>(go, "BossSlider");
        hud.playerBloodSlider = Add<Slider>(go, "HeadSlider");
        hud.creepCount = Add<Text>(go, "CreepCount");
        hud.chestUI = Add<ChestUIController>(go, "ChestUI");
        // Hidden at start. AChestDropShowsTheChestScreenAndItsPackage waits for it to show after
        // the chest creep dies.
        hud.chestUI.gameObject.SetActive(false);
        hud.startGameBuildEffect = Fixture.Prefab("Fx/Build");
        hud.startGameBuildEffect.AddComponent<ParticleSystem>();
        hud.chestPrefab = Fixture.Prefab("Drop/Chest");
        Pick(hud.chestPrefab, "Effect");
        hud.chestPrefab.AddComponent<Animator>();
        // Both drop prefabs carry a ChestController, and only the type separates the chest from
        // the gold drop.
        hud.chestPrefab.AddComponent<ChestController>().type = ChestController.Type.Chest;
        hud.goldPrefab = Fixture.Prefab("Drop/Gold");
        hud.goldPrefab.AddComponent<ChestController>().type = ChestController.Type.Gold;
        hud.energyAnim = Fixture.Prefab("Fx/Energy");
        hud.energyAnim.AddComponent<CanvasGroup>();
        hud.energyAnim.AddComponent<Text>();
        hud.energyAnim.AddComponent<PlayAnimReward>();
        // The energy animation prefab is kept inactive.
        hud.energyAnim.SetActive(false);
        // Win and HappyPlayEnds share the settlement layout. Lose uses the fail layout.
        hud.winOver = Settlement(ui, "Win");
        hud.loseOver = Fail(ui);
        hud.happyPlayEnds = Settlement(ui, "HappyPlayEnds");
        var drop = Go("DropMessage", main);
        Add<Text>(drop, "Text");
        Add<Text>(drop, "Con/Item").gameObject.AddComponent<Image>();
        hud.dropMessage = drop.AddComponent<DropUIMessage>();
        // dropCon is the Con child made just above, which holds the item text and image.
        hud.dropMessage.dropCon = drop.transform.Find("Con");
        return hud;
    }

    /// <summary>Boots the game, makes the menu's choices (level 1002, no plot; mecha 6030; map skill 800001) and
    /// starts the level scene with its paths; the waves are made next, then Level wakes the scene.</summary>
    internal static void Boot()
    {
        // Fixture.Boot runs first. The 1002 scene is loaded and one frame is run before any
        // LocalModel field is written.
        Fixture.Boot();
        SceneManager.LoadScene("1002");
        Engine.Frame(Engine.frameTime);
        PlayerPrefs.SetInt("GuideIndex", 1000);
        LocalModel m = LocalModel.Instance;
        m.guideState = GuideState.Finished;
        m.levelType = LocalModel.LevelType.levelIN;
        m.LevelID = 1002;
        m.DifficultyModeType = LocalModel.DifficultyMode.Easy;
        // These choices match the prefabs registered just below: mecha 6030 with the MTZB model
        // and skill, and map skill 800001 with LTSDSkill. Tests that switch mecha or map skill
        // register matching prefabs themselves.
        m.SelectMechaID = 6030;
        m.EquipSupportMechaID = 0;
        m.MapSkillID = 800001;
        // With MorePlayer false, Level builds a single Player directly under root.
        m.MorePlayer = false;
        Mecha("MTZB");
        Skill("MechaSkill/MTZBSkill", typeof(MTZBSkill), false);
        Skill("MapSkill/LTSDSkill", typeof(LTSDSkill), true);
        Screens();

        // Scene comes last, so a test's Creep and Sub calls after Boot pick up the new near and
        // far paths.
        Scene();
    }

    /// <summary>The level scene's root (awake when Level has built it) and its two paths.</summary>
    static void Scene()
    {
        // Inactive until Level calls SetActive(true).
        root = Go("Level", null, false);
        // Near runs along z = 3 from x = -12 to 12, through the point (0, 0, 3) that the skill
        // tests aim at. Far runs along z = 30 and stops at x = -4. Obstacle (-8, 0, 27) sits just
        // beside it.
        near = Path("Near", new Vector3(-12, 0, 3), new Vector3(12, 0, 3));
        far = Path("Far", new Vector3(-12, 0, 30), new Vector3(-4, 0, 30));
    }

    /// <summary>
    /// life becomes playerLifeCap. The waves go into SpawnManager's list only after the whole tree
    /// is built, right before root is activated. TheUpgradeTipShowsTheChosenNextTowersPrice calls
    /// this with no waves at all.
    /// </summary>
    internal static BattleUIHUD Level(int life, params Wave[] waves)
    {
        var cam = Add<Camera>(root, "Main Camera");
        cam.tag = "MainCamera";
        // Twenty units above the origin, pitched 90 degrees to look straight down.
        // Camera.main.WorldToScreenPoint of a ground point then gives the screen spot the tests
        // press.
        cam.transform.position = new Vector3(0, 20, 0);
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);
        var tdtk = Go("GameControl", root.transform);
        tdtk.AddComponent<GameControl>().playerLifeCap = life;
        var spawn = tdtk.AddComponent<SpawnManager>();
        tdtk.AddComponent<ResourceManager>();
        tdtk.AddComponent<IndicatorControl>();
        tdtk.AddComponent<UIMainControl>();
        tdtk.AddComponent<UIBuildButton>();
        tdtk.AddComponent<UITowerView>();
        Go("BuildManager", root.transform).AddComponent<BuildManager>();
        root.AddComponent<LockAttackController>();
        // In the gold mode, three players go into PlayerContainer, named Player0, Player1 and
        // Player2 by the appended index.
        if (LocalModel.Instance.MorePlayer)
            for (int i = 0; i < 3; i++) Player(Fixture.Child(root, "PlayerContainer").transform).name += i;
        else Player(root.transform);

        UIManager ui = Fixture.Menu();
        ui.canvas.worldCamera = cam;
        StorePrefabs.Audio(ui);
        // The UIManager is moved under root, so it activates together with the level.
        ui.transform.SetParent(root.transform);
        var canvasMain = Go("CanvasMain", ui.transform);
        canvasMain.AddComponent<Canvas>();
        canvasMain.AddComponent<CanvasGroup>();
        Go("EventSystem", ui.transform).AddComponent<EventSystem>();
        Transform all = Go("AllUI", canvasMain.transform).transform;
        var hudT = Go("HUD", all).AddComponent<UIHUD>();
        hudT.playerSlider = Add<Slider>(hudT.gameObject, "PlayerSlider");
        hudT.power = Add<ParticleSystem>(hudT.gameObject, "Power/Fx").transform.parent;
        Pick(hudT.gameObject, "Wave", "KillCount");
        Pick(ui.gameObject, "MechaLoading", "GoldTimer", "CanvasMain/FunctionUI");
        Pick(cam.gameObject, "Mask");
        ui.gameObject.AddComponent<GoldGame>();
        // The skill touch warning is built inactive, with a Finger child.
        Pick(Go("TouchWarning_Skill", all, false), "Finger");
        Go("MonsterCoin", all);
        var plot = Go("Plot", canvasMain.transform);
        Pick(plot, "Active", "Button", "MechaPoint", "MonsterPoint", "Video1", "Video2/Skip", "ClickOn", "Tag");
        Add<Text>(plot, "Name");
        Add<Text>(plot, "Content");
        plot.AddComponent<PlotController>();
        var props = Go("Props", canvasMain.transform);
        var item = Fixture.Child(props, "Grid/Item");
        Add<Image>(item, "Icon");
        Add<Image>(item, "CoolingMask/Icon");
        item.transform.Find("CoolingMask").gameObject.AddComponent<Image>();
        Add<Text>(item, "Count");
        Pick(item, "Add");
        Pick(props, "ClearALLCreep");
        var pc = props.AddComponent<PropController>();
        pc.propPreview = Go("PropPreview", props.transform, false);
        pc.allAOEAttackEffect = Add<ParticleSystem>(props, "AOE");
        pc.Props_bingtianxuandi = Add<ParticleSystem>(props, "Ice");
        pc.powerStart = Add<ParticleSystem>(props, "PowerStart").gameObject;
        pc.timeEffect = Add<CanvasGroup>(props, "TimeEffect");
        // Outside CanvasMain, whose raycasts the tip turns off while it waits for a tap.
        var tips = Go("MonsterTipsManager", ui.transform);
        Pick(tips, "MonsterTipsBtn", "MonsterTips/Model", "MonsterTips/Hand");
        // The tip button's Item template starts inactive.
        Fixture.Child(tips, "MonsterTipsBtn/Item").SetActive(false);
        Add<Text>(tips, "MonsterTips/MonsterName");
        Add<Text>(tips, "MonsterTips/Desc");
        tips.transform.Find("MonsterTips").gameObject.AddComponent<MonsterAddTips>();
        tips.AddComponent<MonsterTipsManager>();
        // Hud must come after CanvasMain, AllUI and the UIManager parent exist, because it looks
        // up both.
        BattleUIHUD hud = Hud(canvasMain);

        // The waves are appended to whatever list SpawnManager already holds.
        spawn.waveList.AddRange(waves);
        root.SetActive(true);
        // Tests start from the state left after these first half second of frames.
        Engine.Run(0.5f);
        return hud;
    }

    /// <summary>The screens a battle opens through UIManager: the confirm dialog, the bought tip and the package offer.</summary>
    static void Screens()
    {
        // Registered during Boot, before any scene object exists. LevelIsLostWhenLifeRunsOut
        // clicks the Dialog's "Active/Buy" to pay for a revival.
        StorePrefabs.Screen("Dialog", "Active/Content:T", "Active/Buy", "Active/Close").AddComponent<Dialog>();
        StorePrefabs.Screen("OkBuyTip", "Image:I").AddComponent<OkBuyTip>().icons = new Sprite[0];
        StorePrefabs.Package();
    }

    /// <summary>
    /// Reads the stored count of an item id through StorePrefabs.
    /// </summary>
    static int Item(uint id) { return StorePrefabs.Count(id); }

    /// <summary>Runs frames until the condition holds, at most the given seconds.</summary>
    internal static void RunUntil(System.Func<bool> done, float seconds)
    {
        // done is checked before every frame, so no frame runs if it already holds. Time advances
        // in steps of frameTime until the condition holds or the time limit is reached, whichever
        // is first. It returns silently on timeout, which is why tests assert the condition again
        // afterwards.
        for (float t = 0; t < seconds && !done(); t += Engine.frameTime) Engine.Frame(Engine.frameTime);
    }

    internal static int[] Record(uint level)
    {
        // Returns null when the level has no Easy-mode data, as after a loss of 1002. Otherwise it
        // copies the saved list into an array.
        var data = SaveDataManager.Instance.GetLevelData(level, LocalModel.DifficultyMode.Easy);
        return data == null ? null : data.data.ToArray();
    }

    /// <summary>
    /// Returns every active UnitCreep, including the stones made by Obstacle. This is why the skill
    /// tests exclude stone when they pick the walking creep.
    /// </summary>
    internal static UnitCreep[] Creeps() { return Object.FindObjectsOfType<UnitCreep>(); }

    [Fact]
    public void LevelRunsFromSpawnToSettlement()
    {
        Boot();
        // A fixed seed makes the random draws in this run repeat from one run to the next.
        Random.InitState(7);
        // One of item 103 in stock, which the prop grid spends later in this test.
        SaveDataManager.Instance.SaveItemData(new SaveDataManager.ItemData(103, 1));
        GameObject grunt = Creep("101", 100, 2), runner = Creep("101", 100, 4), tough = Creep("201", 400, 1);
        // Life 3. Two grunts walk near, then one fast runner and two tough creeps walk far.
        BattleUIHUD hud = Level(3, Wave(8, Sub(grunt, 2)), Wave(8, Sub(runner, 1, false)), Wave(8, Sub(tough, 2, false)));
        int gold = Item(40001);
        // Clicking the wave button is what starts the game.
        Fixture.Click(hud.nextWave);
        Assert.True(GameControl.IsGameStarted());
        RunUntil(() => hud.totalCreepCount == 2, 10);
        Assert.Equal(0, SpawnManager.GetCurrentWaveID());
        // Life drops from 3 to 2 once a creep reaches the base.
        RunUntil(() => GameControl.GetPlayerLife() == 2, 12);
        // Waits for the third wave to be under way with both of its creeps alive before spending
        // the prop.
        RunUntil(() => SpawnManager.GetCurrentWaveID() == 2 && Creeps().Length == 2, 12);
        Fixture.Click(PropController.Instance.grid.Find("103").gameObject);
        RunUntil(() => GameControl.IsGameOver(), 5);
        Assert.Equal(4, hud.totalCreepCount);
        Assert.True(LocalModel.Instance.IsGameWin);
        RunUntil(() => hud.winOver.gameObject.activeSelf, 10);
        // Before the end pose the selection collider, like the health bar's point, is taken back from the model.
        Assert.NotNull(PlayerController.Instance.transform.Find("Select"));
        Engine.Run(4);
        // The single 103 in stock has been spent.
        Assert.Equal(0, Item(103));
        Assert.True(hud.TotalGold > 0);
        // After settlement, the gold item has grown by the battle's TotalGold plus a further 250.
        Assert.Equal(gold + hud.TotalGold + 250, Item(40001));
        // A creep got through, so the clear-all row and its star stay empty.
        Assert.Equal(new[] { 0, 0, 500, 1, 1 }, Record(1002));
        // Winning 1002 unlocks 1003, and 1003 gets a record with only its last entry set.
        Assert.Equal(1003u, SaveDataManager.Instance.GetLockLevel(LocalModel.DifficultyMode.Easy));
        Assert.Equal(new[] { 0, 0, 0, 0, 1 }, Record(1003));
        // The package offer is the current screen after the win.
        Assert.Equal("Package", UIManager.Instance.GetCurrentUI().name);
        // NextLevel leaves the level for MainTown and asks the town to open LevelMode.
        Fixture.Click(UITools.RecursiveSearch(hud.winOver.transform, "NextLevel").gameObject);
        Engine.Frame(Engine.frameTime);
        Assert.Equal("LevelMode", LocalModel.Instance.NavigationUIName);
        Assert.Equal("MainTown", SceneManager.GetActiveScene().name);
        LocalModel.Instance.NavigationUIName = null;
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void LevelIsLostWhenLifeRunsOut()
    {
        Boot();
        // Puts 100 of item 40002 in stock, the amount one paid revival takes.
        SaveDataManager.Instance.SaveItemData(new SaveDataManager.ItemData(40002, 100));
        int diamonds = Item(40002), energy = Item(40003);
        // The brute (5000 HP, damage 400, speed 4) walks near and kills the mecha. Two 3000-HP
        // walls follow it on near, and two runners take the far path.
        GameObject brute = Creep("201", 5000, 4, UnitCreepBase.TYPE.Normal, 400), wall = Creep("101", 3000, 2), runner = Creep("101", 100, 4);
        BattleUIHUD hud = Level(2, Wave(12, Sub(brute, 1)), Wave(12, Sub(wall, 2)), Wave(30, Sub(runner, 2, false)));
        PlayerController mecha = PlayerController.Instance;
        Fixture.Click(hud.nextWave);
        RunUntil(() => mecha.isDie, 10);
        Assert.Equal(1, LocalModel.Instance.MechaDieCount);
        RunUntil(() => GameControl.GetPlayerLife() == 1, 10);
        // Tapping the dead mecha's head opens the Dialog, and its Buy button pays for the revival.
        Fixture.Click(hud.mechaDie.gameObject);
        Engine.Run(0.1f);
        Fixture.Click(UIManager.Instance.GetCurrentUI().transform.Find("Active/Buy").gameObject);
        RunUntil(() => !mecha.isDie, 3);
        Assert.Equal(diamonds - 100, Item(40002));
        // A paid revival brings the mecha back at full HP.
        Assert.Equal(mecha.data.MaxHP, mecha.data.HP);
        // Waits until the mecha blocks two creeps, then snapshots their HP before the skill.
        RunUntil(() => Creeps().Count(c => c.IsStop) == 2, 20);
        float[] hp = Creeps().Select(c => c.HP).ToArray();
        Fixture.Click(hud.skillButton.transform.Find("Button").gameObject);
        RunUntil(() => mecha.IsSkill, 5);
        RunUntil(() => !mecha.IsSkill, 10);
        // The MTZB skill takes exactly 900 from each blocked creep.
        Assert.Equal(hp.Select(h => h - 900), Creeps().Select(c => c.HP));
        RunUntil(() => GameControl.IsGameOver(), 40);
        Assert.Equal(0, GameControl.GetPlayerLife());
        Assert.False(LocalModel.Instance.IsGameWin);
        RunUntil(() => hud.loseOver.gameObject.activeSelf, 5);
        Engine.Run(1);
        // One second after the lose screen shows, item 40003 stands 5 above its starting count.
        Assert.Equal(energy + 5, Item(40003));
        Assert.Null(Record(1002));
        // A loss saves no record and leaves the lock level at 1001.
        Assert.Equal(1001u, SaveDataManager.Instance.GetLockLevel(LocalModel.DifficultyMode.Easy));
        Fixture.Click(UITools.RecursiveSearch(hud.loseOver.transform, "ReturnGame").gameObject);
        // The level is torn down after ReturnGame. A destroyed component compares equal to null
        // under Unity's equality, which ends the wait.
        RunUntil(() => hud == null, 3);
        // Once the level is left, item 40003 is back to its starting count.
        Assert.Equal(energy, Item(40003));
        Assert.Equal(1, Time.timeScale);
        // Builds a second level in the same run. Scene runs first so the new Sub takes the new
        // near path, and the death count is expected to start again from 0.
        Scene();
        Level(2, Wave(12, Sub(Creep("101", 100, 2), 1)));
        Assert.Equal(0, LocalModel.Instance.MechaDieCount);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void ADeadMechaRevivesForFreeAfterItsResurrectionTime()
    {
        Boot();
        int diamonds = Item(40002);
        GameObject brute = Creep("201", 5000, 4, UnitCreepBase.TYPE.Normal, 400), crawler = Creep("101", 100, 0.2f);
        // One 60-second wave: the brute kills the mecha on near while a crawler at speed 0.2 walks
        // far.
        BattleUIHUD hud = Level(5, Wave(60, Sub(brute, 1), Sub(crawler, 1, false)));
        PlayerController mecha = PlayerController.Instance;
        Fixture.Click(hud.nextWave);
        RunUntil(() => mecha.isDie, 10);
        // Time of death, measured against Time.time once the mecha is back.
        float died = Time.time;
        RunUntil(() => !mecha.isDie, 25);
        Assert.False(mecha.isDie);
        // ResurrectionTime 10 counts 0.01 a fixed step (0.02 s): 20 s, then the 1 s revival clip.
        Assert.InRange(Time.time - died, 20.5f, 21.5f);
        // Reviving after the wait costs no 40002.
        Assert.Equal(diamonds, Item(40002));
        Assert.Empty(Engine.exceptions);
    }

    // A boss wave is announced by its banner, whose icon pulses on each of its two cycles; the mecha blocks the boss
    // beside its StopCount (2) other creeps, and the boss's death gives back neither a slot nor a count: a third creep
    // walks past.
    [Fact]
    public void ABossWaveIsAnnouncedAndTheBlockedBossHoldsNoOtherCreepsPlace()
    {
        Boot();
        // Both creeps get 100000 HP, so only the direct damage dealt below kills anything.
        GameObject boss = Creep("201", 100000, 2), grunt = Creep("101", 100000, 2);
        // The test finds the boss by this name when it kills it below.
        boss.name = "201_Boss";
        // The boss is followed by three grunts spawned at interval 3, all on the near path.
        BattleUIHUD hud = Level(5, Wave(60, Sub(boss, 1), Sub(grunt, 3, true, 3)));
        // The banner is built after Level, starts inactive and is handed to the HUD before the
        // wave starts, so its showing on the click comes from the boss wave.
        GameObject banner = Go("BossPreview", hud.transform, false);
        hud.bossPreview = banner.AddComponent<BossPreview>();
        hud.bossPreview.bottom = (RectTransform)Fixture.Child(banner, "Bottom").transform;
        hud.bossPreview.top = (RectTransform)Fixture.Child(banner, "Top").transform;
        hud.bossPreview.bg = (RectTransform)Fixture.Child(banner, "Bg").transform;
        hud.bossPreview.boss = Add<CanvasGroup>(banner, "Boss");
        Transform icon = hud.bossPreview.boss.transform;
        Fixture.Click(hud.nextWave);
        Assert.True(banner.activeSelf);
        // last starts at 1, so a first frame already above scale 1 counts as a pulse. Each later
        // crossing from 1 or below to above 1 adds one. Example: scale 1, 1.2, 1.1, 0.9, 1.3
        // counts two pulses.
        int pulses = 0;
        float last = 1;
        RunUntil(() =>
        {
            if (icon.localScale.x > 1 && last <= 1) pulses++;
            last = icon.localScale.x;
            return !banner.activeSelf;
        }, 5);
        Assert.Equal(2, pulses);
        // The banner leaves the time scale at 1 once it closes.
        Assert.Equal(1, Time.timeScale);
        // Three blocked creeps means the boss plus StopCount (2) others.
        RunUntil(() => Creeps().Count(c => c.IsStop) == 3, 15);
        Creeps().Single(c => c.name.Contains("Boss")).ApplyDamage(100000);
        // Waits until all three grunts are out and each has either walked past x = 2 or been
        // stopped.
        RunUntil(() => Creeps().Length == 3 && Creeps().All(c => c.transform.position.x > 2 || c.IsStop), 15);
        Assert.Equal(2, Creeps().Count(c => c.IsStop));
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void AChestDropShowsTheChestScreenAndItsPackage()
    {
        Boot();
        // The 9901 creep drops the chest when killed. The slow 101 creep beside it keeps the wave
        // from ending.
        BattleUIHUD hud = Level(5, Wave(30, Sub(Creep("9901", 100, 0.5f), 1, false), Sub(Creep("101", 100, 0.3f), 1, false)));
        Fixture.Click(hud.nextWave);
        Engine.Run(0.1f);
        Fixture.Click(Object.FindObjectOfType<MonsterAddTips>().gameObject);
        // 100 damage equals the 9901 creep's full HP.
        Creeps().Single(c => c.unitName == "9901").ApplyDamage(100);
        RunUntil(() => hud.chestUI.gameObject.activeSelf, 3);
        Assert.True(hud.chestUI.gameObject.activeSelf);
        // The chest screen's clip sends its animation event.
        hud.chestUI.gameObject.SendMessage("ShowBlack", null);
        GameObject package = UIManager.Instance.GetCurrentUI();
        // The package screen opens with the single argument 7u.
        Assert.Equal(new object[] { 7u }, package.GetComponent<UIArgs>().Args);
        Engine.Run(0.05f);
        // The billing answer is set before the package's Button is clicked. The purchase leaves
        // three of item 101.
        AndroidJavaObject.billingAnswer = "1";
        Fixture.Click(StorePrefabs.Find(package, "Button"));
        Engine.Run(0.1f);
        Assert.Equal(3, Item(101));
        // After the purchase, time runs at normal speed, nothing is dropping and the chest screen
        // is closed.
        Assert.Equal(1, Time.timeScale);
        Assert.False(LocalModel.Instance.isDroping);
        Assert.False(hud.chestUI.gameObject.activeSelf);
        Assert.Empty(Engine.exceptions);
    }

    // Aiming a skill stops only the wave button's loops: a gold drop falling meanwhile still lands, so the end screens,
    // which wait for it, can show.
    [Fact]
    public void AGoldDropLandsThoughASkillIsAimedWhileItFalls()
    {
        Boot();
        // A fixed seed is set before the kill.
        Random.InitState(1);
        // Two slow creeps walk far at interval 1.
        BattleUIHUD hud = Level(5, Wave(30, Sub(Creep("101", 100, 0.3f), 2, false)));
        PlayerController.Instance.lockMove.AddComponent<ParticleSystem>();
        Fixture.Click(hud.nextWave);
        Engine.Run(0.1f);
        // After 0.1 s only the first creep has spawned, so Single holds.
        Creeps().Single().ApplyDamage(100);
        Engine.Run(0.1f);
        // The kill has set a drop falling.
        Assert.True(LocalModel.Instance.isDroping);
        // Starts aiming the map skill while the drop falls, then presses the mouse over the
        // origin.
        Fixture.Click(hud.mapskillButton.transform.Find("Button").gameObject);
        Engine.Run(0.1f);
        Input.mousePosition = Camera.main.WorldToScreenPoint(Vector3.zero);
        Engine.PressMouse(0);
        RunUntil(() => !LocalModel.Instance.isDroping, 3);
        Assert.False(LocalModel.Instance.isDroping);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void ThePTZBSkillsTriggerHitsTheCreepInItsBoxEachPulse()
    {
        Boot();
        // Mecha 2030 is paired with the PTZB model and skill registered just after.
        LocalModel.Instance.SelectMechaID = 2030;
        Mecha("PTZB");
        GameObject ptzb = Skill("MechaSkill/PTZBSkill", typeof(PTZBSkill), false);
        Add<ParticleSystem>(ptzb, "Effect/Wave");
        // The plane the player aims on, and the skill's trigger box that its pulses turn on and off.
        var aim = Go("SkillMask", ptzb.transform, false);
        aim.layer = LayerMask.NameToLayer("SkillMask");
        aim.AddComponent<BoxCollider>().size = new Vector3(30, 0, 30);
        var box = ptzb.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.enabled = false;
        box.size = new Vector3(30, 2, 30);
        // A creep with 10000 HP walks near into the mecha.
        BattleUIHUD hud = Level(5, Wave(30, Sub(Creep("101", 10000, 2), 1)));
        PlayerController mecha = PlayerController.Instance;
        // The skill's config does not attack obstacles, so a scene obstacle in the box stands.
        UnitCreep stone = Obstacle(1, new Vector3(8, 0, 8));
        Fixture.Click(hud.nextWave);
        // Waits until the creep is blocked, then reads its HP before the skill.
        RunUntil(() => Creeps().Any(c => c.IsStop), 10);
        float hp = Creeps().Single(c => c != stone).HP;
        Fixture.Click(hud.skillButton.transform.Find("Button").gameObject);
        Engine.Run(0.1f);
        // Aims at (0, 0, 3) on the near path, where the blocked creep stands.
        Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(0, 0, 3));
        Engine.PressMouse(0);
        RunUntil(() => !mecha.IsSkill, 10);
        // SkillTime 3 in pulses of 0.35 s: nine hits of ATK 300.
        Assert.Equal(hp - 2700, Creeps().Single(c => c != stone).HP);
        // The stone still has all 50 HP that Obstacle gives it.
        Assert.Equal(50, stone.HP);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void AGZDDsMissilesHitTheCreepAndSpareTheObstacleBesideIt()
    {
        Boot();
        LocalModel.Instance.SelectMechaID = 5030;
        Mecha("XGZB");
        GameObject agzdd = Skill("MechaSkill/AGZDDSkill", typeof(AGZDDSkill), false);
        // Missile speed set to 20.
        agzdd.GetComponent<AGZDDSkill>().speed = 20;
        Add<ParticleSystem>(agzdd, "Effect/Hit");
        // The skill flattens its aim plane to a unit square; the scale spreads it over the field.
        var aim = Go("SkillMask", agzdd.transform, false);
        aim.layer = LayerMask.NameToLayer("SkillMask");
        aim.AddComponent<BoxCollider>();
        aim.transform.localScale = new Vector3(30, 1, 30);
        // Speed 0 keeps the creep where it spawns, so the aim below lands on it.
        BattleUIHUD hud = Level(5, Wave(30, Sub(Creep("101", 10000, 0), 1)));
        PlayerController mecha = PlayerController.Instance;
        Fixture.Click(hud.nextWave);
        Engine.Run(0.5f);
        UnitCreep creep = Creeps().Single();
        // The skill's config does not attack obstacles, so a scene obstacle among the hits stands.
        UnitCreep stone = Obstacle(1, creep.transform.position + new Vector3(0.3f, 0, 0));
        Fixture.Click(hud.skillButton.transform.Find("Button").gameObject);
        Engine.Run(0.1f);
        Input.mousePosition = Camera.main.WorldToScreenPoint(creep.transform.position);
        Engine.PressMouse(0);
        RunUntil(() => !mecha.IsSkill, 10);
        // One more second lets the last missiles land after the skill ends.
        Engine.Run(1);
        // Six missiles of ATK 300, each landing within 1 of the aim.
        Assert.Equal(10000 - 1800, creep.HP);
        Assert.Equal(50, stone.HP);
        Assert.Empty(Engine.exceptions);
    }

    // Skills and their effects: support auras and heals, map skills, BLZB's strike box, the ranged attack's
    // lunge and the particle scaler.

    /// <summary>Equips a support mecha and registers its support skill's prefab.</summary>
    static void Support(uint mecha, string skill, System.Type type)
    {
        LocalModel.Instance.EquipSupportMechaID = mecha;
        Skill("SupportSkill/" + skill, type, false);
    }

    [Theory]
    [InlineData(1001u, "AOEAttackSkill", typeof(AOEAttackSkill))]
    [InlineData(2001u, "AOESlowSkill", typeof(AOESlowSkill))]
    [InlineData(4001u, "HPAdd", typeof(HPAdd))]
    [InlineData(5001u, "PowerAddSkill", typeof(PowerAddSkill))]
    public void ASupportSkillIsClosedWhileTheMechaIsDead(uint support, string skill, System.Type type)
    {
        Boot();
        Support(support, skill, type);
        // A slow brute with damage 400 and 50000 HP walks near, kills the mecha and stays beside
        // it.
        BattleUIHUD hud = Level(5, Wave(60, Sub(Creep("201", 50000, 1, UnitCreepBase.TYPE.Normal, 400), 1)));
        PlayerController mecha = PlayerController.Instance;
        Fixture.Click(hud.nextWave);
        RunUntil(() => mecha.isDie, 20);
        UnitCreep creep = Creeps().Single();
        // Snapshots the creep's HP and the mecha's HP right after the death.
        float hp = creep.HP, mechaHP = mecha.data.HP;
        Engine.Run(2.5f);
        // The creep is still within 4 of the dead mecha, so any aura or strike from the support
        // would reach it.
        Assert.True(Vector3.Distance(creep.transform.position, mecha.transform.position) < 4);
        Assert.Equal(hp, creep.HP);
        Assert.Equal(1, creep.slowMultiplier);
        // Across these cases: no damage, no slow (multiplier still 1) and no heal while the mecha
        // is dead.
        Assert.Equal(mechaHP, mecha.data.HP);
        // The mecha hit the creep before it died; killing the creep now grants nothing.
        int[] rsc = Object.FindObjectOfType<ResourceManager>().rscList.ToArray();
        creep.ApplyDamage(hp);
        Engine.Run(0.1f);
        Assert.Equal(rsc, Object.FindObjectOfType<ResourceManager>().rscList);
        Assert.Empty(Engine.exceptions);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void HealingStopsAtMaxHP(bool passive)
    {
        Boot();
        // The support heal gives 5 every 2 s; the passive recovery (type 6) 10 every second.
        gamedef.SkillDefine recovery = SkillConfigHelper.Instance.Get(160003);
        string values = recovery.Values;
        // The passive case rewrites the shared config entry, and the support case equips HPAdd
        // instead.
        if (passive) recovery.Values = "6/10/1";
        else Support(4001, "HPAdd", typeof(HPAdd));
        // The finally block restores Values on the shared config entry, even when an assertion
        // fails, so later tests read the original.
        try
        {
            BattleUIHUD hud = Level(5, Wave(60, Sub(Creep("101", 100, 0.2f), 1, false)));
            PlayerController mecha = PlayerController.Instance;
            Fixture.Click(hud.nextWave);
            Engine.Run(0.5f);
            // HP is set 8 below max. The passive 10 overshoots in one tick and the second support
            // 5 overshoots too, so ending exactly at MaxHP shows that healing is capped.
            mecha.data.HP = mecha.data.MaxHP - 8;
            Engine.Run(1);
            Assert.True(mecha.recoveryHPEff.activeSelf);
            Engine.Run(5);
            Assert.Equal(mecha.data.MaxHP, mecha.data.HP);
            Assert.False(mecha.recoveryHPEff.activeSelf);
        }
        finally
        {
            recovery.Values = values;
        }
        Assert.Empty(Engine.exceptions);
    }

    [Theory]
    [InlineData(700001u, typeof(HQSkill))]
    [InlineData(900001u, typeof(BCSkill))]
    public void AMapSkillLetGoOverNothingCanBeCastAgain(uint id, System.Type type)
    {
        Boot();
        LocalModel.Instance.MapSkillID = id;
        // Registered as a map skill, so it sits on its Skill child.
        GameObject skill = Skill("MapSkill/" + type.Name, type, true);
        // Each map skill gets Start, Loop and End effects.
        foreach (string e in new[] { "Start", "Loop", "End" }) Add<ParticleSystem>(skill, "Effect/" + e);
        BattleUIHUD hud = Level(5, Wave(60, Sub(Creep("101", 10000, 0.3f), 1, false)));
        Fixture.Click(hud.nextWave);
        Engine.Run(1);
        UnitCreep creep = Creeps().Single();
        GameObject button = hud.mapskillButton.transform.Find("Button").gameObject;
        // The first cast at (10, 0, -10) hits no path and no creep. The second, on the creep, must
        // still be accepted.
        foreach (Vector3 at in new[] { new Vector3(10, 0, -10), creep.transform.position })
        {
            Fixture.Click(button);
            Engine.Run(0.1f);
            Input.mousePosition = Camera.main.WorldToScreenPoint(at);
            Engine.PressMouse(0);
            Engine.Run(0.5f);
        }
        // The second cast has put the map skill in use.
        Assert.True(LocalModel.Instance.isUseMapSkill);
        RunUntil(() => !LocalModel.Instance.isUseMapSkill, 8);
        // ATK 120 a tick of 1 s, over SkillTime 5.
        Assert.InRange(creep.HP, 10000 - 120 * 6, 10000 - 120 * 4);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void BLZBsStrikeBoxIsBackToNothingForTheNextStrike()
    {
        Boot();
        // Mecha 1030 is paired with the BLZB model and skill registered just after.
        LocalModel.Instance.SelectMechaID = 1030;
        Mecha("BLZB");
        GameObject blzb = Skill("MechaSkill/BLZBSkill", typeof(BLZBSkill), false);
        blzb.GetComponent<BLZBSkill>().skillSpeed = 0.3f;
        blzb.GetComponent<BLZBSkill>().moveDistance = 6;
        // The strike box starts disabled with zero scale. The last assertions expect it back in
        // exactly this state.
        Add<BoxCollider>(blzb, "AttackBox").enabled = false;
        blzb.transform.Find("AttackBox").localScale = Vector3.zero;
        var aim = Go("SkillMask", blzb.transform, false);
        aim.layer = LayerMask.NameToLayer("SkillMask");
        aim.AddComponent<BoxCollider>().size = new Vector3(30, 0, 30);
        BattleUIHUD hud = Level(5, Wave(30, Sub(Creep("101", 100, 0.2f), 1, false)));
        PlayerController mecha = PlayerController.Instance;
        Fixture.Click(hud.nextWave);
        Engine.Run(0.5f);
        Fixture.Click(hud.skillButton.transform.Find("Button").gameObject);
        Engine.Run(0.1f);
        Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(0, 0, 3));
        Engine.PressMouse(0);
        Transform box = mecha.Skill.transform.Find("AttackBox");
        // Waits for the strike box to move forward, then checks that it is on during the strike.
        RunUntil(() => box.localPosition.z > 0, 5);
        Assert.True(box.GetComponent<BoxCollider>().enabled);
        RunUntil(() => !mecha.IsSkill, 5);
        Assert.False(box.GetComponent<BoxCollider>().enabled);
        Assert.Equal(Vector3.zero, box.localPosition);
        Assert.Equal(Vector3.zero, box.localScale);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void TheRangedLungePlaysOnceAnAttack()
    {
        Boot();
        // The Bullet child is added to the loaded MTZB prefab before Level builds the mecha, so
        // the mecha's model carries it.
        GameObject bullet = Fixture.Child(Resources.Load<GameObject>("MechaPlayer/MTZB"), "Bullet");
        bullet.AddComponent<MoveEffect>();
        Level(5, Wave(30, Sub(Creep("101", 100, 0.2f), 1, false)));
        PlayerController mecha = PlayerController.Instance;
        // The model is placed under Mode with its own MTZB name, so the lunge object sits at
        // Mode/MTZB/Bullet.
        Transform lunge = mecha.transform.Find("Mode/MTZB/Bullet");
        mecha.anim.SetTrigger("Attack0");
        // At 0.6 s the swing is past its halfway point (0.5 of 1 s) and inside the 0.2 s lunge.
        Engine.Run(0.6f);
        Assert.True(mecha.attackEffect.gameObject.activeSelf);
        Assert.True(lunge.localPosition.z > 0);
        // The lunge takes 0.2 s from the swing's halfway point; the swing lasts 1 s.
        Engine.Run(0.25f);
        Assert.False(mecha.attackEffect.gameObject.activeSelf);
        Assert.Equal(Vector3.zero, lunge.localPosition);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void AParticleScalerScalesItsSystemsByItsSize()
    {
        // Uses Fixture.Fresh instead of Boot, because no level or menu is needed.
        Fixture.Fresh();
        var fx = new GameObject("Fx");
        var spark = Add<ParticleSystem>(fx, "Spark");
        spark.startSize = 2;
        var trail = spark.gameObject.AddComponent<ParticleSystemRenderer>();
        trail.lengthScale = 2;
        trail.velocityScale = 0.5f;
        fx.AddComponent<ScaleParticles>().ScaleSize = 1.5f;
        Engine.Frame(Engine.frameTime);
        // Every value is multiplied by 1.5: start size 2 becomes 3, length scale 2 becomes 3,
        // velocity scale 0.5 becomes 0.75.
        Assert.Equal(new[] { 3, 3, 0.75f }, new[] { spark.startSize, trail.lengthScale, trail.velocityScale });
    }

    [Fact]
    public void WavesCountAndTheCountdownSpawnsTheNext()
    {
        Boot();
        // One fast creep per wave walks far and reaches the base. Three waves take life from 5 to
        // 2.
        GameObject dash = Creep("101", 100, 8);
        BattleUIHUD hud = Level(5, Wave(30, Sub(dash, 1, false)), Wave(30, Sub(dash, 1, false)), Wave(30, Sub(dash, 1, false)));
        int[] rsc = Object.FindObjectOfType<ResourceManager>().rscList.ToArray();
        // -1 means no wave has started yet.
        Assert.Equal(-1, SpawnManager.GetCurrentWaveID());
        Assert.False(GameControl.IsGameStarted());
        Fixture.Click(hud.nextWave);
        Assert.Equal(0, SpawnManager.GetCurrentWaveID());
        // The precision argument compares to one decimal place.
        Assert.Equal(30, SpawnManager.GetTimeToNextSpawn(), 1);
        // Starting the first wave grants no resources.
        Assert.Equal(rsc, Object.FindObjectOfType<ResourceManager>().rscList);
        Engine.Run(0.5f);
        // The wave button hides while the wave runs, then comes back after the clear.
        Assert.False(hud.nextWave.activeSelf);
        RunUntil(() => SpawnManager.instance.waveClearedCount == 1, 3);
        // Compared to the nearest whole second.
        Assert.Equal(20, SpawnManager.GetTimeToNextSpawn(), 0);
        Engine.Run(0.2f);
        Assert.True(hud.nextWave.activeSelf);
        Fixture.Click(hud.nextWave);
        Assert.Equal(1, SpawnManager.GetCurrentWaveID());
        // Calling the second wave early adds between 200 and 250 to the first resource.
        Assert.InRange(Object.FindObjectOfType<ResourceManager>().rscList[0] - rsc[0], 200, 250);
        float start = Time.time;
        RunUntil(() => SpawnManager.GetCurrentWaveID() == 2, 30);
        // The third wave follows on its own countdown, 20 to 22 s after the early call.
        Assert.InRange(Time.time - start, 20, 22);
        // With no wave left, the countdown reads 0.
        Assert.Equal(0, SpawnManager.GetTimeToNextSpawn());
        RunUntil(() => GameControl.IsGameOver(), 3);
        Assert.Equal(2, SpawnManager.GetCurrentWaveID());
        Assert.Equal(2, GameControl.GetPlayerLife());
        Assert.Empty(Engine.exceptions);
    }

    [Theory]
    [InlineData(3, true)]
    [InlineData(1, false)]
    public void ACreepDiesOnceAndTheGameIsWonOnlyWithEveryWaveClearedAndLifeLeft(int life, bool win)
    {
        Boot();
        GameObject slow = Creep("101", 100, 0.5f), dash = Creep("101", 100, 8);
        // The kill reward is 7 of the first resource, which the resource list shows after the
        // kill.
        slow.GetComponent<UnitCreep>().killRsc.Add(7);
        BattleUIHUD hud = Level(life, Wave(30, Sub(slow, 1, false)), Wave(30, Sub(dash, 1, false)));
        int deaths = 0;
        // Counts CreepDie events so that a repeated death would show.
        System.Action<Unit> die = u => deaths++;
        GlobalEvent.CreepDie += die;
        Fixture.Click(hud.nextWave);
        Engine.Run(0.1f);
        UnitCreep creep = Creeps().Single();
        // Three hits of 60 on a 100-HP creep. The second hit kills it (120 ≥ 100), and the third
        // lands on a creep already dead.
        for (int i = 0; i < 3; i++) creep.ApplyDamage(60);
        Engine.Run(0.1f);
        GlobalEvent.CreepDie -= die;
        Assert.Equal(1, deaths);
        Assert.Equal(1, hud.totalCreepCount);
        Assert.Equal(1, SpawnManager.instance.waveClearedCount);
        Assert.Equal(7, Object.FindObjectOfType<ResourceManager>().rscList[0]);
        Assert.False(GameControl.IsGameOver());
        // The fast creep of the second wave reaches the base. Life 3 ends at 2 and wins; life 1
        // ends at 0 and loses.
        RunUntil(() => GameControl.IsGameOver(), 25);
        Assert.Equal(life - 1, GameControl.GetPlayerLife());
        Assert.Equal(win, LocalModel.Instance.IsGameWin);
        Assert.Empty(Engine.exceptions);
    }

    // The clear-all row holds the score the total counts: none for a win that left enemies.
    [Theory]
    [InlineData(true, true, 10, 0, 30, new[] { 2700, 1000, 0, 500, 500, 500 }, 8)]
    [InlineData(true, false, 10, 0, 30, new[] { 2700, 1000, 0, 0, 500, 500 }, 9)]
    [InlineData(true, true, 10, 0, 110, new[] { 1900, 1000, 0, 500, 500, 500 }, 9)]
    [InlineData(true, true, 10, 1, 140, new[] { 1600, 1000, -100, 500, 500, 0 }, 10)]
    [InlineData(true, true, 3, 1, 100, new[] { 2000, 300, -100, 500, 0, 0 }, 11)]
    [InlineData(false, true, 0, 0, 60, new[] { 2400, 0, 0, 0, 0, 500 }, 11)]
    [InlineData(true, true, 5, 0, 400, new[] { 0, 500, 0, 500, 0, 500 }, 12)]
    public void SettlementScoresStarsAndGrade(bool win, bool cleared, int life, int deaths, int seconds, int[] scores, uint grade)
    {
        Fixture.Boot();
        LocalModel.Instance.LevelID = 1002;
        LocalModel.Instance.IsGameWin = win;
        // The start time is set seconds plus 0.5 back. The last argument is true only for full
        // life (10).
        var data = new VictorySettlementController.Data(Time.realtimeSinceStartup - seconds - 0.5f, life, deaths, cleared, life == 10);
        // The cases require the first score to be 3000 minus 10 a second, down to 0 (30 s gives
        // 2700, 400 s gives 0), 100 per life left and -100 per mecha death.
        Assert.Equal(scores, data.ListData.Select(int.Parse));
        Assert.Equal(grade, data.GetEvaluate().ID);
    }

    // Level 1002's prop drops at a rate of 0.3 also where the device writes decimals with a comma (not at 3, always).
    [Fact]
    public void ADropRateReadsAlikeWhereDecimalsTakeAComma()
    {
        Boot();
        BattleUIHUD hud = Level(3, Wave(8, Sub(Creep("101", 100, 2), 1)));
        int prop = Item(102);
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        // de-DE writes decimals with a comma. The finally block restores the culture even when
        // activation throws.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            // The seed is set inside the culture switch, just before the win screen is activated.
            Random.InitState(4);
            // Activating the win screen runs the settlement's drop roll.
            hud.winOver.gameObject.SetActive(true);
        }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
        Assert.Equal(prop, Item(102));
        Assert.Empty(Engine.exceptions);
    }

    /// <summary>A scene obstacle (a creep without a path, its model on the Obstacle layer) with its drop and its tile.</summary>
    static UnitCreep Obstacle(uint id, Vector3 at)
    {
        // A creep prefab with 50 HP and speed 0. It is instantiated straight into the scene, so no
        // wave or path spawns it.
        GameObject prefab = Creep("Stone" + id, 50, 0);
        prefab.transform.Find("Mode").gameObject.layer = LayerMask.NameToLayer("Obstacle");
        // The drop gives 30 gold. BrokenObstaclesLeaveATowerThatShootsTheLockedCreepFirstAndGold
        // checks exactly that gain.
        prefab.AddComponent<DropManager>().ID = id;
        prefab.GetComponent<DropManager>().GoldNumber = 30;
        // The Tile child carries a PlatformTD; a tower ends up standing at the stone's position
        // once the stone breaks.
        Add<PlatformTD>(prefab, "Tile");
        var go = (GameObject)Object.Instantiate(prefab, at, Quaternion.identity);
        return go.GetComponent<UnitCreep>();
    }

    [Fact]
    public void BrokenObstaclesLeaveATowerThatShootsTheLockedCreepFirstAndGold()
    {
        Boot();
        SaveDataManager.Instance.SaveItemData(new SaveDataManager.ItemData(103, 1));
        var tower = Fixture.Prefab("Tower/0");
        tower.layer = LayerMask.NameToLayer("Tower");
        UnitStat stat = tower.AddComponent<UnitTower>().stats[0];
        // Range 6, damage 50, cooldown 0.5.
        stat.range = 6;
        stat.damageMax = 50;
        stat.cooldown = 0.5f;
        // Two 600-HP creeps walk far, past the stone at (-8, 0, 27).
        BattleUIHUD hud = Level(3, Wave(30, Sub(Creep("101", 600, 1), 2, false)));
        // The tower is registered with BuildManager after Level, once the manager exists.
        BuildManager.GetInstance().towerList.Add(tower.GetComponent<UnitTower>());
        UnitCreep stone = Obstacle(1, new Vector3(-8, 0, 27));
        Obstacle(4, new Vector3(8, 0, 20));
        int gold = Item(40001);
        Fixture.Click(hud.nextWave);
        Engine.Run(1.2f);
        // Prop 103 breaks the stone and takes each creep from 600 to 100.
        Fixture.Click(PropController.Instance.grid.Find("103").gameObject);
        RunUntil(() => stone == null, 2);
        Assert.Equal(new Vector3(-8, 0, 27), Object.FindObjectOfType<UnitTower>().transform.position);
        Assert.Equal(gold + 30, Item(40001));
        UnitCreep first = Creeps()[0], last = Creeps()[1];
        // Both creeps are left at 100 HP.
        Assert.Equal(new float[] { 100, 100 }, new[] { first.HP, last.HP });
        Engine.Run(0.1f);
        Input.mousePosition = Camera.main.WorldToScreenPoint(last.transform.position);
        // Pressing on the last creep locks it. The tower kills it while the first creep takes only
        // one 50 hit.
        Engine.PressMouse(0);
        RunUntil(() => last == null, 2);
        Assert.Equal(50, first.HP);
        RunUntil(() => GameControl.IsGameOver(), 5);
        Assert.Equal(4, hud.totalCreepCount);
        // No creep reaches the base, so life stays at 3.
        Assert.Equal(3, GameControl.GetPlayerLife());
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void ACreepWithARangeHurtsAndDestroysTheTowersItPasses()
    {
        Boot();
        // Added under root before Level, so it wakes together with the rest of the level.
        var effects = Go("GameInterface", root.transform).AddComponent<GameInterface>();
        effects.towerHurtEffectPrefab = Fixture.Prefab("Fx/TowerHurt");
        effects.towerDestoryEffectPrefab = Fixture.Prefab("Fx/TowerDestroy");
        var tower = Fixture.Prefab("Tower/0");
        tower.layer = LayerMask.NameToLayer("Tower");
        tower.AddComponent<BoxCollider>();
        tower.AddComponent<UnitTower>().defaultHP = 100;
        GameObject brute = Creep("201", 5000, 1, UnitCreepBase.TYPE.Normal, 40);
        // A range of 4 lets the brute hit towers beside the far path.
        brute.GetComponent<UnitCreep>().stats[0].range = 4;
        BattleUIHUD hud = Level(5, Wave(30, Sub(brute, 1, false)));
        BuildManager.GetInstance().towerList.Add(tower.GetComponent<UnitTower>());
        UnitCreep stone = Obstacle(1, new Vector3(-8, 0, 27));
        // The Tile's collider lets CheckBuildPoint find the tile again at the end.
        stone.transform.Find("Tile").gameObject.AddComponent<BoxCollider>();
        Engine.Run(0.1f);
        // 50 damage equals the stone's full HP, which leaves the tower on its tile.
        stone.ApplyDamage(50);
        Engine.Run(0.1f);
        UnitTower built = Object.FindObjectOfType<UnitTower>();
        bool destroyEffect = false;
        // Records whether the destroyed unit is this tower and whether it carries the destroy
        // effect.
        System.Action<Unit> destroyed = u => destroyEffect = u == built && u.transform.Find("TowerDestroy(Clone)") != null;
        TDTK.TDTK.onTowerDestroyedE += destroyed;
        Fixture.Click(hud.nextWave);
        // The "eff" child marks the first hurt effect, by which time HP stands at 20, 100 minus
        // two hits of 40.
        RunUntil(() => built.transform.Find("eff") != null, 10);
        Assert.Equal(20, built.HP);
        // The next hit of 40 takes the tower below zero.
        RunUntil(() => built == null, 3);
        TDTK.TDTK.onTowerDestroyedE -= destroyed;
        Assert.True(destroyEffect);
        Vector3 tile = Camera.main.WorldToScreenPoint(new Vector3(-8, 0, 27));
        // Once the tower is gone, its tile can take a build again.
        Assert.Equal(_TileStatus.Available, BuildManager.CheckBuildPoint(tile, -1).status);
        Assert.Empty(Engine.exceptions);
    }

    // The upgrade tip shows the price and the text of the next tower it is asked about.
    [Fact]
    public void TheUpgradeTipShowsTheChosenNextTowersPrice()
    {
        Boot();
        Level(5);
        GameObject tip = Go("ToolTips", root.transform);
        tip.AddComponent<CanvasGroup>();
        Add<Text>(tip, "Desc");
        Add<Text>(tip, "Value");
        Add<Image>(tip, "NameIcon");
        tip.AddComponent<ToolTipsPannel>();
        var tower = Fixture.Prefab("Tower/0").AddComponent<UnitTower>();
        tower.iconSprite = new Sprite { name = "_Tower0" };
        // Two next towers, priced 100 and 250, in list order.
        foreach (int price in new[] { 100, 250 })
        {
            var next = Fixture.Prefab("Tower/" + price).AddComponent<UnitTower>();
            next.stats[0].cost.Add(price);
            next.desp = "Tower " + price;
            tower.nextLevelTowerList.Add(next);
        }
        UITowerView.GetInstance().CurrentTower = tower;
        // Index 1 asks about the second next tower, so the tip shows 250 and its text.
        GlobalEvent.DispatchShowToolTips(true, ToolTipsPannel.ViewType.Upgrade, 1);
        Assert.Equal("250", tip.transform.Find("Value").GetComponent<Text>().text);
        Assert.Equal("Tower 250", tip.transform.Find("Desc").GetComponent<Text>().text);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void PropsFreezeGiveEnergyAndRewindTheWave()
    {
        Boot();
        // One each of props 101, 102 and 104.
        foreach (uint id in new uint[] { 101, 102, 104 }) SaveDataManager.Instance.SaveItemData(new SaveDataManager.ItemData(id, 1));
        BattleUIHUD hud = Level(5, Wave(30, Sub(Creep("101", 100, 1), 2, false)));
        System.Func<string, GameObject> prop = id => PropController.Instance.grid.Find(id).gameObject;
        Fixture.Click(hud.nextWave);
        Engine.Run(1.5f);
        // None in stock: the tap offers the prop to buy instead of using it.
        Fixture.Click(prop("103"));
        GameObject offer = UIManager.Instance.GetCurrentUI();
        Assert.Equal("Package", offer.name);
        Engine.Run(0.1f);
        // Back closes the offer without buying, and the time scale returns to 1.
        Fixture.Click(StorePrefabs.Find(offer, "Back"));
        Assert.Equal(0, Item(103));
        Assert.Equal(1, Time.timeScale);
        Fixture.Click(prop("101"));
        Engine.Run(1);
        // Snapshots the creeps' positions one second after prop 101 is used.
        Vector3[] at = Creeps().Select(c => c.transform.position).ToArray();
        Fixture.Click(prop("104"));
        Engine.Run(2);
        // Two seconds after using 104, the creeps have not moved.
        Assert.Equal(at, Creeps().Select(c => c.transform.position));
        // Prop 104 leaves 200 of the first resource.
        Assert.Equal(200, Object.FindObjectOfType<ResourceManager>().rscList[0]);
        // Prop 102 clears the creeps. The same wave then spawns its two creeps again, and the wave
        // id stays 0.
        Fixture.Click(prop("102"));
        Engine.Run(0.1f);
        Assert.Empty(Creeps());
        RunUntil(() => Creeps().Length == 2, 6);
        Assert.Equal(0, SpawnManager.GetCurrentWaveID());
        RunUntil(() => GameControl.IsGameOver(), 20);
        Assert.True(LocalModel.Instance.IsGameWin);
        // Two creeps reach the base, taking life from 5 to 3, and the game is still won.
        Assert.Equal(3, GameControl.GetPlayerLife());
        // Every prop in stock has been spent.
        Assert.Equal(new[] { 0, 0, 0 }, new uint[] { 101, 102, 104 }.Select(Item));
        Assert.Empty(Engine.exceptions);
    }
}
