/*
 * Runs the end-of-battle settlement screen. Show takes a Data object built from the battle's
 * results, fills the score rows and star icons, picks a grade, and saves gold, stars, level
 * unlocks and newly met monsters. Each time the object is enabled, it rolls the level's drop items
 * and starts PlayEffect. PlayEffect slides and fades the panels, counts every score up through
 * RunScoreAnim, and then hands off to OpenButton, which reveals the buttons and may request SDK
 * packages or a guide step. allData and starCount are written by Show and read later by these
 * coroutines, so Show has to run before PlayEffect reaches them.
 */
using DG.Tweening;
using gamedef;
using System;
using System.Collections;
using System.Collections.Generic;
using TDTK;
using UnityEngine;
using UnityEngine.UI;

public class VictorySettlementController : MonoBehaviour
{
    /// <summary>
    /// PlayEffect uses entries 0, 1 and 2. Entry 0 is moved and gets child effects, while entries 1
    /// and 2 are faded in, so those two need a CanvasGroup.
    /// </summary>
    public Transform[] effList;
    private Transform dataGrid;
    private Transform dataStarGrid;

    private GameObject mechaPoint;

    private Text totalScore;
    private Text global;
    private Image evaluate;
    private GameObject nextLevel;
    private GameObject mainMenu;

    /// <summary>
    /// Each child of this container has an "Enable" child, which Show turns on for the first
    /// starCount children.
    /// </summary>
    private Transform starContainer;

    private Transform packageGrid;

    /// <summary>
    /// This is only looked up in Awake when levelType is levelIN, and it is only played under the
    /// same condition in PlayEffect.
    /// </summary>
    private ParticleSystem attackEffect;

    /// <summary>
    /// One shared popup that every reward slot created by SetItem reuses. It is filled and shown on
    /// press and hidden on release.
    /// </summary>
    private GameObject tips;

    /// <summary>
    /// Set by Show. It is read later by RunScore and by the total-score counter in PlayEffect.
    /// </summary>
    private Data allData;

    /// <summary>
    /// Counts how many of ListData entries 3 to 5 are non-zero, so its range is 0 to 3. Show resets
    /// it, and OpenButton uses it to pick the package layout.
    /// </summary>
    private int starCount;

    private void Awake()
    {
        dataGrid = UITools.RecursiveSearch(transform, "DataViewGrid");
        mechaPoint = UITools.RecursiveSearch(transform, "MechaPoint").gameObject;
        dataStarGrid = UITools.RecursiveSearch(transform, "StarDataViewGrid");
        totalScore = UITools.RecursiveSearch(transform, "TotalScore").GetComponent<Text>();
        global = UITools.RecursiveSearch(transform, "Global").GetComponent<Text>();
        evaluate = UITools.RecursiveSearch(transform, "Evaluate").GetComponent<Image>();
        mainMenu = UITools.RecursiveSearch(transform, "MainMenu").gameObject;
        nextLevel = UITools.RecursiveSearch(transform, "NextLevel").gameObject;
        starContainer = UITools.RecursiveSearch(transform, "StarContainer");
        packageGrid = UITools.RecursiveSearch(transform, "PakageGrid");
        if(LocalModel.Instance.levelType== LocalModel.LevelType.levelIN)
        {
            // Takes the first child of the "Effect" node under the player's animator, which exists
            // only in levelIN battles.
            attackEffect = UITools.RecursiveSearch(BaseSingleton<PlayerController>.Instance.anim.transform, "Effect").GetChild(0).GetComponent<ParticleSystem>();
        }
        tips = UITools.RecursiveSearch(transform, "Tips").gameObject;
    }
    /// <summary>
    /// Runs on every enable, so each enable rolls and saves a fresh set of drops and restarts the
    /// effect sequence.
    /// </summary>
    void OnEnable()
    {
        GetRewardItem();
        // PlayEffect waits 0.95 seconds before its first read of allData, which gives Show time to
        // be called after enabling.
        StartCoroutine(PlayEffect());
    }
    // Use this for initialization
    void Start()
    {
        BaseSingleton<AudioManager>.Instance.background.Stop();
        BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.Battle_Win);

        CameraControl.FadeBlur(UIMainControl.Instance.uiBlurEffect, 0.0f, 2);
        CameraControl.TurnBlurOn();

        // In levelIN, this button returns to the main menu with navigation set to "LevelMode". In
        // any other mode, it restarts the scene through RestartHappyPlay and then adds one to the
        // mission counter for that mode; GoldLevel adds nothing.
        UIEventListenerForUGUI.Get(nextLevel).onClick = (go) =>
        {
            if (LocalModel.Instance.levelType == LocalModel.LevelType.levelIN)
            {
                LocalModel.Instance.NavigationUIName = "LevelMode";
                GameControl.LoadMainMenu();
            }
            else
            {
                BaseSingleton<BattleUIHUD>.Instance.RestartHappyPlay(() =>
                {
                    GameControl.RestartScene();
                    switch (LocalModel.Instance.levelType)
                    {
                        case LocalModel.LevelType.levelIN:
                            TaskController.SaveAddCount(SaveDataManager.MissionCategory.GoLevelCount);
                            break;
                        case LocalModel.LevelType.Wujing:
                            TaskController.SaveAddCount(SaveDataManager.MissionCategory.EndlessCount);
                            break;
                        case LocalModel.LevelType.MechaLevel:
                            TaskController.SaveAddCount(SaveDataManager.MissionCategory.MechaChallenge);
                            break;
                        case LocalModel.LevelType.GoldLevel:
                            break;
                    }
                
                });
            }
        };
        // Every mode loads the main menu, but Wujing first sets the navigation target to
        // "HappyPlay".
        UIEventListenerForUGUI.Get(mainMenu).onClick = (go) => {
            if (LocalModel.Instance.levelType != LocalModel.LevelType.Wujing)
            {
                GameControl.LoadMainMenu();
            }
            else
            {
                LocalModel.Instance.NavigationUIName = "HappyPlay";
                GameControl.LoadMainMenu();
            }
        };
        // Reports the finished level to analytics as "level-" followed by the level ID.
        Umeng.GA.FinishLevel("level-" + LocalModel.Instance.LevelID);
    }
    /// <summary>
    /// Fills the screen from data. Rows 0 to 2 go into dataGrid, and rows 3 to 5 go into
    /// dataStarGrid and carry a star. The grade and its percentage are then chosen. Finally gold,
    /// and in levelIN also stars, unlocks and monsters, are saved.
    /// </summary>
    public void Show(Data data)
    {
        allData = data;
        starCount = 0;
        // Every value shows "0" at first. RunScore and the total-score counter animate the real
        // numbers later.
        totalScore.text = "0";
        if (LocalModel.Instance.levelType == LocalModel.LevelType.levelIN)
        {
            UITools.AddChild(BaseSingleton<PlayerController>.Instance.anim.gameObject, mechaPoint.transform,1);
            BaseSingleton<PlayerController>.Instance.anim.transform.localRotation = Quaternion.identity;
        }
        // Index i matches ListData[i] and the config define with ID i+1. For example, i=0 is
        // TimeScore (1) and i=5 is MechaNoDieScore (6).
        for (int i = 0; i < 6; i++)
        {
            if (i < 3)
            {
                Transform t = UITools.GetChildInstantiate(i, dataGrid);
                UITools.AddChild(t.gameObject, dataGrid, 1);
                // The cast binds before the addition, so this is the enum value i plus one, not
                // the value of i+1 cast afterwards.
                t.FindChild("Desc").GetComponent<Text>().text = data.GetDefine((Type)i + 1).Type;
				t.FindChild("Value").GetComponent<Text>().text = "0";
            }
            else
            {
                Transform t = UITools.GetChildInstantiate(i - 3, dataStarGrid);
                UITools.AddChild(t.gameObject, dataStarGrid,1);
                t.FindChild("Desc").GetComponent<Text>().text = data.GetDefine((Type)i + 1).Type;
				t.FindChild("Value").GetComponent<Text>().text = "0";

                // A star score is earned when its ListData entry is non-zero.
                t.FindChild("Star/Enable").gameObject.SetActive(int.Parse(data.ListData[i]) != 0);
                // For example, with star entries "0", "100" and "80", the count is 2.
                if (int.Parse(data.ListData[i]) != 0) starCount++;
            }
        }
        // Lights the first starCount children and clears the rest, so a star left on by an earlier
        // call is turned off.
        for (int i = 0; i < starContainer.childCount; i++)
        {
            if (i < starCount)
            {
                starContainer.GetChild(i).FindChild("Enable").gameObject.SetActive(true);
            }
            else
            {
                starContainer.GetChild(i).FindChild("Enable").gameObject.SetActive(false);
            }
        }
        VictorySettlementDefine v = data.GetEvaluate();
        // IconName may hold "main|sub". The first part sets the grade image, and a second part,
        // when present, goes to that image's first child.
        string[] str = v.IconName.Split('|');
        evaluate.sprite = BaseSingleton<BattleUIHUD>.Instance.GetSprite(str[0]);
        if (str.Length == 2)
        {
            evaluate.transform.GetChild(0).GetComponent<Image>().sprite = BaseSingleton<BattleUIHUD>.Instance.GetSprite(str[1]);
        }

        List<int> range = data.GetEvaluateRange((Type)v.ID);
        if (range.Count > 1)
        {
            // Scaling by 10 and then dividing with integers gives a whole percentage from the
            // lower bound up to, but not including, the upper bound. For example, bounds [80,90]
            // give Random.Range(800,900), which yields 800 to 899, and /10 turns that into 80 to
            // 89.
            int num = UnityEngine.Random.Range(range[0] * 10, range[1] * 10) / 10;
            this.global.text = v.Type + num + "%";
            BaseSingleton<SaveDataManager>.Instance.Save<int>(num, "%");
        }
        else
        {
            // A grade whose range has one value shows and saves that value as it is.
            this.global.text = v.Type + range[0] + "%";
            BaseSingleton<SaveDataManager>.Instance.Save<int>(range[0], "%");
        }
        
        // Adds the battle's TotalGold to saved item 40001 and also counts it toward the
        // CollectGold mission.
        BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(40001u, BaseSingleton<BattleUIHUD>.Instance.TotalGold));
        TaskController.SaveCount(SaveDataManager.MissionCategory.CollectGold, BaseSingleton<BattleUIHUD>.Instance.TotalGold);
        // Only the levelIN mode saves per-level stars, unlocks the next level and records new
        // monsters.
        if (LocalModel.Instance.levelType == LocalModel.LevelType.levelIN)
        {
            SaveCurrentLevelData(data, starCount);
            TaskController.SaveCount(SaveDataManager.MissionCategory.LevelInStarCount, starCount);
            UnlockNextLevel(LocalModel.Instance.LevelID);
            SaveNewMonster();
        }
    }
    /// <summary>
    /// Passes each entry of the manager's newMonster list to CheckMonsterByPicture. It does nothing
    /// when the manager is absent.
    /// </summary>
    private void SaveNewMonster()
    {
        if (BaseSingleton<MonsterTipsManager>.Instance != null)
        {
            for (int i = 0; i < BaseSingleton<MonsterTipsManager>.Instance.newMonster.Count; i++)
            {
                BaseSingleton<SaveDataManager>.Instance.CheckMonsterByPicture(BaseSingleton<MonsterTipsManager>.Instance.newMonster[i]);
            }
        }
    }

    /// <summary>
    /// Builds the saved record from the three star scores (ListData index 3 onward), then the star
    /// count, then a trailing 1. For example, "0", "100" and "80" with starCount 2 give
    /// [0,100,80,2,1].
    /// </summary>
    private void SaveCurrentLevelData(Data data, int starCount)
    {
        List<int> datas = new List<int>();
        for (int i = 3; i < data.ListData.Count; i++)
        {
            datas.Add(int.Parse(data.ListData[i]));
        }
        datas.Add(starCount);
        datas.Add(1);

        BaseSingleton<SaveDataManager>.Instance.SaveLevelData(LocalModel.Instance.DifficultyModeType, new SaveDataManager.LevelData(LocalModel.Instance.LevelID, datas));

        // Finishing level 2010 opens level 1001 on the next difficulty: Easy opens Normal and
        // Normal opens Hard. Hard opens nothing.
        if (LocalModel.Instance.LevelID == 2010)
        {
            switch (LocalModel.Instance.DifficultyModeType)
            {
                case LocalModel.DifficultyMode.Easy: BaseSingleton<SaveDataManager>.Instance.InitLevel(1001, LocalModel.DifficultyMode.Normal); break;
                case LocalModel.DifficultyMode.Normal: BaseSingleton<SaveDataManager>.Instance.InitLevel(1001, LocalModel.DifficultyMode.Hard); break;
                case LocalModel.DifficultyMode.Hard: break;
            }
        }
    }

    /// <summary>
    /// Unlocks the level after levelID. For example, clearing 1010 jumps to 2001, and any next ID
    /// of 2011 or more stops right away. The unlock marker only moves forward. When the next ID has
    /// no config, the method recurses to try the one after it. Recursion ends because the ID keeps
    /// rising until it reaches 2011.
    /// </summary>
    private void UnlockNextLevel(uint levelID)
    {
        uint nextId = levelID + 1;

        if (nextId >= 2011) return;

        if (levelID == 1010) nextId = 2001;

        LevelDefine next = LevelConfigHelper.Instance.Get(nextId);
        uint lockLevelID = BaseSingleton<SaveDataManager>.Instance.GetLockLevel(LocalModel.Instance.DifficultyModeType);
        // Raises the saved lock level only when the new ID is higher, so replaying an earlier
        // level never lowers it.
        if (nextId > lockLevelID && next != null)//解锁下一关
        {
            BaseSingleton<SaveDataManager>.Instance.SaveLockLevel(nextId, LocalModel.Instance.DifficultyModeType);
        }
        // A level that already has saved data keeps it, and the search stops there.
        if (BaseSingleton<SaveDataManager>.Instance.GetLevelData(nextId, LocalModel.Instance.DifficultyModeType) != null) return;//不是第一次进

        if (next == null)
        {
            UnlockNextLevel(nextId); return;
        }
        // The placeholder holds one zero for each DataEnum value except the last, then a 1. This
        // matches the trailing 1 that SaveCurrentLevelData writes.
        List<int> mapStar = new List<int>();
        for (int i = 0; i < Enum.GetValues(typeof(SaveDataManager.LevelData.DataEnum)).Length - 1; i++)
        {
            mapStar.Add(0);
        }
        mapStar.Add(1);
        BaseSingleton<SaveDataManager>.Instance.SaveLevelData(LocalModel.Instance.DifficultyModeType, new SaveDataManager.LevelData(nextId, mapStar));
    }
    /// <summary>
    /// Runs the reveal in this order: the top panel drops in, the player attack plays (levelIN
    /// only), effList[1] fades in and starts the row counters, effList[2] fades in, and the total
    /// counts up. When the total finishes, OpenButton starts.
    /// </summary>
    IEnumerator PlayEffect()
    {
        effList[0].FindChild("Effect").gameObject.SetActive(true);
        yield return new WaitForSeconds(0.8f);
        // Moves effList[0] to local Y 203 in 0.15 seconds on unscaled time. Its "Effect1" child
        // turns on only once the move completes.
        effList[0].DOLocalMoveY(203, 0.15f, false).SetEase(Ease.Linear).SetUpdate(true).OnComplete(delegate()
        {
            effList[0].FindChild("Effect1").gameObject.SetActive(true);
        });
        yield return new WaitForSeconds(0.15f);

        if(LocalModel.Instance.levelType==LocalModel.LevelType.levelIN)
        {
            if (LocalModel.Instance.levelType == LocalModel.LevelType.levelIN)
            {
                mechaPoint.SetActive(true);
            }
            BaseSingleton<PlayerController>.Instance.gameObject.SetActive(false);
            // The animator switches to unscaled time so the attack still plays if the time scale
            // is later set to 0.
            BaseSingleton<PlayerController>.Instance.anim.updateMode = AnimatorUpdateMode.UnscaledTime;
            // Gives animation layer 2 full weight before triggering Attack0 on it.
            BaseSingleton<PlayerController>.Instance.anim.SetLayerWeight(2, 1);
            BaseSingleton<PlayerController>.Instance.anim.SetTrigger("Attack0");
            attackEffect.Play();
        }
       

        transform.FindChild("Effect").gameObject.SetActive(true);
        // RunScore starts the six row counters only after this 0.2-second fade completes.
        effList[1].GetComponent<CanvasGroup>().DOFade(1, 0.2f).SetUpdate(true).OnComplete(delegate()
        {
            RunScore();
            effList[2].GetComponent<CanvasGroup>().DOFade(1, 0.15f).SetUpdate(true);
        });

        yield return new WaitForSeconds(0.3f);
        effList[2].GetComponent<CanvasGroup>().DOFade(1, 0.15f).SetUpdate(true);
        // Time is frozen only after the last WaitForSeconds, because those waits run on scaled
        // time. Every later step uses tweens set to unscaled update.
        if (LocalModel.Instance.levelType == LocalModel.LevelType.MechaLevel)
        {
            Time.timeScale = 0;
        }
        // The total counts from 0 to GetTotal over 1.5 seconds with OutCirc easing. The buttons
        // open only when it finishes.
        StartCoroutine(RunScoreAnim(totalScore, allData.GetTotal(), Ease.OutCirc, 1.5f, delegate() {
            StartCoroutine(OpenButton());
        }));
    }

    IEnumerator OpenButton()
    {
    // Both buttons scale up to 1 with an overshoot. The coroutine waits for that 0.4 seconds
    // before going on.
    mainMenu.transform.DOScale(1, 0.4f).SetEase(Ease.OutBack).SetUpdate(true);
	nextLevel.transform.DOScale(1, 0.4f).SetEase(Ease.OutBack).SetUpdate(true);
        yield return new WaitForSeconds(0.4f);

        if (LocalModel.Instance.levelType == LocalModel.LevelType.levelIN)
        {
            if(LocalModel.Instance.guideState== GuideState.Finished)
            {
                // The order defaults to 1. OrderPackageLevel is parsed as "level/order" pairs
                // split by '|', and the last pair whose level matches the current one wins. For
                // example, "3/2|5/3" on level 5 gives 3.
                int order = 1;
                string[] sdkOrder;
                if (BaseSingleton<SDKManager>.Instance.OrderPackageLevel != null)
                {
                    sdkOrder = BaseSingleton<SDKManager>.Instance.OrderPackageLevel.Split('|');
                }
                else
                {
                    sdkOrder = new string[0];
                }

                for (int i = 0; i < sdkOrder.Length; i++)
                {
                    string[] orderSum = sdkOrder[i].Split('/');
                    if (LocalModel.Instance.LevelID == int.Parse(orderSum[0]))
                    {
                        order = int.Parse(orderSum[1]);
                    }
                }
                LocalModel.EPackageType libaoPackage = LocalModel.EPackageType.None;
                // Even level IDs take the package from getAuditPackageG2, and odd ones take it
                // from getAuditPackageG1.
                if (LocalModel.Instance.LevelID % 2 == 0)
                {
                    libaoPackage = (LocalModel.EPackageType)BaseSingleton<SDKManager>.Instance.getAuditPackageG2;
                }
                else
                {
                    libaoPackage = (LocalModel.EPackageType)BaseSingleton<SDKManager>.Instance.getAuditPackageG1;
                }


                LocalModel.EPackageType starPackage = LocalModel.EPackageType.None;

                Debug.Log(starCount + " " + order);

                LocalModel.EPackageType starOnePackage;
                starOnePackage = LocalModel.EPackageType.OneStartPackage;

                LocalModel.EPackageType starTwoPackage;
                starTwoPackage = LocalModel.EPackageType.TwoStartPackage;

                LocalModel.EPackageType starThreePackage;
                starThreePackage = LocalModel.EPackageType.ThreeStartPackage;
                // The star count and order decide which packages go to SDKPackage, and in which
                // argument positions. For example, 2 stars with order 3 pass (OneStar, libao,
                // TwoStar, null, None). Zero stars, or an order outside 1 to 3, make no call.
                switch (starCount)
                {
                    case 1:
                        starPackage = LocalModel.EPackageType.OneStartPackage;
                        switch (order)
                        {
                            case 1: LocalModel.Instance.SDKPackage(starOnePackage, libaoPackage, LocalModel.EPackageType.None, null, LocalModel.EPackageType.None); break;
                            case 2: LocalModel.Instance.SDKPackage(starOnePackage, libaoPackage, LocalModel.EPackageType.None, null, LocalModel.EPackageType.None);
                                break;
                            case 3: LocalModel.Instance.SDKPackage(starPackage, libaoPackage, LocalModel.EPackageType.None, null, LocalModel.EPackageType.None);
                                break;
                        }
                        break;
                    case 2:
                        starPackage = LocalModel.EPackageType.TwoStartPackage;
                        switch (order)
                        {
                            case 1: LocalModel.Instance.SDKPackage(starOnePackage, starTwoPackage, libaoPackage, null, LocalModel.EPackageType.None); break;
                            case 2: LocalModel.Instance.SDKPackage(starOnePackage, starTwoPackage, libaoPackage, null, LocalModel.EPackageType.None);
                                break;
                            case 3: LocalModel.Instance.SDKPackage(starOnePackage, libaoPackage, starTwoPackage, null, LocalModel.EPackageType.None);
                                break;
                        }
                        break;
                    case 3:
                        starPackage = LocalModel.EPackageType.ThreeStartPackage;
                        switch (order)
                        {
                            case 1: LocalModel.Instance.SDKPackage(starOnePackage, starTwoPackage, starThreePackage, null, libaoPackage); break;
                            case 2: LocalModel.Instance.SDKPackage(starOnePackage, starTwoPackage, libaoPackage, null, starThreePackage);
                               
                                break;
                            case 3: LocalModel.Instance.SDKPackage(starOnePackage, libaoPackage, starTwoPackage, null, starThreePackage);
                              
                                break;
                          
                        }
                        break;
                }
            }
         
        }
        // During an unfinished guide, every child Canvas drops its sorting override before guide
        // step 46 opens.
        if (LocalModel.Instance.guideState == GuideState.UnFinished)
        {
            Canvas[] canvasSum = gameObject.GetComponentsInChildren<Canvas>();
            Debug.Log(canvasSum.Length);
            for (int i = 0; i < canvasSum.Length; i++)
            {
                canvasSum[i].overrideSorting = false;
            }
            BaseSingleton<GameGuideManager>.Instance.OpenGuide(46, false, null);
        }
    }

    /// <summary>
    /// Uses the same index mapping as Show, so it depends on Show having added the rows in that
    /// order. Each counter runs linearly for 1 second.
    /// </summary>
    private void RunScore()
    {
        for (int i = 0; i < 6; i++)
        {
            if (i < 3)
            {
                Transform t = dataGrid.GetChild(i);
                StartCoroutine(RunScoreAnim(t.FindChild("Value").GetComponent<Text>(), int.Parse(allData.ListData[i])));
            }
            else
            {
                Transform t = dataStarGrid.GetChild(i - 3);
                StartCoroutine(RunScoreAnim(t.FindChild("Value").GetComponent<Text>(), int.Parse(allData.ListData[i])));
            }
        }
    }
    /// <summary>
    /// A DOTween tween drives the local variable current from 0 to target through getter and setter
    /// closures, and the text is refreshed each frame. With a target of 0, the loop is skipped, "0"
    /// is written, and call runs at once.
    /// </summary>
    IEnumerator RunScoreAnim(Text t, int target, Ease ease=Ease.Linear, float dur=1, Action call=null)
    {
        int current = 0;
        DOTween.To(delegate() {
            return current;
        }, delegate(int x) {
            current = x;
        }, target, dur).SetEase(ease).SetUpdate(true);
        // Loops until the tween lands exactly on target; the tween uses unscaled time, so this still
        // finishes when Time.timeScale is 0.
        while (current != target)
        {
            t.text = current.ToString();
            yield return null;
        }
        t.text = current.ToString();
        // The callback runs only after the final value is written, so follow-up steps see the
        // finished number.
        if (call != null) call();
    }
    /// <summary>
    /// Parses LevelDropItem as entries split by '/'. Each entry is shaped like
    /// "id=type:rate|count". For example, "30001=1:0.5|2" gives ID 30001, type 1, rate 0.5 and
    /// count 2. Every entry is rolled, and each kept drop gets a slot and is saved.
    /// </summary>
    private void GetRewardItem()
    {
        LevelDefine level = LevelConfigHelper.Instance.Get(LocalModel.Instance.LevelID);
        // A level with no config or an empty drop string produces no slots and saves nothing.
        if (level == null || level.LevelDropItem.Length == 0) return;
        List<RewardItem> rewardItem = new List<RewardItem>();
        string[] strs = level.LevelDropItem.Split('/');
        for (int i = 0; i < strs.Length; i++)
        {
            RewardItem r = new RewardItem();
            r.itemID = uint.Parse(strs[i].Split('=')[0]);
            string[] rate = strs[i].Split(':');
            r.count = int.Parse(rate[1].Split('|')[1]);
            r.rate = float.Parse(rate[1].Split('|')[0], System.Globalization.CultureInfo.InvariantCulture);
            // Only the first character after '=' is read as the type, so the type must be a single
            // digit.
            r.type = (RewardItem.Type)(int.Parse(strs[i].Split('=')[1].Substring(0, 1)));

            float num = UnityEngine.Random.Range(0f, 10f);
            // The roll is a float from 0 to 10. A rate of 0.5 keeps the drop when the roll is 5 or
            // less, roughly half the time, and a rate of 1 or more always keeps it.
            if ((r.rate * 10) >= num)
            {
                rewardItem.Add(r);
            }
        }
        for (int i = 0; i < rewardItem.Count; i++)
        {
            Transform t = UITools.GetChildInstantiate(i, packageGrid);
            UITools.AddChild(t.gameObject, packageGrid,1);
            t.gameObject.SetActive(true);
            switch (rewardItem[i].type)
            {
                case RewardItem.Type.Item:
                    ItemDefine item = ItemConfigHelper.Instance.Get(rewardItem[i].itemID);
                    SetItem(t, item.Icon, rewardItem[i].count, item.Name, item.Desc);
                    break;
                case RewardItem.Type.Prop:
                    PropDefine prop = PropConfigHelper.Instance.Get(rewardItem[i].itemID);
                    SetItem(t, prop.IconName, rewardItem[i].count, prop.Name, prop.Desc);
                    break;
            }
            // Each kept drop is saved with its count as soon as its slot is built, whatever its
            // type.
            BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(rewardItem[i].itemID, rewardItem[i].count));
        }
    }
    /// <summary>
    /// Sets the slot's icon and count. Pressing the slot fills the shared tips popup and shows it 2
    /// world units above the slot, and releasing hides it.
    /// </summary>
    void SetItem(Transform t, string icon, int count, string name, string des)
    {
        t.FindChild("Icon").GetComponent<Image>().sprite = BaseSingleton<BattleUIHUD>.Instance.GetSprite(icon);
        t.FindChild("Count").GetComponent<Text>().text = count.ToString();
        UIEventListenerForUGUI.Get(t.gameObject).onUp = delegate (GameObject go) {
            tips.SetActive(false);
        };
        UIEventListenerForUGUI.Get(t.gameObject).onDown = delegate (GameObject go) {
            UITools.RecursiveSearch(tips.transform, "Icon").GetComponent<Image>().sprite = BaseSingleton<BattleUIHUD>.Instance.GetSprite(icon);
            UITools.RecursiveSearch(tips.transform, "Name").GetComponent<Text>().text = name;
            UITools.RecursiveSearch(tips.transform, "Desc").GetComponent<Text>().text = des;
            tips.transform.position = go.transform.position + new Vector3(0, 2, 0);
            tips.SetActive(true);
        };
    }

    /// <summary>
    /// Values 1 to 6 are the score kinds, whose IDs match the config defines and ListData index
    /// plus one. Evaluate (7) is the grading formula, and SPlus through B (8 to 12) are the grades.
    /// </summary>
    public enum Type
    {
        TimeScore=1,
        BaseHPScore,
        MechaScore,
        ClearAllEnemyScore,
        BaseMaxHPScore,
        MechaNoDieScore,

        Evaluate,
        SPlus,
        S,
        A,
        ASub,
        B
    }

    public class Data
    {
        public int TimeScore;
        public int BaseHPScore;
        public int MechaScore;
        public int ClearAllEnemyScore;
        public int BaseMaxHPScore;
        public int MechaNoDieScore;

        public List<string> ListData;

        /// <summary>
        /// Computes each score from the level config and the battle results. It then stores them as
        /// strings in ListData in the same order as Type values 1 to 6.
        /// </summary>
        public Data(float StartGameTime, int BaseHP, int MechaDieCount, bool ClearUpAllEnemy, bool BaseMaxHP)
        {
            LevelDefine level = LevelConfigHelper.Instance.Get(LocalModel.Instance.LevelID);
            // The inputs are the level's TotalSecond and the whole seconds of real time elapsed
            // since StartGameTime.
            TimeScore = (int)GetScore(Type.TimeScore, new int[] { level.TotalSecond, (int)(Time.realtimeSinceStartup - StartGameTime) });
            BaseHPScore = (int)GetScore(Type.BaseHPScore, new int[] { BaseHP });
            MechaScore = (int)GetScore(Type.MechaScore, new int[] { MechaDieCount });
            // new int[1] passes a single zero. A bonus whose condition is false is simply 0.
            ClearAllEnemyScore = ClearUpAllEnemy ? (int)GetScore(Type.ClearAllEnemyScore, new int[1]) : 0;
            BaseMaxHPScore = BaseMaxHP ? (int)GetScore(Type.BaseMaxHPScore, new int[1]) : 0;
            MechaNoDieScore = MechaDieCount == 0 ? (int)GetScore(Type.MechaNoDieScore, new int[1]) : 0;

            ListData = new List<string>();
            ListData.Add(TimeScore.ToString());
            ListData.Add(BaseHPScore.ToString());
            ListData.Add(MechaScore.ToString());
            // ListData index 3 holds ClearAllEnemyScore on a win and 0 on a loss.
            ListData.Add(LocalModel.Instance.IsGameWin ? ClearAllEnemyScore.ToString() : "0");
            ListData.Add(BaseMaxHPScore.ToString());
            ListData.Add(MechaNoDieScore.ToString());
        }
        public int GetTotal()
        {
            return TimeScore + BaseHPScore + MechaScore + ClearAllEnemyScore + BaseMaxHPScore + MechaNoDieScore;
        }
        /// <summary>
        /// The grading formula runs on GetTotal and the level's PerfectScore, and the result is
        /// truncated to an int. For example, 89.9 becomes 89. Grades are tried from SPlus down to
        /// ASub, and B is returned if none matches.
        /// </summary>
        public VictorySettlementDefine GetEvaluate()
        {
            LevelDefine level = LevelConfigHelper.Instance.Get(LocalModel.Instance.LevelID);
            float score = GetScore(Type.Evaluate, new int[] { GetTotal(), level.PerfectScore });
            Type[] evaluateTypes = new Type[] {
                Type.SPlus,
                Type.S,
                Type.A,
                Type.ASub
            };
            foreach (var type in evaluateTypes)
            {
                List<int> range = GetEvaluateRange(type);
                switch (type)
                {
                    case Type.SPlus:
                        {
                            // SPlus checks only its lower bound, so any score at or above it
                            // qualifies.
                            if ((int)score >= range[0]) return GetDefine(type);
                        }
                        break;
                    default:
                        {
                            // Both bounds are inclusive for the other grades. For example, with
                            // bounds "80|94", a score of 85 gives S unless SPlus already matched.
                            if ((int)score >= range[0] && (int)score <= range[1])
                                return GetDefine(type);
                        }
                        break;
                }
            }
            return GetDefine(Type.B);
        }
        /// <summary>
        /// Reads the define's Algorithm as integers separated by '|'. For example, "80|94" becomes
        /// [80,94].
        /// </summary>
        public List<int> GetEvaluateRange(Type type)
        {
            List<int> ranges = new List<int>();
            VictorySettlementDefine define = GetDefine(type);
            string[] range = define.Algorithm.Split('|');
            foreach (var item in range)
            {
                ranges.Add(int.Parse(item));
            }
            return ranges;
        }
        /// <summary>
        /// Does a linear search by ID over the loaded VictorySettlement config. It logs an error
        /// and returns null when no entry matches.
        /// </summary>
        public VictorySettlementDefine GetDefine(Type type)
        {
            List<VictorySettlementDefine> list = ConfigLoader.Config.VictorySettlement.Property;
            foreach (var item in list)
            {
                if (item.ID == (uint)type) return item;
            }
            Debug.LogError("空配置");
            return null;
        }

        /// <summary>
        /// Fills the define's Algorithm template with the inputs and evaluates the result. For
        /// single-input kinds, the template yields "a|op|b". For example, "{0}|*|10" with BaseHP 5
        /// becomes 5*10 = 50. For Evaluate and TimeScore, it yields "a|op|b|op|c", evaluated left
        /// to right.
        /// </summary>
        private float GetScore(Type type, int[] values)
        {
            VictorySettlementDefine define = GetDefine(type);
            if (type != Type.Evaluate && type != Type.TimeScore)
            {
                string str = string.Format(define.Algorithm, values[0]);
                string[] strs = str.Split('|');
                // The right-hand operand is parsed as an int, so it must be a whole number after
                // formatting.
                return GetValue(int.Parse(strs[0]), int.Parse(strs[2]), strs[1]);
            }
            else
            {
                string str = string.Format(define.Algorithm, values[0], values[1]);
                string[] strs = str.Split('|');
                float value1 = GetValue(float.Parse(strs[0]), float.Parse(strs[2]), strs[1]);
                // The second operator applies to the first result. For example, "{0}|-|{1}|*|2"
                // with 300 and 240 gives (300-240)*2 = 120.
                float value2 = GetValue(value1, int.Parse(strs[4]), strs[3]);
                // Only TimeScore is clamped, so a negative or zero time result becomes 0.
                if (type == Type.TimeScore && value2 <= 0) return 0;
                return value2;
            }
        }

        /// <summary>
        /// Supports only "+", "-", "*" and "/", and any other operator string yields 0. Division is
        /// float division.
        /// </summary>
        private float GetValue(float value1, float value2, string operater)
        {
            switch (operater)
            {
                case "+": return value1 + value2;
                case "-": return value1 - value2;
                case "*": return value1 * value2;
                case "/": return value1 / value2;
                default: return 0;
            }
        }
    }
}
