/*
 * Drives the main menu screen: it rebuilds the player's mecha and map-skill lists from saved
 * strings, shows one mecha model at a time with arrow-driven slide animations, and fills the
 * bottom panel with buy, level-up, max-level or star-up controls and their prices. Awake builds
 * the lists and picks the shown mecha, Start wires the buttons and starts the guide or package
 * flow, and OnEnable hooks the global events. Selection lives in SelectData, and setting its mecha
 * fires the static CallRefresh event, which reruns Refresh while the component is enabled.
 * Purchases go through LocalModel.CheckBuy, whose success callbacks save progress and refresh the
 * panel, and entrance red dots are recomputed from save data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using gamedef;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Umeng;


/// <summary>
/// Singleton main-screen controller; several of its own methods reach it through
/// BaseSingleton&lt;MainUIController&gt;.Instance rather than this.
/// </summary>
public class MainUIController : BaseSingleton<MainUIController>
{
    /// <summary>
    /// 初始获得id
    /// </summary>
    private const uint giveID = 4001;

    /// <summary>
    /// 初始地图技能
    /// </summary>
    private const uint giveMapSkillID = 700001;

    /// <summary>
    /// Saved mecha entries plus a fallback entry for each Sort 0 to 5 that no saved entry covers,
    /// kept in ascending Sort order. SelectData.index indexes into this list, so replacing an entry
    /// must keep its position.
    /// </summary>
    [HideInInspector]
    public List<MechaDefine> MechaDefList = new List<MechaDefine>();
    /// <summary>
    /// Same shape as MechaDefList for map skills: saved skills plus fallback entries for Sort 0 to
    /// 2, ascending by Sort.
    /// </summary>
    [HideInInspector]
    public List<SkillDefine> MapSkillDefList = new List<SkillDefine>();

    /// <summary>
    /// Instantiated mecha models keyed by Sort, so each kind of mecha is created once and reused
    /// when selected again. AddMechaMode adds to it, and its callers check ContainsKey first
    /// because Dictionary.Add throws on a duplicate key.
    /// </summary>
    [HideInInspector]
    public Dictionary<int, GameObject> mechaObj = new Dictionary<int, GameObject>(); 

    /// <summary>
    /// 主界面根节点
    /// </summary>
    public Transform root;

    /// <summary>
    /// 体力扣除动画预设
    /// </summary>
    public GameObject energyAnim;

    /// <summary>
    /// Sprites looked up by name through GetSprite, for currency icons (named after the ConsumeType
    /// value) and material icons.
    /// </summary>
    public Sprite[] icons;

    /// <summary>
    /// 升级特效
    /// </summary>
    public ParticleSystem upgradeEff;

    /// <summary>
    /// 钻石、小金币图标
    /// </summary>
    public List<Sprite> moneyIcons;

    /// <summary>
    /// Current selection shared by the bottom panel and the arrow handlers. index is the position
    /// of selectMecha in MechaDefList, and mData holds the star-up materials from the last
    /// ShowBottomInfo.
    /// </summary>
    public struct CurrentSelect
    {
        private MechaDefine _selectMecha;
        public int index;
        public List<MaterailData> mData;
        public MechaDefine selectMecha
        {
            get { return _selectMecha; }
            // Assigning the mecha raises the static CallRefresh event, so any enabled instance
            // reruns Refresh. index is a plain field and has to be set separately to stay in step.
            set
            {
                _selectMecha = value;
                if (CallRefresh != null)
                {
                    CallRefresh();
                }
            }
        }
    }
    /// <summary>
    /// One star-up material row: the item definition, how many the player holds and how many one
    /// star-up spends.
    /// </summary>
    public struct MaterailData
    {
        public ItemDefine def;
        public int currentCount;
        public int consumeCount;
    }

    private class ComparerMechaDefine : IComparer<MechaDefine>
    {
        public int Compare(MechaDefine x, MechaDefine y)
        {
            // Ascending by Sort: 1 - 3 = -2 puts Sort 1 before Sort 3.
            return x.Sort - y.Sort;
        }
    }

    private class ComparerSkillDefine : IComparer<SkillDefine>
    {
        public int Compare(SkillDefine x, SkillDefine y)
        {
            return x.Sort - y.Sort;
        }
    }

    /// <summary>
    /// Start slot for a newly shown model in SwitchMecha. Left uses lastPoint and Right uses
    /// nextPoint. Mid places the model at mechaPoint directly and also plays its sound.
    /// </summary>
    public enum Position
    {
        Left,
        Mid,
        Right
    }

    /// <summary>
    /// Static, so it is shared by all instances. OnEnable adds Refresh, OnDisable removes it, and
    /// the CurrentSelect setter invokes it.
    /// </summary>
    private static event Action CallRefresh;

    private SkillDefine selectMapSkill;

    /// <summary>
    /// Setting the map skill also writes its ID into LocalModel.MapSkillID and saves it under
    /// SelectMapSkill, so InitMapSkill can restore it. A null value throws here because value.ID is
    /// read.
    /// </summary>
    public SkillDefine SelectMapSkill
    {
        get
        {
            return selectMapSkill;
        }

        set
        {
            selectMapSkill = value;
            LocalModel.Instance.MapSkillID = value.ID;
            BaseSingleton<SaveDataManager>.Instance.Save(value.ID.ToString(), "SelectMapSkill");
        }
    }

    public uint selectSupportMechaID;

    /// <summary>
    /// The setter saves under the SelectSupport key before storing the value; InitMechaData reads
    /// that key back at start-up.
    /// </summary>
    public uint SelectSupportMechaID
    {
        get
        {
            return selectSupportMechaID;
        }

        set
        {
            BaseSingleton<SaveDataManager>.Instance.Save(value.ToString(), "SelectSupport");
            selectSupportMechaID = value;
        }
    }

    public Transform mechaPoint;
    //左右
    private GameObject leftArr;
    private GameObject rightArr;
    //头部战机提示按钮
    private MechaHead headMecha;
    //底部相关信息集合
    private Transform bottom;
    private Text levelUp;
    private Text levelMax;
    private Text buyPrice;
    private Image levelUpBtn;
    private Image levelStarBtn;
    private Image levelMaxBtn;
    private Image buy;

    private Transform dataGrid;

    /// <summary>
    /// Mutable struct held in a field, so members such as SelectData.index are assigned in place;
    /// copying it to a local would change only the copy.
    /// </summary>
    public CurrentSelect SelectData;
    //当前战机位置
    public Transform select;

    /// <summary>
    /// Only one of these two effects is shown at a time. ShowBottomInfo shows the max effect for a
    /// maxed or an unowned mecha and the normal one otherwise.
    /// </summary>
    private GameObject maxLevelEffect;
    private GameObject normalEffect;

    /// <summary>
    /// 入口 （GameObject的name，UI名称）
    /// </summary>
    private Dictionary<string, string> entrance = new Dictionary<string, string>()
    {
        {"Mecha","MechaLevel"},{"LevelMode","LevelMode"},{"Tower","Tower"},{"Skill","MapSkill"},
        {"Task","Task" },{"HappyPlay","HappyPlay" },{"Sign","Sign" },{"Shop","Shop"},{"Picture","PictureGuide"},
        {"Box","RaffleBox"},{"Package1","2"},
        {"Package2","5"},
    };

    //禁用点击
    private GameObject maxBan;
    /// <summary>
    /// Slide targets for the arrow animation: an outgoing model moves to one of these, an incoming
    /// model starts at one, and mechaPoint is the centre slot.
    /// </summary>
    private Transform lastPoint;
    private Transform nextPoint;
    private GameObject zuanshiPackage;
    /// <summary>
    /// The model shown before the last SwitchMecha; OnClickArrow slides it out and hides it when
    /// the tween ends.
    /// </summary>
    public Transform last;
    /// <summary>
    /// Looks up scene nodes, builds both lists and the selection, then may replace the shown mecha
    /// with a random unowned one. InitMechaData must run before LocalModel.SelectMechaID is set,
    /// because that line reads the selection it makes. This component subscribes Refresh only in
    /// OnEnable, which Unity runs after Awake, so the selection changes made here do not reach this
    /// instance's Refresh.
    /// </summary>
    void Awake()
    {
        base.Awake();
        mechaPoint = UITools.RecursiveSearch(root, "MechaPoint");
        lastPoint = UITools.RecursiveSearch(root, "LastPoint");
        nextPoint = UITools.RecursiveSearch(root, "NextPoint");
        leftArr = UITools.RecursiveSearch(transform, "LeftArrow").gameObject;
        rightArr = UITools.RecursiveSearch(transform, "RightArrow").gameObject;
        bottom = UITools.RecursiveSearch(transform, "Bottom");
        zuanshiPackage = UITools.RecursiveSearch(transform, "zuanShiPackage").gameObject;
        //底部战机信息
        levelUp = bottom.FindChild("LevelUpPrice").GetComponent<Text>();
        levelMax = bottom.FindChild("LevelMaxPrice").GetComponent<Text>();
        levelUpBtn = bottom.FindChild("LevelUp").GetComponent<Image>();
        levelMaxBtn = bottom.FindChild("LevelMax").GetComponent<Image>();
        levelStarBtn = bottom.FindChild("LevelStar").GetComponent<Image>();
        
        maxLevelEffect = UITools.RecursiveSearch(root, "eff_taji_max").gameObject;
        normalEffect = UITools.RecursiveSearch(root, "eff_taji01").gameObject;

        buy = bottom.FindChild("Buy").GetComponent<Image>();
        buyPrice = bottom.FindChild("BuyPrice").GetComponent<Text>();
        dataGrid = bottom.FindChild("Data");
        maxBan = UITools.RecursiveSearch(transform, "MaxBan").gameObject;
        // The input-blocking mask starts hidden. It is shown when this screen opens another UI and
        // hidden again by CloseBan when one closes.
        if (maxBan.activeSelf)
        {
            maxBan.SetActive(false);
        }
        //计算活动红点是否显示
        BaseSingleton<GameGuideManager>.Instance.CheakFinish();
        InitMechaData();
        InitMapSkill();
        LocalModel.Instance.SelectMechaID = SelectData.selectMecha.ID;
        headMecha = UITools.RecursiveSearch(transform, "TopLeft").GetComponent<MechaHead>();

        //解锁区随机显示一个类型战机
        RandomLockMecha();
        ResetMorePlayer();
    }
    void Start()
    {
        //第一次登入有活动界面显示
        if (SignController.HasSignRed() && LocalModel.Instance.guideState == GuideState.Finished&&LocalModel.Instance.LevelID==0)
        {
            BaseSingleton<UIManager>.Instance.OpenUI("Sign");
        }
        // The music restarts only if a different clip is loaded, so coming back to this screen
        // keeps bgmain playing without a restart.
        if (BaseSingleton<AudioManager>.Instance.background.clip.name != AudioManager.Type.bgmain.ToString())
        {
            BaseSingleton<AudioManager>.Instance.PlayBackground(AudioManager.Type.bgmain, true);
        }
        //入口
        foreach (var item in entrance)
        {
            // Each entrance key names a child GameObject found recursively, and a missing child
            // makes .gameObject throw. All entrances share OnClickEntrance, which dispatches on
            // the object's name.
            GameObject arr = UITools.RecursiveSearch(transform, item.Key).gameObject;
            UIEventListenerForUGUI.Get(arr).onClick = OnClickEntrance;
        }
        //战机左右按钮
        UIEventListenerForUGUI.Get(leftArr).onClick = OnClickArrow;
        UIEventListenerForUGUI.Get(rightArr).onClick = OnClickArrow;

        UIEventListenerForUGUI.Get(levelUpBtn.gameObject).onClick = OnLevelUp;
        UIEventListenerForUGUI.Get(levelMaxBtn.gameObject).onClick = OnLevelMax;
        UIEventListenerForUGUI.Get(buy.gameObject).onClick = OnClickBuyMecha;
        UIEventListenerForUGUI.Get(levelStarBtn.gameObject).onClick = OnClickUpgradeStar;
        UIEventListenerForUGUI.Get(zuanshiPackage).onClick = OnClickZuanShiPackage;
        // The bottom panel is drawn here because the selection changes made in Awake happen before
        // Refresh is subscribed.
        ShowBottomInfo();

        BaseSingleton<SaveDataManager>.Instance.InitLevel(1001, LocalModel.DifficultyMode.Easy);
        BaseSingleton<SaveDataManager>.Instance.InitLockLevel();
        BaseSingleton<SaveDataManager>.Instance.LockTower();
        BaseSingleton<SaveDataManager>.Instance.SaveDefault();
        RefreshRed();
        ButtonRefresh();

        LocalModel.Instance.GetSDK();
        // There are three start-up paths. A finished guide shows the SDK packages unless a
        // navigation UI is pending. An unfinished guide with the FirstSign key set reopens the
        // saved guide step. Otherwise the packages are shown first, the guide step opens in their
        // callback, and FirstSign is set so later starts take the second path.
        if (LocalModel.Instance.guideState == GuideState.Finished)
        {
            if (LocalModel.Instance.NavigationUIName == null)
            {
                LocalModel.EPackageType p1 = (LocalModel.EPackageType)BaseSingleton<SDKManager>.Instance.getAuditPackageA1;
                // Any nonzero getAuditPackageA2 becomes package type 3 and zero stays 0; p1 and p3
                // are cast unchanged.
                LocalModel.EPackageType p2 = (LocalModel.EPackageType)(BaseSingleton<SDKManager>.Instance.getAuditPackageA2 == 0 ? 0 : 3);
                LocalModel.EPackageType p3 = (LocalModel.EPackageType)BaseSingleton<SDKManager>.Instance.getAuditPackageA3;
                LocalModel.Instance.SDKPackage(p1, p2, p3,()=> { } ,LocalModel.EPackageType.None);
            }
        }
        //进入离线计算完毕，之后是推送首冲
        else if (PlayerPrefs.HasKey("FirstSign"))
        {
            // PlayerPrefs.GetInt returns 0 when GuideIndex is missing, which opens step 0 and logs
            // its analytics events. Steps 1, 0 and 49 open at once. Step 57 and every other value
            // open through OpenGuideIndex after a 0.01-second wait, with any unlisted value mapped
            // to step 62.
            var guideIndex = PlayerPrefs.GetInt("GuideIndex");
            if (guideIndex == 1)
            {
                BaseSingleton<GameGuideManager>.Instance.OpenGuide(1, false, null);
            }
            else if (guideIndex == 0)
            {
                Analytics.Event("Tutorials_0003");
                GA.StartLevel("level-1000");
                BaseSingleton<GameGuideManager>.Instance.OpenGuide(0, false, null);
            }
            else if (guideIndex == 49)
            {
                BaseSingleton<GameGuideManager>.Instance.OpenGuide(49, false, null);
            }
            else if (guideIndex == 57)
            {
                StartCoroutine(OpenGuideIndex(57));
            }
            else
            {
                StartCoroutine(OpenGuideIndex(62));
            }
        }
        else//打破老玩家限制
        {
            // The order is swapped here: the mapped getAuditPackage01 goes first and
            // getAuditPackage02 second.
            LocalModel.EPackageType p1 = (LocalModel.EPackageType)BaseSingleton<SDKManager>.Instance.getAuditPackage02;
            LocalModel.EPackageType p2 = (LocalModel.EPackageType)(BaseSingleton<SDKManager>.Instance.getAuditPackage01 == 0 ? 0 : 3);
            LocalModel.Instance.SDKPackage(p2, p1, LocalModel.EPackageType.None,() => {
                // Same step choice as the FirstSign branch, but run from the SDKPackage callback
                // instead of immediately.
                var guideIndex = PlayerPrefs.GetInt("GuideIndex");
                if (guideIndex == 1) {
                    BaseSingleton<GameGuideManager>.Instance.OpenGuide(1, false, null);
                }
                else if (guideIndex == 0)
                {
                    Analytics.Event("Tutorials_0003");
                    GA.StartLevel("level-1000");
                    BaseSingleton<GameGuideManager>.Instance.OpenGuide(0, false, null);
                }
                else if (guideIndex == 49)
                {
                    BaseSingleton<GameGuideManager>.Instance.OpenGuide(49, false, null);
                }
                else if (guideIndex == 57)
                {
                    StartCoroutine(OpenGuideIndex(57));
                }
                else
                {
                    StartCoroutine(OpenGuideIndex(62));
                }
            }, LocalModel.EPackageType.None);
            // This is written right after SDKPackage is called, not inside its callback, so the
            // next Start takes the FirstSign branch even if the callback has not run.
            PlayerPrefs.SetString("FirstSign", "1");
        }

        // A pending navigation target opens only after the start-up flow above has been triggered.
        SetUINavigation();
        // A locked HappyPlay entrance stays clickable and is only tinted black; OnClickEntrance
        // then shows a dialog instead of opening it.
        if (!IsUnLockHappyPlay())
        {
            UITools.RecursiveSearch(transform, "HappyPlay").GetComponent<Image>().color = Color.black;
        }
    }

    /// <summary>
    /// Coroutine that opens a guide step after a short wait. StartCoroutine needs this component's
    /// GameObject to be active.
    /// </summary>
    private IEnumerator OpenGuideIndex(int index)
    {
        yield return new WaitForSeconds(0.01f);
        BaseSingleton<GameGuideManager>.Instance.OpenGuide(index, false, null);
    }

    /// <summary>
    /// Each subscription here is removed in OnDisable with the same handler, so handlers are not
    /// stacked across enable cycles. CloseUI gets two handlers: CloseUI and CloseBan.
    /// </summary>
    void OnEnable()
    {
        CallRefresh += Refresh;
        GlobalEvent.PackageBuySuccess += PackageBuySuccess;
        BaseSingleton<TimeController>.Instance.CheckTime(TimeController.TimeType.TaskTime, null, null);
        GlobalEvent.CloseUI += CloseUI;
        GlobalEvent.UpdatePlayerInfoUI += RefreshRed;
        GlobalEvent.RefreshSkill += RefreshMapSkill;
        GlobalEvent.CloseUI += CloseBan;
    }

    void OnDisable()
    {
        CallRefresh -= Refresh;
        GlobalEvent.PackageBuySuccess -= PackageBuySuccess;
        GlobalEvent.CloseUI -= CloseUI;
        GlobalEvent.UpdatePlayerInfoUI -= RefreshRed;
        GlobalEvent.RefreshSkill -= RefreshMapSkill;
        GlobalEvent.CloseUI -= CloseBan;
    }
    /// <summary>
    /// 关闭禁用遮罩
    /// </summary>
    /// <param name="uiName"></param>
    private void CloseBan(string uiName)
    {
        // Any UI closing, except one named like this GameObject, hides the mask.
        if (uiName != gameObject.name)
        {
            maxBan.SetActive(false);
        }
    }

    /// <summary>
    /// After a package purchase the save data may hold new mechas, so the list is rebuilt. The
    /// selection is then found again by matching ResName to the shown model's name, which
    /// AddMechaMode sets to the resource name. If nothing matches, SelectData keeps its old mecha
    /// and index. Assigning selectMecha already raises CallRefresh, and Refresh is then called
    /// again directly.
    /// </summary>
    public void PackageBuySuccess()
    {
        MechaDefList.Clear();
        InitMechaData();
        var index = 0;
        foreach (var item in BaseSingleton<MainUIController>.Instance.MechaDefList)
        {
            if (item.ResName == select.name)
            {
                SelectData.selectMecha = item;
                SelectData.index = index;
                break;
            }
            index++;
        } 
        Refresh();

    }

    /// <summary>
    /// Redraws the head display, the bottom panel and the first-package button from the current
    /// selection.
    /// </summary>
    public void Refresh()
    {
        headMecha.Show();
        ShowBottomInfo();
        ButtonRefresh();
    }

    /// <summary>
    /// When package 2's config is not repeatable, the Package1 entrance hides once
    /// HasFirstPackage(2) reports it bought. A repeatable package leaves the button as it was.
    /// </summary>
    private void ButtonRefresh()
    {
        bool state = false;
        var packageData = PackageConfigHelper.Instance.Get(2);

        if (!packageData.IsRepeat)
        {
            state = BaseSingleton<SaveDataManager>.Instance.HasFirstPackage(2);
            GameObject firstBag = UITools.RecursiveSearch(transform, "Package1").gameObject;
            firstBag.SetActive(!state);
        }
    }

    /// <summary>
    /// Steps one entry through MechaDefList with wrap-around and slides the models. With 6 entries,
    /// index 5 plus 1 gives 6, which wraps to 0, and index 0 minus 1 gives -1, which wraps to 5. An
    /// unknown button name leaves direction at 0 and reselects the same index.
    /// </summary>
    private void OnClickArrow(GameObject go)
    {
        int direction = 0;
        switch (go.name)
        {
            case "LeftArrow":
                direction = -1;
                break;
            case "RightArrow":
                direction = 1;
                break;
        }

        int index = SelectData.index + direction;
        if (index >= MechaDefList.Count)
        {
            index = 0;
        }
        else if (index < 0)
        {
            index = MechaDefList.Count - 1;
        }

        // Vector3.down * 180 is (0, -180, 0), which turns the centre slot half a turn around Y
        // before the new model arrives.
        mechaPoint.localEulerAngles = Vector3.down * 180;
        // SwitchMecha starts the incoming model at lastPoint for the left arrow and at nextPoint
        // for the right. The outgoing model, kept in last, moves to the opposite point.
        SwitchMecha(index, null, direction == -1 ? Position.Left : Position.Right);
        last.DOMove(direction == 1 ? lastPoint.position : nextPoint.position, 0.5f);
        select.gameObject.SetActive(true);
        Tween t = select.DOMove(mechaPoint.position, 0.5f);
        // Both arrows ignore clicks during the 0.5-second tween and are re-enabled in OnComplete,
        // so a second click cannot start a switch while one is running.
        leftArr.transform.GetComponent<Image>().raycastTarget = false;
        rightArr.transform.GetComponent<Image>().raycastTarget = false;
        select.GetComponentInChildren<Animator>().Play("idle");
        t.OnComplete(() =>
        {
            last.gameObject.SetActive(false);
            leftArr.transform.GetComponent<Image>().raycastTarget = true;
            rightArr.transform.GetComponent<Image>().raycastTarget = true;
            select.GetComponentInChildren<Animator>().Play("ATK");
            // The sound type is parsed from the selected mecha's HeadIcon string; Enum.Parse
            // throws if no AudioManager.Type has that name.
            BaseSingleton<AudioManager>.Instance.PlaySound((AudioManager.Type)Enum.Parse(typeof(AudioManager.Type), BaseSingleton<MainUIController>.Instance.SelectData.selectMecha.HeadIcon));
        });
    }


    /// <summary>
    /// 初始化战机
    /// </summary>
    private void InitMechaData()
    {
        // With no saved mecha data, the giveID mecha is saved with its DefaultStar before the
        // saved string is read below.
        if (PlayerPrefs.HasKey("MechaData") == false)
        {
            var def = MechaConfigHelper.Instance.Get(giveID);
            BaseSingleton<SaveDataManager>.Instance.SaveMechaData(new SaveDataManager.MechaData(giveID, def.DefaultStar));
        }

        // Saved entries are separated by '|', and each entry's first '/' field is the mecha ID, so
        // "4001/..." gives 4001. Entries are added in save order and sorted only afterwards.
        string data = BaseSingleton<SaveDataManager>.Instance.Get<string>("MechaData");
        var arr = data.Split('|');
        foreach (var item in arr)
        {
            var temp = item.Split('/');
            var levelDef = MechaConfigHelper.Instance.Get(uint.Parse(temp[0]));
            MechaDefList.Add(levelDef);
        }

        //初始未加载过的数据
        for (int i = 0; i < 6; i++)
        {
            // Adds a default entry for each Sort 0 to 5 that no saved entry covers, so every kind
            // of mecha has a slot. A Sort already saved keeps its saved level entry.
            bool isContains = false;
            foreach (var item in MechaDefList)
            {
                if (item.Sort == i)
                {
                    isContains = true;
                    break;
                }
            }

            if (!isContains)
            {
                var levelDef = MechaConfigHelper.Instance.GetBySort(i);
                MechaDefList.Add(levelDef);
            }
        }
        // Sorting after both passes puts the entries in Sort order. When Sort values 0 to 5 each
        // appear once, index i matches Sort i.
        MechaDefList.Sort(new ComparerMechaDefine());

        // The selection is restored only when no other UI is open; otherwise SelectData is left as
        // it was, and Awake then reads SelectData.selectMecha.
        if (BaseSingleton<UIManager>.Instance.GetUICount() == 0)
        {
            if (!PlayerPrefs.HasKey("SelectMecha"))
            {
                // On the first run the lowest-Sort entry is selected and its ID is saved under
                // SelectMecha.
                SelectData.selectMecha = MechaDefList[0];
                SelectData.index = 0;
                BaseSingleton<SaveDataManager>.Instance.Save(SelectData.selectMecha.ID.ToString(), "SelectMecha");
            }
            else
            {
                // The saved ID must equal an entry's ID exactly. A saved ID that no entry carries
                // leaves the selection unchanged.
                string selectID = BaseSingleton<SaveDataManager>.Instance.Get<string>("SelectMecha");
                var tempMecha = MechaConfigHelper.Instance.Get(uint.Parse(selectID));
                int tempIndex = 0;
                foreach (var item in BaseSingleton<MainUIController>.Instance.MechaDefList)
                {
                    if (item.ID == tempMecha.ID)
                    {
                        SelectData.selectMecha = item;
                        SelectData.index = tempIndex;
                        break;
                    }
                    tempIndex++;
                } 
            }
            #region 载入初始父物体
            // The model for the selection is created only if its Sort has no cached object yet.
            if (!mechaObj.ContainsKey(SelectData.selectMecha.Sort))
            {
                AddMechaMode(SelectData.selectMecha.ResName);
            }

            #endregion

            if (PlayerPrefs.HasKey("SelectSupport"))
            {
                SelectSupportMechaID = uint.Parse(BaseSingleton<SaveDataManager>.Instance.Get<string>("SelectSupport"));
            }
        }
    }

    /// <summary>
    /// 添加当前战机物体
    /// </summary>
    /// <param name="resName"></param>
    public void AddMechaMode(string resName)
    {
        // Hides the current model before replacing select with a new instance. The prefab is
        // loaded from Resources at UI/Mecha/<resName>; Resources.Load returns null for a missing
        // path, and Instantiate then throws. The cache key is SelectData.selectMecha.Sort, not
        // resName, so callers must set the selection first.
        if (select != null)
        {
            select.gameObject.SetActive(false);
        }
        GameObject pre = Resources.Load<GameObject>("UI/Mecha/" + resName);
        select = Instantiate(pre).transform;
        select.name = resName;
        UITools.AddChild(select.gameObject, mechaPoint, 1);
        select.transform.localRotation = Quaternion.identity;
        mechaObj.Add(SelectData.selectMecha.Sort, select.gameObject);
    }

    /// <summary>
    /// 刷新战机详细信息
    /// </summary>
    /// <param name="id"></param>
    public void SelectMecha(uint id)
    {
        // Looks up the entry by exact ID and swaps select to its cached or new model. The old
        // model is hidden, and a cached model is not re-activated here. With no ID match, the
        // previous selection stays.
        int dataIndex = 0;
        foreach (var item in MechaDefList)
        {
            if (item.ID == id)
            {
                SelectData.selectMecha = item;
                SelectData.index = dataIndex;
                break;
            }
            dataIndex++;
        }
        select.gameObject.SetActive(false);
        if (mechaObj.ContainsKey(SelectData.selectMecha.Sort))
        {
            select = mechaObj[SelectData.selectMecha.Sort].transform;
        }
        else
        {

            AddMechaMode(SelectData.selectMecha.ResName);
        }
        LocalModel.Instance.SelectMechaID = SelectData.selectMecha.ID;
    }

    /// <summary>
    /// 获得Sprite
    /// </summary>
    /// <param name="iconName"></param>
    /// <returns></returns>
    public Sprite GetSprite(string iconName)
    {
        // Linear search by sprite name that returns null when no sprite matches; callers assign
        // the result to Image.sprite as it is.
        foreach (var item in icons)
        {
            if (item.name == iconName)
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// 刷新地图技能，及主界面
    /// </summary>
    private void RefreshMapSkill()
    {
        // Runs on the RefreshSkill event. Clearing first prevents duplicate entries, because
        // InitMapSkill only appends.
        MapSkillDefList.Clear();
        InitMapSkill();
    }


    /// <summary>
    /// 初始地图技能
    /// </summary>
    private void InitMapSkill()
    {
        // On the first run the giveMapSkillID skill is saved before the saved string is read.
        if (PlayerPrefs.HasKey("MapSkill") == false)
        {
            var skillDef = SkillConfigHelper.Instance.Get(giveMapSkillID);
            BaseSingleton<SaveDataManager>.Instance.SaveMapSkill(new SaveDataManager.MapSkillData(giveMapSkillID));
        }

        // Unlike MechaData, each '|' entry here is a whole skill ID.
        string data = BaseSingleton<SaveDataManager>.Instance.Get<string>("MapSkill");
        var arr = data.Split('|');
        foreach (var item in arr)
        {
            var skillDef = SkillConfigHelper.Instance.Get(uint.Parse(item));
            MapSkillDefList.Add(skillDef);
        }

        //初始未加载过的数据
        for (int i = 0; i < 3; i++)
        {
            // Fills each Sort 0 to 2 that no saved skill covers with its default definition.
            bool isContains = false;
            foreach (var item in MapSkillDefList)
            {
                if (item.Sort == i)
                {
                    isContains = true;
                    break;
                }
            }

            if (!isContains)
            {
                var skillDef = SkillConfigHelper.Instance.GetBySort(i);
                MapSkillDefList.Add(skillDef);
            }
        }
        MapSkillDefList.Sort(new ComparerSkillDefine());

        // On the first run the lowest-Sort skill is selected; the SelectMapSkill setter stores it
        // in LocalModel and saves it.
        if (!PlayerPrefs.HasKey("SelectMapSkill"))
        {
            SelectMapSkill = MapSkillDefList[0];

            BaseSingleton<SaveDataManager>.Instance.Save(SelectMapSkill.ID.ToString(), "SelectMapSkill");
        }
        else
        {
            // The saved skill is matched by Sort, not ID, so the list's current level of that
            // skill is selected. If no entry shares its Sort, selectMapSkill is left as it was.
            string selectID = BaseSingleton<SaveDataManager>.Instance.Get<string>("SelectMapSkill");
            var tempMapSkillDef = SkillConfigHelper.Instance.Get(uint.Parse(selectID));
            foreach (var item in MapSkillDefList)
            {
                if (item.Sort == tempMapSkillDef.Sort)
                {
                    SelectMapSkill = item;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 设置战机位置、父物体
    /// </summary>
    /// <param name="go"></param>
    public void SetMechaPosition(GameObject go)
    {
        // Reparents the current model under go, resets its rotation and shows it. The local select
        // hides the field of the same name.
        Transform select = BaseSingleton<MainUIController>.Instance.select.transform;
        UITools.AddChild(select.gameObject, go.transform, 1);
        select.localRotation = Quaternion.identity;
        select.gameObject.SetActive(true);
    }

    /// <summary>
    /// 解锁随机方法 有新战机
    /// </summary>
    private void RandomLockMecha()
    {
        //引导时不需要随机战机
        if (LocalModel.Instance.guideState == GuideState.UnFinished)
        {
            return;
        }
        // Collects every entry with no mecha save data and shows one at random at the centre slot,
        // which also plays its sound. If there are none, nothing changes. Random.Range with int
        // bounds excludes the upper bound, so the pick stays inside the list.
        List<MechaDefine> lockList = new List<MechaDefine>();
        foreach (var item in MechaDefList)
        {
            SaveDataManager.MechaData data = BaseSingleton<SaveDataManager>.Instance.GetMechaData(item.ID);
            if (data == null)
            {
                lockList.Add(item);
            }
        }
        if (lockList.Count == 0)
        {
            return;
        }

        MechaDefine randomMecha = lockList[Random.Range(0, lockList.Count)];
        SwitchMecha(randomMecha.Sort);
        select.gameObject.SetActive(true);
    }

    /// <summary>
    /// 解锁随机方法 无新战机
    /// </summary>
    private void RandomUnLockMecha()
    {
        // Mirror of RandomLockMecha for entries that have save data. It runs when the package UI
        // opened for an unowned mecha from level mode closes.
        List<MechaDefine> unlockList = new List<MechaDefine>();
        foreach (var item in MechaDefList)
        {
            SaveDataManager.MechaData data = BaseSingleton<SaveDataManager>.Instance.GetMechaData(item.ID);
            if (data != null)
            {
                unlockList.Add(item);
            }
        }
        if (unlockList.Count == 0)
        {
            return;
        }

        MechaDefine randomMecha = unlockList[Random.Range(0, unlockList.Count)];
        SwitchMecha(randomMecha.Sort);
        select.gameObject.SetActive(true);
    }


    /// <summary>
    /// 装饰界面导航
    /// </summary>
    private void SetUINavigation()
    {
        // Opens a UI requested before this screen loaded, shows the mask, and clears the request
        // so it opens only once.
        if(LocalModel.Instance.NavigationUIName != null)
        {
            BaseSingleton<UIManager>.Instance.OpenUI(LocalModel.Instance.NavigationUIName);
            maxBan.SetActive(true);
            LocalModel.Instance.NavigationUIName = null;
        }
    }


    /// <summary>
    /// 设置显示主显示战机信息
    /// </summary>
    /// <param name="sort"></param>
    /// <param name="refreshCall"></param>
    /// <param name="pos"></param>
    public void SwitchMecha(int sort, Action refreshCall = null, Position pos = Position.Mid)
    {
        // Selects the entry whose Sort matches, not the list index, and setting selectMecha raises
        // CallRefresh. last keeps the outgoing model for OnClickArrow's slide. With no match
        // nothing changes, last included, and refreshCall is not called.
        for (int i = 0; i < MechaDefList.Count; i++)
        {
            if (MechaDefList[i].Sort == sort)
            {
                SelectData.index = i;
                SelectData.selectMecha = MechaDefList[i];
                last = select;
                select.gameObject.SetActive(false);
                if (mechaObj.ContainsKey(SelectData.selectMecha.Sort))
                {
                    select = mechaObj[SelectData.selectMecha.Sort].transform;
                }
                else
                {
                    AddMechaMode(SelectData.selectMecha.ResName);
                }

                // Mid places the model directly and plays its sound. Left and Right place it
                // off-centre so OnClickArrow can tween it in, and the sound plays when that tween
                // ends.
                switch (pos)
                {
                    case Position.Left:
                        select.transform.position = lastPoint.position;
                        break;
                    case Position.Mid:
                        select.transform.position = mechaPoint.position;
                        BaseSingleton<AudioManager>.Instance.PlaySound((AudioManager.Type)Enum.Parse(typeof(AudioManager.Type), BaseSingleton<MainUIController>.Instance.SelectData.selectMecha.HeadIcon));
                        break;
                    case Position.Right:
                        select.transform.position = nextPoint.position;
                        break;
                }

                if (refreshCall != null)
                {
                    refreshCall();
                }
                break;
            }
        }
    }

    /// <summary>
    /// 展示底部信息
    /// </summary>
    private void ShowBottomInfo()
    {
        // Draws the bottom panel from the selection's save data. The first block sets the unowned
        // layout: buy price shown, level buttons black and unclickable. The owned branch then
        // overrides it with level-up, max-level or star-up controls.
        var data = BaseSingleton<SaveDataManager>.Instance.GetMechaData(SelectData.selectMecha.ID);
        var isUnlocked = data != null;

        normalEffect.SetActive(isUnlocked);
        maxLevelEffect.SetActive(!isUnlocked);

        levelMaxBtn.raycastTarget = isUnlocked;
        levelUpBtn.raycastTarget = isUnlocked;
        levelUpBtn.color = isUnlocked ? Color.white : Color.black;
        levelMaxBtn.color = isUnlocked ? Color.white : Color.black;

        levelUpBtn.transform.GetChild(0).GetComponent<Image>().color = isUnlocked ? Color.white : Color.black;
        levelMaxBtn.transform.GetChild(0).GetComponent<Image>().color = isUnlocked ? Color.white : Color.black;

        levelUp.gameObject.SetActive(isUnlocked);
        levelMax.gameObject.SetActive(isUnlocked);
        bottom.FindChild("Max").gameObject.SetActive(false);
        levelStarBtn.gameObject.SetActive(false);
        dataGrid.gameObject.SetActive(false);
        levelMaxBtn.gameObject.SetActive(isUnlocked);
        levelUpBtn.gameObject.SetActive(isUnlocked);

        buyPrice.gameObject.SetActive(!isUnlocked);
        buy.gameObject.SetActive(!isUnlocked);

        //解锁了
        if (isUnlocked)
        {
            // LocalModel.SelectMechaID takes the saved level ID here, not the list entry's ID.
            LocalModel.Instance.SelectMechaID = data.LevelID;
            //当前战机等级不够 需要材料升级
            bool isNeedStar = data.StarCount < SelectData.selectMecha.TargetStar;
            //当前最大战机等级
            MechaDefine maxDef = MechaConfigHelper.Instance.GetAllMaxMecha(SelectData.selectMecha.Sort);
            // Levels are compared after dropping the ID's first digit. A max ID of 4010 gives 10
            // and a saved 4007 gives 7, so 7 >= 10 is false and the mecha is not maxed.
            int max = int.Parse(maxDef.ID.ToString().Substring(1));
            int current = int.Parse(data.LevelID.ToString().Substring(1));
            bool isMaxLevel = current >= max;

            // Star-up shows only when stars are short and the mecha is not maxed. Level-up hides
            // whenever stars are short, and max-level stays visible until the mecha is maxed.
            levelStarBtn.gameObject.SetActive(isNeedStar && !isMaxLevel);
            bottom.FindChild("Max").gameObject.SetActive(isMaxLevel);

            normalEffect.SetActive(!isMaxLevel);
            maxLevelEffect.SetActive(isMaxLevel);
            levelMaxBtn.gameObject.SetActive(!isMaxLevel);
            levelUpBtn.gameObject.SetActive(!isMaxLevel && !isNeedStar);

            levelUp.gameObject.SetActive(!isMaxLevel && !isNeedStar);
            levelMax.gameObject.SetActive(!isMaxLevel);

            //升一级所需资源
            var needArrs = SelectData.selectMecha.Consume.Split('/');
            // Consume has the form "amount/typeNumber": "500/2" shows 500 and casts 2 to
            // ConsumeType.
            levelUp.text = needArrs[0];

            var conType = (ConsumeType)int.Parse(needArrs[1]);
            // RMB prices append 元 and hide the currency icon. Other types show the icon whose
            // sprite name equals the ConsumeType name.
            if (conType == ConsumeType.RMB)
            {
                levelUp.transform.GetChild(0).gameObject.SetActive(false);
                levelUp.text += "元";
            }
            else
            {
                levelUp.transform.GetChild(0).gameObject.SetActive(true);
                levelUp.transform.GetChild(0).GetComponent<Image>().sprite = BaseSingleton<MainUIController>.Instance.GetSprite(conType.ToString());
            }

            //满级所需
            var maxData = ShopConfigHelper.Instance.Get(uint.Parse(data.LevelID.ToString().Substring(0, 1) + "0001"));
            // The max-level price comes from a shop key made of the level ID's first digit plus
            // "0001", so level 4007 gives 40001.
            this.levelMax.text = maxData.Price.ToString();
            if (maxData.ConsumeType == (int)ConsumeType.RMB)
            {
                levelMax.transform.GetChild(0).gameObject.SetActive(false);
                levelMax.text += "元";
            }
            else
            {
                levelMax.transform.GetChild(0).gameObject.SetActive(true);
                levelMax.transform.GetChild(0).GetComponent<Image>().sprite =
                    BaseSingleton<MainUIController>.Instance.GetSprite(((ConsumeType)maxData.ConsumeType).ToString());
            }
            // The material grid follows the star button's visibility.
            dataGrid.gameObject.SetActive(levelStarBtn.gameObject.activeSelf);
            if (levelStarBtn.gameObject.activeSelf)//升星
            {
                // A null material list returns early. The grid stays shown with the rows from the
                // previous draw, and mData is not updated.
                var materails = GetMaterails();
                if (materails == null)
                {
                    return;
                }

                // All rows are hidden first, so rows beyond the current material count stay
                // hidden.
                foreach (Transform item in dataGrid)
                {
                    item.gameObject.SetActive(false);
                }

                for (int i = 0; i < materails.Count; i++)
                {
                    // Row i comes from UITools.GetChildInstantiate and is then reparented, shown
                    // and filled. Its text reads held/needed, for example 3/5.
                    var item = UITools.GetChildInstantiate(i, dataGrid);
                    UITools.AddChild(item.gameObject, dataGrid, 1);
                    item.gameObject.SetActive(true);
                    item.FindChild("Icon").GetComponent<Image>().sprite = GetSprite(materails[i].def.Icon);
                    item.FindChild("Count").GetComponent<Text>().text = string.Format("{0}/{1}", materails[i].currentCount, materails[i].consumeCount);
                    // When there is not enough of the material, the icon turns black.
                    bool notEnough = materails[i].currentCount < materails[i].consumeCount;
                    item.FindChild("Icon").GetComponent<Image>().color = notEnough ? Color.black : Color.white;
                }

                // Stored for OnClickUpgradeStar, which spends exactly these counts.
                SelectData.mData = materails;
            }
        }
        //未解锁
        else
        {
            // The buy price uses a shop key made of the ID's first digit plus "01", so mecha 5003
            // gives 501.
            var nullMechaID = uint.Parse(SelectData.selectMecha.ID.ToString().Substring(0, 1) + "01");
            var nullMechaShopDef = ShopConfigHelper.Instance.Get(nullMechaID);
            this.buyPrice.text = nullMechaShopDef.Price.ToString();

            ConsumeType type = (ConsumeType)nullMechaShopDef.ConsumeType;
            if (type == ConsumeType.RMB)
            {
                buyPrice.transform.GetChild(0).gameObject.SetActive(false);
                buyPrice.text += "元";
            }
            else
            {
                buyPrice.transform.GetChild(0).gameObject.SetActive(true);
                buyPrice.transform.GetChild(0).GetComponent<Image>().sprite = BaseSingleton<MainUIController>.Instance.GetSprite(type.ToString());
            }
        }
    }

    private void OnLevelUp(GameObject go)
    {
        // The next level's ID is the current ID plus one, so 4007 becomes 4008, and the cost comes
        // from the current entry's Consume. saveData supplies the star count. It exists only for
        // an owned mecha, and that is the only case in which this button is shown.
        var id = SelectData.selectMecha.ID + 1;
        var def = MechaConfigHelper.Instance.Get(id);
        var saveData = BaseSingleton<SaveDataManager>.Instance.GetMechaData(SelectData.selectMecha.ID);

        var arr = SelectData.selectMecha.Consume.Split('/');
        var cost = ConsumeType.Gold;
        cost = (ConsumeType)int.Parse(arr[1]);
        LocalModel.Instance.CheckBuy(float.Parse(arr[0]), cost, () =>
        {
            TaskController.SaveAddCount(SaveDataManager.MissionCategory.UpLevelMechaCount);
            // The level number is the ID modulo 100, so 4008 gives 8. Reaching the Sort's max
            // level also counts the two max-level tasks.
            var aim = (int)id % 100;
            TaskController.SaveUpToLevel(SaveDataManager.MissionCategory.UpToLevelMecha, aim);
            if (aim >= MechaConfigHelper.Instance.GetMechaMaxLevel(def.Sort))
            {
                TaskController.SaveAddCount(SaveDataManager.MissionCategory.MaxLevelMechaCount);
                TaskController.SaveAddCount(SaveDataManager.MissionCategory.UpMechaMaxCount);
            }
            upgradeEff.Play();
            // Saves the new level with the old star count. It then points the selection and the
            // list slot at the new definition.
            BaseSingleton<SaveDataManager>.Instance.SaveMechaData(new SaveDataManager.MechaData(def.ID, saveData.StarCount));
            SelectData.selectMecha = def;
            Refresh();
            MechaDefList[SelectData.index] = def;
            BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.mechaLevel);
        }, true, 0, null);
    }


    private void OnLevelMax(GameObject go)
    {
        // Buys straight to the last level of this Sort. The shop key is the max ID's first digit
        // plus "0001", and all four task counters are updated on success.
        var def = MechaConfigHelper.Instance.GetAllMaxMecha(SelectData.selectMecha.Sort);
        var shopDef = ShopConfigHelper.Instance.Get(uint.Parse(def.ID.ToString().Substring(0, 1) + "0001"));
        var saveData = BaseSingleton<SaveDataManager>.Instance.GetMechaData(SelectData.selectMecha.ID);
        var cost = ConsumeType.Gold;
        cost = (ConsumeType)shopDef.ConsumeType;
        LocalModel.Instance.CheckBuy(shopDef.Price, cost, () =>
        {
            TaskController.SaveAddCount(SaveDataManager.MissionCategory.UpLevelMechaCount);
            TaskController.SaveAddCount(SaveDataManager.MissionCategory.UpMechaMaxCount);
            var aim = (int)def.ID % 100;
            TaskController.SaveUpToLevel(SaveDataManager.MissionCategory.UpToLevelMecha, aim);
            TaskController.SaveAddCount(SaveDataManager.MissionCategory.MaxLevelMechaCount);
            upgradeEff.Play();
            BaseSingleton<SaveDataManager>.Instance.SaveMechaData(new SaveDataManager.MechaData(def.ID, saveData.StarCount));
            SelectData.selectMecha = def;
            MechaDefList[SelectData.index] = def;
            Refresh();
            BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.mechaLevel);
        }, true, shopDef.ShopPoint, null);

    }

    /// <summary>
    /// 点击购买战机
    /// </summary>
    /// <param name="go"></param>
    private void OnClickBuyMecha(GameObject go)
    {
        // Buys the selected mecha at the price from the shop key made of the first digit plus
        // "01". Success saves the mecha with its DefaultStar, so Refresh then draws the owned
        // layout.
        var data = SelectData.selectMecha;
        var nullMechaID = uint.Parse(data.ID.ToString().Substring(0, 1) + "01");
        var shopDef = ShopConfigHelper.Instance.Get(nullMechaID);

        LocalModel.Instance.CheckBuy(shopDef.Price, (ConsumeType)shopDef.ConsumeType, () =>
        {
            BaseSingleton<SaveDataManager>.Instance.SaveMechaData(new SaveDataManager.MechaData(data.ID, data.DefaultStar));
            Refresh();
        }, true, shopDef.ShopPoint, null);
    }


    /// <summary>
    /// 获得战机所需的升阶材料
    /// </summary>
    /// <returns></returns>
    private List<MaterailData> GetMaterails()
    {
        // UpStarType and UpStarCount are parallel '/' lists: types "a/b" with counts "3/5" need 3
        // of a and 5 of b. Splitting an empty string yields one empty element, which returns null
        // below, and so does an unknown item ID. Missing item save data counts as 0 held.
        var arrType = SelectData.selectMecha.UpStarType.Split('/');
        if (arrType.Length == 0)
        {
            return null;
        }
        List<MaterailData> result = new List<MaterailData>();
        var counts = SelectData.selectMecha.UpStarCount.Split('/');
        for (int i = 0; i < arrType.Length; i++)
        {
            if (arrType[i] == string.Empty)
            {
                return null;
            }
            MaterailData temp = new MaterailData();
            var item = ItemConfigHelper.Instance.Get(uint.Parse(arrType[i]));

            if (item == null)
            {
                return null;
            }
            temp.def = item;
            temp.consumeCount = int.Parse(counts[i]);
            SaveDataManager.ItemData data = BaseSingleton<SaveDataManager>.Instance.GetItemData(item.ID);
            temp.currentCount = data == null ? 0 : data.itemCount;
            result.Add(temp);
        }
        return result;
    }


    /// <summary>
    /// 升星
    /// </summary>
    /// <param name="go"></param>
    private void OnClickUpgradeStar(GameObject go)
    {
        // mData comes from the last ShowBottomInfo; without it the click does nothing.
        if (SelectData.mData == null || SelectData.mData.Count == 0)
        {
            return;
        }

        // Every material must be sufficient. If any item is short, the package UI opens instead.
        bool state = true;
        foreach (MaterailData item in SelectData.mData)
        {
            if (item.currentCount < item.consumeCount)
            {
                state = false;
                break;
            }
        }
        if (state)
        {
            upgradeEff.Play();
            // Star-up saves the same level ID with TargetStar, then spends each required count.
            BaseSingleton<SaveDataManager>.Instance.SaveMechaData(new SaveDataManager.MechaData(SelectData.selectMecha.ID, SelectData.selectMecha.TargetStar));
            foreach (MaterailData item in SelectData.mData)
            {
                BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(item.def.ID, -item.consumeCount));
            }
            Refresh();
        }
        else
        {
            //材料不足 跳转到钻石礼包
            BaseSingleton<UIManager>.Instance.OpenUI("Package", new object[] { 33u });
            maxBan.SetActive(true);
        }
    }

    /// <summary>
    /// 购买钻石礼包
    /// </summary>
    /// <param name="go"></param>
    private void OnClickZuanShiPackage(GameObject go)
    {
        // Disables the button while the purchase is pending. Both callbacks given to CheckBuy
        // re-enable it, and the success callback also adds 550 of item 40002u.
        var def = ShopConfigHelper.Instance.Get(40000004u);
        go.GetComponent<Image>().raycastTarget = false;
        LocalModel.Instance.CheckBuy(def.Price, ConsumeType.RMB, () =>
        {
            go.GetComponent<Image>().raycastTarget = true;
            BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(40002u, 550));
        }, true, def.ShopPoint, () =>
        {
            go.GetComponent<Image>().raycastTarget = true;
        });
    }

    /// <summary>
    /// 关闭UI
    /// </summary>
    /// <param name="uiName">UI名称</param>
    private void CloseUI(string uiName)
    {
        // Compares the closing UI's name with the entrance values. Only a UI named in entrance
        // triggers a red-dot refresh and a new random unowned mecha.
        foreach (var item in entrance)
        {
            if (item.Value == uiName)
            {
                RefreshRed();
                RandomLockMecha();
                break;
            }
        }
    }

    /// <summary>
    /// 播放带动画体力扣除
    /// </summary>
    /// <param name="call"></param>
    /// <param name="t"></param>
    public void PlaySubEnergyAnim(Action call, Transform t)
    {
        // Spawns the energy-cost popup under t, showing minus the current level's SubEnergy, such
        // as -5. When its animation calls back, the popup is destroyed and call runs, so call must
        // not be null.
        var level = LevelConfigHelper.Instance.Get(LocalModel.Instance.LevelID);
        var go = GameObject.Instantiate(energyAnim);
        UITools.AddChild(go, t, energyAnim.transform.localScale.x);
        var reward = go.GetComponent<PlayAnimReward>();
        reward.GetComponent<Text>().text = "-" + level.SubEnergy;
        reward.unscaleTime = true;
        go.SetActive(true);
        reward.call = () =>
        {
            Destroy(go);
            call();
        };
    }

    /// <summary>
    /// 点击入口
    /// </summary>
    /// <param name="go"></param>
    private void OnClickEntrance(GameObject go)
    {
        // Clears the entrance's red dot before opening anything. Package entries open the Package
        // UI with their mapped value parsed as a package ID, so Package1 opens package 2.
        RedClose(go.transform.FindChild("Red"));
        if (go.name.Contains("Package"))
        {
            string packageType = string.Empty;
            if (entrance.TryGetValue(go.name, out packageType))
            {
                BaseSingleton<UIManager>.Instance.OpenUI("Package", new object[] { uint.Parse(packageType) });
                maxBan.SetActive(true);
            }
            return;
        }
        // Level mode with an unowned selection opens that mecha's linked package instead. When
        // that package UI closes, a random owned mecha is shown. GetCurrentUI is read right after
        // OpenUI to reach the package UI just opened.
        if (go.name.Contains("LevelMode"))
        {
            var data = BaseSingleton<SaveDataManager>.Instance.GetMechaData(SelectData.selectMecha.ID);
            if (data == null)//未解锁跳出
            {
                BaseSingleton<UIManager>.Instance.OpenUI("Package", new object[] { SelectData.selectMecha.LinkPackageID });
                PackageController controller = BaseSingleton<UIManager>.Instance.GetCurrentUI().GetComponent<PackageController>();
                controller.CloseCall = () =>
                {
                    //解锁从新随机显示为解锁战机
                    RandomUnLockMecha();
                };
                maxBan.SetActive(true);
                return;
            }
        }

        string key = string.Empty;
        // Other entrances open the UI named in entrance. HappyPlay opens only when unlocked;
        // otherwise it shows a dialog and does not show the mask.
        if (entrance.TryGetValue(go.name, out key))
        {
            if (key == "HappyPlay")
            {
                if (IsUnLockHappyPlay())
                {
                    BaseSingleton<UIManager>.Instance.OpenUI(key);
                    maxBan.SetActive(true);
                }
                else
                {
                    BaseSingleton<UIManager>.Instance.OpenDialog("通过第四关后将自动解锁趣味玩法");
                }
            }
            else
            {
                BaseSingleton<UIManager>.Instance.OpenUI(key);
                maxBan.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The last '|' entry of LevelEasyData is read, and its first '/' field must be strictly
    /// greater than UnLockHappyPlay. With a threshold of 4, an entry "5/..." unlocks and "4/..."
    /// does not. No saved data means locked.
    /// </summary>
    bool IsUnLockHappyPlay()
    {
        if (PlayerPrefs.HasKey("LevelEasyData"))
        {
            var levelData = PlayerPrefs.GetString("LevelEasyData");
            string[] temp = levelData.Split('|');
            string[] lastArr = temp[temp.Length - 1].Split('/');
            if (int.Parse(lastArr[0]) > ConfigLoader.Config.GameConfig.Property[0].UnLockHappyPlay)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 点击入口处理红点
    /// </summary>
    /// <param name="red"></param>
    private void RedClose(Transform red)
    {
        // Records the entrance's name through LocalModel.AddRed, hides the dot and recomputes all
        // dots.
        if (red != null)
        {
            LocalModel.Instance.AddRed(red.parent.name);
            red.gameObject.SetActive(false);
            RefreshRed();
        }
    }

    /// <summary>
    /// 刷新主界面入口红点
    /// </summary>
    private void RefreshRed()
    {
        // Recomputes each entrance's dot from its own source; entrances without a Red child are
        // skipped.
        foreach (var item in entrance)
        {
            var red = UITools.RecursiveSearch(transform, item.Key).FindChild("Red");
            if (red == null)
                continue;
            switch (item.Key)
            {
                case "Package1":
                    // The Package1 dot is switched on while the first package is unbought; this
                    // method never switches it off.
                    bool state1 = BaseSingleton<SaveDataManager>.Instance.HasFirstPackage(2);
                    if (!state1)
                    {
                        red.gameObject.SetActive(true);
                    }
                    break;
                case "Package2":
                    red.gameObject.SetActive(LocalModel.Instance.HasRedFirst(item.Key));
                    break;
                case "Task":
                    if (TaskController.HasTaskRed())
                    {
                        red.gameObject.SetActive(true);
                    }
                    else
                    {
                        red.gameObject.SetActive(false);
                    }
                    break;
                case "HappyPlay":
                    if (HappyPlayUIController.HasHappyPlayRed())
                    {
                        red.gameObject.SetActive(true);
                    }
                    else
                    {
                        red.gameObject.SetActive(false);
                    }
                    break;
                case "Skill":
                    var skillState = CheckSkill();
                    red.gameObject.SetActive(skillState);
                    break;
                // The Mecha case also hides the head widget's red dot.
                case "Mecha":
                    var mechaState = CheckMecha();
                    red.gameObject.SetActive(mechaState);
                    headMecha.transform.FindChild("Head/Red").gameObject.SetActive(false);
                    break;
                case "Sign":
                    red.gameObject.SetActive(SignController.HasSignRed());
                    break;
                case "Tower":
                    red.gameObject.SetActive(TowerController.HasTowerRed());
                    break;
                case "Box":
                    red.gameObject.SetActive(false);
                    break;
                case "Picture":
                    red.gameObject.SetActive(Picture.HasPicyureRed());
                    break;
                case "Shop":
                    red.gameObject.SetActive(LocalModel.Instance.HasRedFirst(item.Key));
                    break;
            }
        }
    }

    /// <summary>
    /// 是否显示技能红点
    /// </summary>
    /// <returns></returns>
    private bool CheckSkill()
    {
        // Returns true at the first skill the player can afford to unlock or upgrade. Only Gold
        // and Diamond costs count, read from items 40001u and 40002u. Amounts are parsed as float
        // and truncated, so "99.9" needs 99.
        foreach (var item in MapSkillDefList)
        {
            bool state = BaseSingleton<SaveDataManager>.Instance.GetMapSkillData(item.ID) != null;
            //已解锁
            if (state)
            {
                SaveDataManager.MapSkillData data = BaseSingleton<SaveDataManager>.Instance.GetMapSkillData(item.ID);
                // Level numbers drop the ID's first digit, so 700001 gives 1.
                int current = int.Parse(data.SkillID.ToString().Substring(1));
                SkillDefine maxSkill = SkillConfigHelper.Instance.GetMax(item.Sort);
                int max = int.Parse(maxSkill.ID.ToString().Substring(1));
                bool isMaxLevel = current >= max;

                if (!isMaxLevel)//升级时提示
                {
                    // An upgrade's cost is the Consume of the next ID, item.ID + 1.
                    var def = SkillConfigHelper.Instance.Get(item.ID + 1);
                    var arrs = def.Consume.Split('/');
                    var type = (ConsumeType)int.Parse(arrs[1]);
                    if (type == ConsumeType.Gold)
                    {
                        var aim = BaseSingleton<SaveDataManager>.Instance.GetItemData(40001u);
                        if (aim.itemCount >= (int)float.Parse(arrs[0]))
                        {
                            return true;
                        }
                    }
                    else if (type == ConsumeType.Diamond)
                    {
                        var aim = BaseSingleton<SaveDataManager>.Instance.GetItemData(40002u);
                        if (aim.itemCount >= (int)float.Parse(arrs[0]))
                        {
                            return true;
                        }
                    }
                }
            }
            else//解锁时提示
            {
                string[] arrs = item.Consume.Split('/');
                var type = (ConsumeType)int.Parse(arrs[1]);
                if (type == ConsumeType.Gold)
                {
                    var data = BaseSingleton<SaveDataManager>.Instance.GetItemData(40001u);
                    if (data.itemCount >= (int)float.Parse(arrs[0]))
                    {
                        return true;
                    }
                }
                else if (type == ConsumeType.Diamond)
                {
                    var data = BaseSingleton<SaveDataManager>.Instance.GetItemData(40002u);
                    if (data.itemCount >= (int)float.Parse(arrs[0]))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 是否显示战机红点
    /// </summary>
    /// <returns></returns>
    private bool CheckMecha()
    {
        // Returns true at the first mecha that can star up, level up or be bought. Star-up counts
        // when stars are below TargetStar and not equal to DefaultStar. Any single material held
        // in full is enough.
        foreach (var item in MechaDefList)
        {
            bool state = BaseSingleton<SaveDataManager>.Instance.GetMechaData(item.ID) != null;
            //已解锁
            if (state)
            {
                SaveDataManager.MechaData data = BaseSingleton<SaveDataManager>.Instance.GetMechaData(item.ID);
                int current = int.Parse(data.LevelID.ToString().Substring(1));
                // The max level here comes from GetMechaMaxLevel and is compared with the saved
                // level ID minus its first digit.
                int max = MechaConfigHelper.Instance.GetMechaMaxLevel(item.Sort);
                bool isMaxLevel = current >= max;

                if (!isMaxLevel) //可升级星级
                {
                    if (data.StarCount < item.TargetStar && data.StarCount != item.DefaultStar)
                    {
                        string[] arrType = item.UpStarType.Split('/');
                        string[] arrCount = item.UpStarCount.Split('/');
                        for (int i = 0; i < arrType.Length; i++)
                        {
                            var aim = BaseSingleton<SaveDataManager>.Instance.GetItemData(uint.Parse(arrType[i]));
                            if (aim != null && aim.itemCount >= int.Parse(arrCount[i]))
                            {
                                return true;
                            }
                        }
                    }
                    //可升级
                    string[] arrs = item.Consume.Split('/');
                    // The level-up cost is checked whether or not the star check above ran.
                    var type = (ConsumeType)int.Parse(arrs[1]);
                    if (type == ConsumeType.Gold)
                    {
                        var aim = BaseSingleton<SaveDataManager>.Instance.GetItemData(40001u);
                        if (aim.itemCount >= (int)float.Parse(arrs[0]))
                        {
                            return true;
                        }
                    }
                    else if (type == ConsumeType.Diamond)
                    {
                        var aim = BaseSingleton<SaveDataManager>.Instance.GetItemData(40002u);
                        if (aim.itemCount >= (int)float.Parse(arrs[0]))
                        {
                            return true;
                        }
                    }
                }
            }
            else
            {
                // A mecha without save data is checked against the buy price from the shop key
                // made of the first digit plus "01", truncated to an int.
                var nullMechaID = uint.Parse(item.ID.ToString().Substring(0, 1) + "01");
                var shopDef = ShopConfigHelper.Instance.Get(nullMechaID);
                var condition = (ConsumeType)shopDef.ConsumeType;
                if (condition == ConsumeType.Gold)
                {
                    var saveData = BaseSingleton<SaveDataManager>.Instance.GetItemData(40001u);
                    if (saveData.itemCount >= (int)shopDef.Price)
                    {
                        return true;
                    }
                }
                else if (condition == ConsumeType.Diamond)
                {
                    var saveData = BaseSingleton<SaveDataManager>.Instance.GetItemData(40002u);
                    if (saveData.itemCount >= (int)shopDef.Price)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 创作玩法后 切换模式清空多人模式标记
    /// </summary>

    private void ResetMorePlayer()
    {
        // Clears the multiplayer flag each time this screen wakes.
        LocalModel.Instance.MorePlayer = false;
    }
}
