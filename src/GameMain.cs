/*
 * Bootstraps the game object and draws a debug overlay. Start keeps the object alive across scene
 * loads, adds the manager components, subscribes to ConfigLoader.ConfigLoadFinish and starts the
 * config coroutine; the finish handler then adds EnergyRestoreManager. Update toggles two IMGUI
 * windows with F5 and F6 and sends Escape to the settings UI. OnGUI draws whichever window is
 * active, and WindowFunc dispatches on the window ID. One window edits the LocalModel package
 * display settings; the other shows and edits saved player data through SaveDataManager and the
 * config helpers.
 */
using UnityEngine;
using System;

public class GameMain : MonoBehaviour
{
    /// <summary>
    /// Text-field buffer for the mission ID typed in the debug window. It lives between OnGUI
    /// frames so typing is kept, and uint.Parse reads it only when the complete-mission button is
    /// pressed.
    /// </summary>
    private string missionID = string.Empty;

    /// <summary>
    /// Buffer for the activity value typed in the debug window. It starts at "0" so int.Parse has a
    /// number if the button is pressed before anything is typed.
    /// </summary>
    private string score = "0";

    public bool isShowDebug;

    /// <summary>
    /// Position and size of the open window. GUILayout.Window returns the possibly dragged rect,
    /// and it is stored back here each frame.
    /// </summary>
    public Rect windowRect;

    public int windowID;

    public bool isShowSDKPackage;

    void Start()
    {
        // Keeps this object, and every component added to it below, alive across scene loads.
        GameObject.DontDestroyOnLoad(this.gameObject);
        // 注意屏幕微休眠
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // The managers are added as components of this persistent object, so they survive scene
        // loads with it.
        gameObject.AddComponent<SaveDataManager>();
        gameObject.AddComponent<TimeController>();
        gameObject.AddComponent<TipController>();
        gameObject.AddComponent<GameGuideManager>();
        gameObject.AddComponent<SDKManager>();

        // The handler is registered before the coroutine starts, so it is in place when LoadConfig
        // raises the event after its download. Because the event is static, OnDisable has to
        // remove it.
        ConfigLoader.ConfigLoadFinish += ConfigLoadFinish;
        StartCoroutine(ConfigLoader.LoadConfig("config.pbb"));
        // Umeng AppKey
        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "App Store");
        // 关闭Log
        Umeng.Analytics.SetLogEnabled(false);
    }

    /// <summary>
    /// Removes the handler from the static event so a disabled or destroyed GameMain is not called
    /// when a later load finishes.
    /// </summary>
    void OnDisable()
    {
        ConfigLoader.ConfigLoadFinish -= ConfigLoadFinish;
    }

    /// <summary>
    /// Runs only after a successful load, so EnergyRestoreManager is added only once the config
    /// exists. The component check stops a second copy if the event fires again.
    /// </summary>
    void ConfigLoadFinish()
    {
        Debug.LogError("加载完毕");

        if (transform.GetComponent<EnergyRestoreManager>() == null)
        {
            gameObject.AddComponent<EnergyRestoreManager>();
        }
    }

    void Update()
    {
        // F5 and F6 toggle their flags independently. OnGUI gives the debug window priority, so
        // with both flags on only the debug window is drawn.
        if (Input.GetKeyDown(KeyCode.F5))
        {
            this.isShowDebug = !this.isShowDebug;
        }
        if (Input.GetKeyDown(KeyCode.F6))
        {
            this.isShowSDKPackage = !this.isShowSDKPackage;
        }
        // 处理返回键
        if (Input.GetKeyDown(KeyCode.Escape) && BaseSingleton<PlayerController>.Instance == null)
		{
			// Escape opens the "Setting" UI only when no PlayerController instance exists. If
			// UIManager does not exist yet, the key press is ignored.
			if(BaseSingleton<UIManager>.Instance == null)
				return;
			BaseSingleton<UIManager>.Instance.OpenUI("Setting");
        }
    }

    void OnGUI()
    {
        // The saved-data window (ID 16) is shown while the F5 debug flag is on; the SDK window (ID 17)
        // only while it is off.
        if(this.isShowDebug)
        {
            this.windowID = 16;
            // The debug window keeps windowRect between frames, so a drag moves it for good.
            this.windowRect = GUILayout.Window(this.windowID, this.windowRect, this.WindowFunc, string.Empty, new GUILayoutOption[0]);
        }
        if(this.isShowSDKPackage && !this.isShowDebug)
        {
            // The SDK window's rect is reset to 845×480 at the origin every frame, so it snaps
            // back there whatever GUILayout.Window returned last frame.
            this.windowRect = new Rect(Vector2.zero, new Vector2(845, 480));
            this.windowID = 17;
            this.windowRect = GUILayout.Window(this.windowID, this.windowRect, this.WindowFunc, string.Empty, new GUILayoutOption[0]);
        }
    }

    /// <summary>
    /// GUILayout.Window calls this with the ID it was given, so 16 and 17 must match the IDs set in
    /// OnGUI. Any other ID draws nothing.
    /// </summary>
    private void WindowFunc(int id)
    {
        switch(id)
        {
            case 16 :
                this.BaseInfoDebugWindow();
            break;
            case 17:
                this.SDKWindow();
            break;
        }
    }

    private void SDKWindow()
    {
        int fontSize = 30;
        // These writes change the shared GUI.skin and stay on it. The bold 30-point font and the
        // label colours therefore also apply to the debug window and to any IMGUI drawn
        // afterwards.
        GUI.skin.label.fontStyle = FontStyle.Bold;
        GUI.skin.button.fontStyle = FontStyle.Bold;
        GUI.skin.label.fontSize = fontSize;
        GUI.skin.button.fontSize = fontSize;
        GUI.skin.box.fontSize = fontSize;
        // Every edit in this window goes straight to LocalModel.Instance.config_PACKAGE and takes
        // effect wherever that object is read.
        LocalModel localmodel = LocalModel.Instance;
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        // Both arrow buttons flip the same flag, so either arrow switches between one-key and
        // detailed settings.
        if(GUILayout.Button("<",new GUILayoutOption[0]))
        {
            localmodel.config_PACKAGE.IsOneKey_SETPACKAGE = !localmodel.config_PACKAGE.IsOneKey_SETPACKAGE;
        }
        GUILayout.Box(string.Format("{0}", localmodel.config_PACKAGE.IsOneKey_SETPACKAGE ? "一键设置" : "详细设置"), new GUILayoutOption[0]);
        if(GUILayout.Button(">",new GUILayoutOption[0]))
        {
              localmodel.config_PACKAGE.IsOneKey_SETPACKAGE = !localmodel.config_PACKAGE.IsOneKey_SETPACKAGE;
        }
        GUILayout.EndHorizontal();
        // Detailed mode: each property shows its current value in a green label, followed by
        // buttons that set fixed values (0.1, 0.5 or 1 for the alpha values).
        if(localmodel.config_PACKAGE.IsOneKey_SETPACKAGE == false)
        {
            GUI.skin.label.normal.textColor = Color.green;
            GUILayout.BeginHorizontal(new GUILayoutOption[0]);
            GUILayout.Label(string.Format("礼包描述价格透明度:{0}" ,localmodel.config_PACKAGE.descAlpha), new GUILayoutOption[0]);
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal(new GUILayoutOption[0]);
            if(GUILayout.Button("0.1",new GUILayoutOption[0]))
            {
                localmodel.config_PACKAGE.descAlpha = 0.1f;
            }
            if(GUILayout.Button("0.5",new GUILayoutOption[0]))
            {
                localmodel.config_PACKAGE.descAlpha = 0.5f;
            }
            if(GUILayout.Button("1",new GUILayoutOption[0]))
            {
                localmodel.config_PACKAGE.descAlpha = 1;
            }
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal(new GUILayoutOption[0]);
            // The label shows the first caption only for back_Gray_Normal; every other ClosePosion
            // value shows the second caption.
            GUILayout.Label(string.Format("关闭按钮位置:{0}", localmodel.config_PACKAGE.closePosType == LocalModel.PackageConfig.ClosePosion.back_Gray_Normal ? "礼包窗口左上角" : "全屏左上角"), new GUILayoutOption[0]);
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal(new GUILayoutOption[0]);
            if(GUILayout.Button("礼包窗口右上角",new GUILayoutOption[0]))
            {
                localmodel.config_PACKAGE.closePosType = LocalModel.PackageConfig.ClosePosion.back_Gray_Normal;
            }
            if(GUILayout.Button("全屏右上角",new GUILayoutOption[0]))
            {
                localmodel.config_PACKAGE.closePosType = LocalModel.PackageConfig.ClosePosion.back_Black;
            }
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal(new GUILayoutOption[0]);
            GUILayout.Label(string.Format("关闭按钮透明度:{0}" ,localmodel.config_PACKAGE.closeAlpha), new GUILayoutOption[0]);
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal(new GUILayoutOption[0]);
            if(GUILayout.Button("0.1",new GUILayoutOption[0]))
            {
                localmodel.config_PACKAGE.closeAlpha = 0.1f;
            }
            if(GUILayout.Button("0.5",new GUILayoutOption[0]))
            {
                localmodel.config_PACKAGE.closeAlpha = 0.5f;
            }
            if(GUILayout.Button("1",new GUILayoutOption[0]))
            {
                localmodel.config_PACKAGE.closeAlpha = 1;
            }
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal(new GUILayoutOption[0]);
            GUILayout.Label(string.Format("价格透明度:{0}", localmodel.config_PACKAGE.priceAlpha), new GUILayoutOption[0]);
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal(new GUILayoutOption[0]);
            if(GUILayout.Button("0.1",new GUILayoutOption[0]))
            {
                localmodel.config_PACKAGE.priceAlpha = 0.1f;
            }
            if(GUILayout.Button("0.5",new GUILayoutOption[0]))
            {
                localmodel.config_PACKAGE.priceAlpha = 0.5f;
            }
            if(GUILayout.Button("1",new GUILayoutOption[0]))
            {
                localmodel.config_PACKAGE.priceAlpha = 1;
            }
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal(new GUILayoutOption[0]);
            // GetButtonLabel turns the enum back into the same caption its button uses.
            GUILayout.Label(string.Format("按钮类型:{0}" ,this.GetButtonLabel(localmodel.config_PACKAGE.buttonType)), new GUILayoutOption[0]);
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal(new GUILayoutOption[0]);
            if(GUILayout.Button("立即领取",new GUILayoutOption[0]))
            {
                localmodel.config_PACKAGE.buttonType = PackageController.ButtonType.LJLQ;
            }
            if(GUILayout.Button("立即选购",new GUILayoutOption[0]))
            {
                localmodel.config_PACKAGE.buttonType = PackageController.ButtonType.LJXG;
            }
            if(GUILayout.Button("立即购买",new GUILayoutOption[0]))
            {
                localmodel.config_PACKAGE.buttonType = PackageController.ButtonType.LJGM;
            }
            GUILayout.EndHorizontal();
        } else {
            // One-key mode: each button sets packageType and recolours the label to match. The
            // colour is changed only on the click and stays until another choice is made.
            GUILayout.BeginHorizontal(new GUILayoutOption[0]);
            if(GUILayout.Button("白包",new GUILayoutOption[0]))
            {
                localmodel.config_PACKAGE.packageType = PackageController.PackageType.Normal;
                GUI.skin.label.normal.textColor = Color.green;
            }
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal(new GUILayoutOption[0]);
            if(GUILayout.Button("灰包",new GUILayoutOption[0]))
            {
                localmodel.config_PACKAGE.packageType = PackageController.PackageType.Gray;
                GUI.skin.label.normal.textColor = Color.yellow;
            }
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal(new GUILayoutOption[0]);
            if(GUILayout.Button("黑包",new GUILayoutOption[0]))
            {
                localmodel.config_PACKAGE.packageType = PackageController.PackageType.Black;
                GUI.skin.label.normal.textColor = Color.red;
            }
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal(new GUILayoutOption[0]);
            GUILayout.Label(string.Format("当前礼包类型:{0}" ,localmodel.config_PACKAGE.packageType), new GUILayoutOption[0]);
            GUILayout.EndHorizontal();
        }
    }

    /// <summary>
    /// Most rows appear only when their key exists in PlayerPrefs, which is checked directly before
    /// the value is read through SaveDataManager. Activity, mission data and the last login date
    /// are read without that check.
    /// </summary>
    private void BaseInfoDebugWindow()
    {
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        if(GUILayout.Button("清空所有数据",new GUILayoutOption[0]))
        {
            BaseSingleton<SaveDataManager>.Instance.DeleteAll();
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        if(PlayerPrefs.HasKey("SelectMecha"))
        {
            string mechaID = BaseSingleton<SaveDataManager>.Instance.Get<string>("SelectMecha");
            // The level shown is the ID with its first digit dropped; for example, ID 20305
            // becomes "0305" and then 305. uint.Parse throws if the saved value is not a number.
            gamedef.MechaDefine define = MechaConfigHelper.Instance.Get(uint.Parse(mechaID));
            GUILayout.Box(string.Concat(new string[]
			{
				"当前选择机甲:",
				define.Name,
				"\n等级:",
				int.Parse(define.ID.ToString().Substring(1)).ToString()
                }), new GUILayoutOption[0]);
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        if(PlayerPrefs.HasKey("SelectMapSkill"))
        {
            string skillID = BaseSingleton<SaveDataManager>.Instance.Get<string>("SelectMapSkill");
            gamedef.SkillDefine skillDefine = SkillConfigHelper.Instance.Get(uint.Parse(skillID));
            GUILayout.Box(string.Concat(new string[]
            {
                "当前装备地图技能:",
                skillDefine.Name,
                "\n等级:",
                int.Parse(skillDefine.ID.ToString().Substring(1)).ToString()
            }), new GUILayoutOption[0]);
		}
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        if(PlayerPrefs.HasKey("SelectSupport"))
        {
            string mechaID = BaseSingleton<SaveDataManager>.Instance.Get<string>("SelectSupport");
            // A saved "0" shows nothing, while a missing key shows the no-support message. The
            // support skill comes from the mecha's LinkSupportSkillID, not from a saved skill ID.
            if(mechaID != "0")
            {
                gamedef.MechaDefine mechaDefine = MechaConfigHelper.Instance.Get(uint.Parse(mechaID));
                gamedef.SkillDefine skillDefine = SkillConfigHelper.Instance.Get(mechaDefine.LinkSupportSkillID);
                GUILayout.Box(string.Concat(new string[]
                {
                    "当前装备援护技能:",
                    skillDefine.Name,
                    "\n等级:",
                    int.Parse(skillDefine.ID.ToString().Substring(1)).ToString()
                }), new GUILayoutOption[0]);
            }
        } else {
            GUILayout.Box("当前没有装备援护技能", new GUILayoutOption[0]);
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        if(PlayerPrefs.HasKey("Energy"))
        {
            int data = BaseSingleton<SaveDataManager>.Instance.Get<int>("Energy");
            GUILayout.Box(string.Format("体力:\t{0}",  data), new GUILayoutOption[0]);
            if(GUILayout.Button("加10点体力",new GUILayoutOption[0]))
            {
                 // The grant goes through SaveItemData as an item record (ID, count) rather than
                 // being written to the Energy key directly.
                 BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(40003, 10));
            }
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        if(PlayerPrefs.HasKey("Gold"))
        {
            float data = BaseSingleton<SaveDataManager>.Instance.Get<float>("Gold");
            GUILayout.Box(string.Format("金币:\t{0}",  data), new GUILayoutOption[0]);
            if(GUILayout.Button("加3000金币",new GUILayoutOption[0]))
            {
                 BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(40001, 3000));
            }
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        if(PlayerPrefs.HasKey("Diamond"))
        {
            float data = BaseSingleton<SaveDataManager>.Instance.Get<float>("Diamond");
            GUILayout.Box(string.Format("元宝:\t{0}",  data), new GUILayoutOption[0]);
            if(GUILayout.Button("加500元宝",new GUILayoutOption[0]))
            {
                 BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(40002, 500));
            }
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        if(PlayerPrefs.HasKey("MechaData"))
        {
            string data = BaseSingleton<SaveDataManager>.Instance.Get<string>("MechaData");
            // Stored lists use '|' between entries, which is replaced with line breaks for
            // display.
            data = data.Replace("|", "\n");
            GUILayout.Box("拥有机甲:" + data, new GUILayoutOption[0]);
            if(GUILayout.Button("删除机甲数据",new GUILayoutOption[0]))
            {
                // Deleting the mecha list also deletes the selected mecha and support keys, so
                // both selection rows disappear along with the list.
                BaseSingleton<SaveDataManager>.Instance.DeleteKey("MechaData");
                BaseSingleton<SaveDataManager>.Instance.DeleteKey("SelectMecha");
                BaseSingleton<SaveDataManager>.Instance.DeleteKey("SelectSupport");
            }
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        if(PlayerPrefs.HasKey("TowerData"))
        {
            string data = BaseSingleton<SaveDataManager>.Instance.Get<string>("TowerData");
            data = data.Replace("|", "\n");
            GUILayout.Box("拥有炮塔:" + data, new GUILayoutOption[0]);
            if(GUILayout.Button("删除炮塔数据",new GUILayoutOption[0]))
            {
                BaseSingleton<SaveDataManager>.Instance.DeleteKey("TowerData");
                // The tower list is refreshed only if a TowerController instance exists, so an
                // open tower view reflects the deletion.
                if(BaseSingleton<TowerController>.Instance != null)
                {
                    BaseSingleton<TowerController>.Instance.RereshTowerList();
                }
            }
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        if(PlayerPrefs.HasKey("MapSkill"))
        {
            string data = BaseSingleton<SaveDataManager>.Instance.Get<string>("MapSkill");
            data = data.Replace("|", "\n");
            GUILayout.Box("拥有地图技能:" + data, new GUILayoutOption[0]);
            if(GUILayout.Button("删除地图技能数据",new GUILayoutOption[0]))
            {
                BaseSingleton<SaveDataManager>.Instance.DeleteKey("MapSkill");
            }
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        if(PlayerPrefs.HasKey("SelectMapSkill"))
        {
            string data = BaseSingleton<SaveDataManager>.Instance.Get<string>("SelectMapSkill");
            GUILayout.Box("选择的地图技能:" + data, new GUILayoutOption[0]);
            if(GUILayout.Button("删除选择的地图技能",new GUILayoutOption[0]))
            {
                BaseSingleton<SaveDataManager>.Instance.DeleteKey("SelectMapSkill");
            }
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        if(PlayerPrefs.HasKey("BagData"))
        {
            string data = BaseSingleton<SaveDataManager>.Instance.Get<string>("BagData");
            // Bag data uses '/' between items and '|' between an item and its count. For example,
            // "a|2/b|5" is shown as two lines, each with a tab and a count label before the
            // number.
            data = data.Replace("/", "\n");
            data = data.Replace("|", "\t数量:");
            GUILayout.Box("拥有道具:" + data, new GUILayoutOption[0]);
            if(GUILayout.Button("删除道具数据",new GUILayoutOption[0]))
            {
                BaseSingleton<SaveDataManager>.Instance.DeleteKey("BagData");
            }
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        int activity = BaseSingleton<SaveDataManager>.Instance.Get<int>("DailyActivity");
        GUILayout.Box(string.Format("活跃度:\t{0}", activity), new GUILayoutOption[0]);
        this.score = GUILayout.TextField(this.score, 25);
        if(GUILayout.Button("增加活跃度",new GUILayoutOption[0]))
        {
            // The typed value goes through int.Parse, so empty or non-numeric text throws
            // FormatException here.
            BaseSingleton<SaveDataManager>.Instance.Save<int>(int.Parse(this.score), "DailyActivity");
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        string missionData = BaseSingleton<SaveDataManager>.Instance.Get<string>("MissionData");
        string missionResult = string.Empty;
        // With more than five '|' parts, the data is laid out with tabs and a line break after
        // every even index. For example, "a|b|c|d|e|f" gives a, then b c, then d e, then f on
        // separate lines; shorter data is shown as stored.
        if(missionData.Split(new char[]
        {
            '|'
        }).Length > 5)
        {
            string[] arry = missionData.Split(new char[]
            {
                '|'
            });
            for(int i = 0; i < arry.Length; i++)
            {
                missionResult += arry[i];
                missionResult += "\t";
                if(i % 2 == 0)
                {
                    missionResult += "\n";
                }
            }
        } else
        {
            missionResult = missionData;
        }
        GUILayout.Box(string.Format("任务数据:\t{0}", missionResult), new GUILayoutOption[0]);
        this.missionID = GUILayout.TextField(this.missionID, 25);
        if(GUILayout.Button("完成日常任务",new GUILayoutOption[0]))
        {
            // Reads the current record for the typed ID to keep its totalCount, then saves it back
            // with 100 as the second value. Both uint.Parse calls throw on non-numeric text.
            SaveDataManager.MissionData mission = BaseSingleton<SaveDataManager>.Instance.GetMissionData(uint.Parse(this.missionID));
            BaseSingleton<SaveDataManager>.Instance.SaveMissionData(new SaveDataManager.MissionData(uint.Parse(this.missionID), 100, mission.totalCount));
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        if(GUILayout.Button("清除活跃度",new GUILayoutOption[0]))
        {
            BaseSingleton<SaveDataManager>.Instance.DeleteKey("DailyActivity");
        }
        if(GUILayout.Button("清除日常任务数据",new GUILayoutOption[0]))
        {
            BaseSingleton<SaveDataManager>.Instance.DeleteKey("MissionData");
        }
        if(GUILayout.Button("清除日常数据",new GUILayoutOption[0]))
        {
            BaseSingleton<SaveDataManager>.Instance.DeleteKey("DailyData");
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        string lastDate = BaseSingleton<SaveDataManager>.Instance.Get<string>("LastDate");
        GUILayout.Box(string.Format("上次登录时间:\t{0}", lastDate), new GUILayoutOption[0]);
        if(GUILayout.Button("清除上次登录时间",new GUILayoutOption[0]))
        {
            BaseSingleton<SaveDataManager>.Instance.DeleteKey("LastDate");
        }
        GUILayout.EndHorizontal();
        // DragWindow with no rect makes the whole window draggable. It is called last so the
        // buttons above receive their clicks first.
        GUI.DragWindow();
    }

    /// <summary>
    /// Any value other than the three cases returns an empty string, leaving the label without a
    /// caption.
    /// </summary>
    private string GetButtonLabel(PackageController.ButtonType buttonType)
    {
        switch(buttonType)
        {
        case PackageController.ButtonType.LJGM:
            return "立即购买";
        case PackageController.ButtonType.LJLQ:
            return "立即领取";
        case PackageController.ButtonType.LJXG:
            return "立即选购";
        default:
            return string.Empty;
        }
    }

}
