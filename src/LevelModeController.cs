/*
 * Drives the level-select screen: difficulty tabs, chapter pages, a marker over the next level to
 * play, a star-progress bar with milestone reward boxes, and shortcut buttons that open other UIs.
 * Awake only looks up child objects by name and wires the purchase button. Start runs the setup
 * steps, and picking a difficulty reruns most of them. That path reads milestone targets from
 * config into the parallel stars and packageIDs lists, recomputes and saves each chapter's star
 * totals, then builds the progress boxes from those saved totals. The saved reward-claim index
 * decides which milestone box is claimable, and claiming a box advances it and rebuilds the boxes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;
using DG.Tweening;
using gamedef;

/// <summary>
/// A singleton through BaseSingleton, so Awake must call base.Awake before anything else uses
/// Instance.
/// </summary>
public class LevelModeController : BaseSingleton<LevelModeController>
{
    #region Fields

    private GameObject back;
    private Transform chapter;
    private Transform selectDegree;
    private Transform package;
    private Transform degree;
    private Transform other;
    /// <summary>
    /// Marker placed over the next level to enter. It is reparented under a level node each time it
    /// moves.
    /// </summary>
    private Transform mark;
    private Vector3 offect;

    /// <summary>
    /// Looping bob tween on the marker, kept so it can be killed before a new one starts.
    /// </summary>
    private DG.Tweening.Tween tween;
    /// <summary>
    /// Difficulty tab now selected. Choosing the same tab again does nothing.
    /// </summary>
    private Transform currentDegree;

    private ScrollRect selectChapter;
    private ScrollPage selectPage;
    private Transform lineOne;

    private int index;
    private GameObject left;
    private GameObject right;

    private Transform starCollect;
    private Transform starGrid;
    private Slider bar;
    private Text starDesc;
    private Image starReward;
    private Vector2 beginPos;
    private Vector2 endPos;
    private Text chapterName;
    private Vector3 contentOrgin;
    private GameObject box;

    /// <summary>
    /// Marker sprites: index 0 for a normal level, index 1 for a boss level.
    /// </summary>
    public Sprite[] markImage = new Sprite[2];

    private Image bg;
    /// <summary>
    /// Backgrounds indexed by the sibling index of the chosen difficulty tab.
    /// </summary>
    public Sprite[] degreeBG=new Sprite[3];

    /// <summary>
    /// Shown whenever this screen opens another UI, and hidden again when a UI with a different
    /// name closes.
    /// </summary>
    public GameObject maxBan;

    private GameObject zuanshiPackage;

    /// <summary>
    /// Raw milestone entries for the current difficulty, each shaped like "stars=packageID".
    /// </summary>
    string[] reward;

    #endregion

    #region Packages

    /// <summary>
    /// 内购礼包
    /// </summary>
    public List<uint> PackageID;

    #endregion

    #region Debug

    public bool isShowDebug = false;
    public Rect windowRect;
    public int windowID;
    /// <summary>
    /// Star targets per milestone. Entry i pairs with packageIDs[i] and with the reward box named
    /// i.
    /// </summary>
    List<int> stars = new List<int>();
    List<uint> packageIDs = new List<uint>();
    /// <summary>
    /// Difficulty that the debug window reads and writes. It changes only through the window's
    /// three buttons.
    /// </summary>
    LocalModel.DifficultyMode mode;
    string levelID = string.Empty;
    string levelDes = string.Empty;
    string chapterDes = string.Empty;

    #endregion

    #region Override Funcs

    /// <summary>
    /// Only looks up child objects by name and wires listeners. Screen state is built later, in
    /// Start.
    /// </summary>
    private void Awake()
    {
        base.Awake();

        back = UITools.RecursiveSearch(transform, "Back").gameObject;
        chapter = UITools.RecursiveSearch(transform, "Chapter");
        selectDegree = UITools.RecursiveSearch(transform, "SelectDegree");
        package = UITools.RecursiveSearch(transform, "PackageGroup");
        other = UITools.RecursiveSearch(transform, "Other");
        mark = UITools.RecursiveSearch(transform, "Mark");
        lineOne = UITools.RecursiveSearch(transform, "BrokenLineOne");
        selectChapter = UITools.RecursiveSearch(transform, "SelectChapter").GetComponent<ScrollRect>();
        // The chapter pager carries both a ScrollRect and a ScrollPage on the same object.
        selectPage = UITools.RecursiveSearch(transform, "SelectChapter").GetComponent<ScrollPage>();
        left = UITools.RecursiveSearch(transform, "Left").gameObject;
        right = UITools.RecursiveSearch(transform, "Right").gameObject;
        chapterName = UITools.RecursiveSearch(transform, "ChapterDesc").GetComponent<Text>();
        starCollect = UITools.RecursiveSearch(transform, "StarCollect");
        bar = UITools.RecursiveSearch(starCollect, "Bar").GetComponent<Slider>();
        starDesc = UITools.RecursiveSearch(starCollect, "Desc").GetComponent<Text>();
        starGrid = UITools.RecursiveSearch(starCollect, "Grid");
        box = UITools.RecursiveSearch(transform, "Box").gameObject;
        bg = UITools.RecursiveSearch(transform, "Bg").GetComponent<Image>();
        maxBan = UITools.RecursiveSearch(transform, "MaxList").gameObject;
        zuanshiPackage = UITools.RecursiveSearch(transform, "zuanShiPackage").gameObject;
        // Keeps the ban overlay hidden until another UI is opened from this screen.
        if (maxBan.activeSelf) {
            maxBan.SetActive(false);        
        }

        Transform SelectLevelGuide = UITools.RecursiveSearch(transform,"SelectLevel");
        LocalModel.Instance.SetUIToScreen(SelectLevelGuide, 0, 0, 0);



        // Clicking turns off the button's raycasts so it can't be pressed again while the purchase
        // check runs. The first callback turns them back on and saves an item record, and the
        // second only turns them back on.
        UIEventListenerForUGUI.Get(zuanshiPackage).onClick = delegate(GameObject go) {
            go.GetComponent<Image>().raycastTarget = false;
            LocalModel.Instance.CheckBuy(30, ConsumeType.RMB, () => {
                go.GetComponent<Image>().raycastTarget = true;
                BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(40002, 550));
            }, true, 4, () =>
            {
                go.GetComponent<Image>().raycastTarget = true;
            });
        };
    }

    /// <summary>
    /// InitDegree picks the first tab. When that difficulty has save data for level 1001, this
    /// already runs the level and chapter setup. The calls after it run that setup again with
    /// whatever difficulty and reward lists are current.
    /// </summary>
    private void Start()
    {
        InitDegree();
        InitLevel();
        InitChapter();
        InitNextEnterLevel();
        InitBack();
        InitPackageButton();
        InitOtherButton();
        // SDK packages are requested only after the guide has finished.
        if (LocalModel.Instance.guideState == GuideState.Finished)
        {
            // The first flag maps to enum value 0 when it is zero and to 3 otherwise. The second
            // flag is cast to the enum directly.
            LocalModel.EPackageType type1 = (LocalModel.EPackageType)(BaseSingleton<SDKManager>.Instance.getAuditPackageF1 == 0 ? 0 : 3);
            LocalModel.EPackageType type2 = (LocalModel.EPackageType)BaseSingleton<SDKManager>.Instance.getAuditPackageF2;
            LocalModel.Instance.SDKPackage(type1, type2);
        }
    }

    /// <summary>
    /// Subscribes to purchase and close events while the screen is active, and OnDisable removes
    /// the same handlers.
    /// </summary>
    private void OnEnable()
    {
        GlobalEvent.PackageBuySuccess += PackageBuySuccess;
        GlobalEvent.CloseUI += CloseBan;
    }

    private void OnDisable()
    {
        // Also detaches the page-change handler that InitChapter registers.
        selectPage.OnPageChanged -= SetChapterName;
        GlobalEvent.PackageBuySuccess -= PackageBuySuccess;
        GlobalEvent.CloseUI -= CloseBan;
    }

    private void PackageBuySuccess()
    {
        ButtonRefresh();
    }

    /// <summary>
    /// Any UI closing that is not this one hides the ban overlay.
    /// </summary>
    private void CloseBan(string uiName) {
        if (uiName != gameObject.name) {
            maxBan.SetActive(false);
        }
    }
    #endregion

    #region Levels

    /// <summary>
    /// 初始化下一关卡关卡入口标识
    /// </summary>
    private void InitNextEnterLevel()
    {
        // A result of 0 means there is no next level to mark, so the page and marker are left
        // alone.
        uint nextEnterID = BaseSingleton<SaveDataManager>.Instance.GetLockLevel(LocalModel.Instance.DifficultyModeType);
        if (nextEnterID <= 0) return;

        // The pager turns right for IDs of 2001 and up, otherwise left.
        if (nextEnterID >= 2001)
        {
            selectPage.OnClickDrag(MoveDirection.Right);
        }
        else
        {
            selectPage.OnClickDrag(MoveDirection.Left);
        }

        // Level buttons are named by their numeric level ID, so the ID finds the node directly.
        Transform trans = UITools.RecursiveSearch(transform, nextEnterID.ToString());

        // Puts the marker under that level node, draws it above its siblings, and lifts it 80
        // units. A boss level lifts it another 30, to 110 in all.
        UITools.AddChild(mark.gameObject, trans, 1);
        mark.SetAsLastSibling();
        mark.transform.localPosition += new Vector3(0, 80, 0);

        LevelDefine levelDef = LevelConfigHelper.Instance.Get(nextEnterID);
        if (levelDef.IsBoss)
        {
            mark.localPosition += new Vector3(0, 30, 0);
        }

        // Starts the bob from the marker's final position, so this must run after the offsets.
        AutoMoveMark();
    }
    /// <summary>
    /// 寻址下一关卡
    /// </summary>
    /// <param name="trans"></param>
    public void OnSelectLevel(Transform trans)
    {
        // Same placement as the startup marker, but a boss level adds 50, for 130 in all instead
        // of 110, and also swaps in the boss sprite. The sprite is reset to the normal one first,
        // so moving from a boss level back to a normal one clears it.
        UITools.AddChild(mark.gameObject, trans, 1);
        mark.transform.localPosition += new Vector3(0, 80, 0);

        LevelDefine levelDef = LevelConfigHelper.Instance.Get(uint.Parse(trans.gameObject.name));
        mark.GetComponent<Image>().sprite = markImage[0];
        if (levelDef.IsBoss)
        {
            mark.localPosition += new Vector3(0, 50, 0);
            mark.GetComponent<Image>().sprite = markImage[1];
        }
    }
    /// <summary>
    /// 自动转动下一关卡入口标识
    /// </summary>
    private void AutoMoveMark()
    {
        // Kills the previous tween so only one loop ever moves the marker.
        if (tween != null)
        {
            tween.Kill();
        }
        // Moves up 20 units in 0.5 s, then back, forever. SetUpdate(true) makes it run
        // independently of Time.timeScale, so it keeps moving while the game is paused.
        tween = mark.transform.DOLocalMove(mark.transform.localPosition + new Vector3(0, 20, 0), 0.5f)
            .SetLoops(-1, DG.Tweening.LoopType.Yoyo)
            .SetUpdate(true);
    }
    /// <summary>
    /// 初始化章节关卡
    /// </summary>
    private void InitLevel()
    {
        // Each chapter child has a Level group, whose children are named by level ID, and a Line
        // group. Line j-1 joins level j-1 to level j.
        for (int i = 0; i < chapter.childCount; i++)
        {
            Transform level = UITools.RecursiveSearch(chapter.GetChild(i), "Level");
            Transform line = UITools.RecursiveSearch(chapter.GetChild(i), "Line");
            int currentChapterStar = 0;
            // Each level can give at most three stars. For example, 10 levels give a total of 30.
            int totalCount = level.childCount * 3;

            for (int j = 0; j < level.childCount; j++)
            {
                uint key = uint.Parse(level.GetChild(j).gameObject.name);
                SaveDataManager.LevelData data = BaseSingleton<SaveDataManager>.Instance.GetLevelData(key, LocalModel.Instance.DifficultyModeType);

                // Line j-1 takes its look from the state of level j, the level it leads to, so the
                // first level has no line.
                if (j > 0)
                {
                    Image lineState = line.GetChild(j - 1).GetComponent<Image>();
                    InitLevelSceneLine(data, lineState);
                }
                // Stars count only for cleared levels, meaning a nonzero StarCount. Each of the
                // three score flags that is nonzero adds one star. A level with the clear-all and
                // base-HP flags set adds 2.
                if (data != null && data.data[(int)SaveDataManager.LevelData.DataEnum.StarCount] != 0)
                {
                    int number = 0;
                    if (data.data[(int)SaveDataManager.LevelData.DataEnum.ClearAllEnemyScore] != 0)
                    {
                        number += 1;
                    }
                    if (data.data[(int)SaveDataManager.LevelData.DataEnum.BaseMaxHPScore] != 0)
                    {
                        number += 1;
                    }
                    if (data.data[(int)SaveDataManager.LevelData.DataEnum.MechaNoDieScore] != 0)
                    {
                        number += 1;
                    }
                    currentChapterStar += number;
                }
                // Adds LevelSelect only when it is missing, because this method runs again on
                // every difficulty change.
                if (level.GetChild(j).GetComponent<LevelSelect>() == null)
                {
                    level.GetChild(j).gameObject.AddComponent<LevelSelect>();
                }
                level.GetChild(j).GetComponent<LevelSelect>().Show();
            }

            // Saved as [stars earned, star total] under the chapter's 1-based number and the
            // current difficulty. RefreshStarBox and CheckStarState read these saved values back.
            List<int> chapterData = new List<int>();
            chapterData.Add(currentChapterStar);
            chapterData.Add(totalCount);
            BaseSingleton<SaveDataManager>.Instance.SaveChapterData(new SaveDataManager.ChapterData(i + 1, chapterData), LocalModel.Instance.DifficultyModeType);
        }
    }

    #endregion

    #region StarProgress

    /// <summary>
    /// 初始化星标收集系统
    /// </summary>
    private void InitStarCollectSystem()
    {
        GridLayoutGroup grid = starGrid.GetComponent<GridLayoutGroup>();
        // Reactivates every box first, because earlier runs may have hidden spare ones.
        for (int i = 0; i < starGrid.childCount; i++)
        {
            starGrid.GetChild(i).gameObject.SetActive(true);
        }

        RefreshStarBox();

        Vector2 gridSize = grid.GetComponent<RectTransform>().sizeDelta;
        // Spreads the boxes evenly across the grid's width. A width of 600 with 4 milestones gives
        // a spacing of 150.
        grid.spacing = new Vector2(gridSize.x / stars.Count, 0);

        for (int i = 0; i < stars.Count; i++)
        {
            // Each box is named after its milestone index. CheckStarState and GetStarReward later
            // read that index back from the name.
            Transform starBox = UITools.GetChildInstantiate(i, starGrid);

            UITools.AddChild(starBox.gameObject, starGrid, 1f);
            starBox.gameObject.name = i.ToString();
            CheckStarState(starBox);
            // Moving each new box to the front reverses their order and leaves the unused children
            // at the end. The loop below hides those leftovers.
            starBox.SetAsFirstSibling();
        }

        if (stars.Count < starGrid.childCount)
        {
            for (int i = stars.Count; i < starGrid.childCount; i++)
            {
                starGrid.GetChild(i).gameObject.SetActive(false);
            }
        }

        // Turning the layout group off and on again makes it lay the children out anew.
        grid.enabled = false;
        grid.enabled = true;
    }
    /// <summary>
    /// 获取收集奖励列表
    /// </summary>
    /// <param name="reward"></param>
    /// <param name="stars"></param>
    /// <param name="packageIDs"></param>
    private void GetStarRewardList(string[] reward, ref List<int> stars, ref List<uint> packageIDs)
    {
        // Both lists are cleared and refilled together, so index i always refers to the same entry
        // in each. An entry without "=", or with non-numeric parts, throws.
        stars.Clear();
        packageIDs.Clear();
        for (int i = 0; i < reward.Length; i++)
        {
            string[] detail = reward[i].Split('=');
            stars.Add(int.Parse(detail[0]));
            packageIDs.Add(uint.Parse(detail[1]));
        }
    }
    /// <summary>
    /// 检查进度状态
    /// </summary>
    /// <param name="trans"></param>
    private void CheckStarState(Transform trans)
    {
        // Stars earned are summed over every chapter's saved totals for the current difficulty.
        // Chapters without saved data add nothing.
        int currentIndex = BaseSingleton<SaveDataManager>.Instance.GetStarRewardIndex(LocalModel.Instance.DifficultyModeType);
        int totalCount = 0;
        for (int i = 0; i < chapter.childCount; i++)
        {
            SaveDataManager.ChapterData data = BaseSingleton<SaveDataManager>.Instance.GetChapterData(i + 1, LocalModel.Instance.DifficultyModeType);
            if (data == null) continue;
            totalCount += data.data[(int)SaveDataManager.ChapterData.ChapterEnum.StarTotalGetCount];
        }

        RewardState state;
        // A box's milestone index comes from its object name, set when it was created. The
        // milestone at the saved claim index can be claimed once its star target is met. Those
        // before the index were already claimed. Claims advance one index at a time, in order.
        if (totalCount >= stars[int.Parse(trans.gameObject.name)] && currentIndex == int.Parse(trans.gameObject.name)) 
        {
            state = RewardState.CanGet;
        }
        else if (totalCount >= stars[int.Parse(trans.gameObject.name)] && currentIndex > int.Parse(trans.gameObject.name))
        {
            state = RewardState.Claimed;
        }
        else
        {
            state = RewardState.CannotGet;
        }
        // Resets the tint to white first, because boxes are reused and may still be grey from an
        // earlier state.
        trans.FindChild("StarBtn").GetComponent<Image>().color = Color.white;
        if (state == RewardState.Claimed)
        {
            trans.FindChild("StarBtn").GetComponent<Image>().color = Color.gray;

        }
        SetStarInfor(trans, stars[int.Parse(trans.gameObject.name)], state);
    }
    /// <summary>
    /// 设置星标星级信息
    /// </summary>
    /// <param name="number"></param>
    private void SetStarInfor(Transform trans, int number, RewardState state)
    {
        // Only a claimable box shows and plays the chest glow.
        GameObject btn = UITools.RecursiveSearch(trans, "StarBtn").gameObject;
        Text count = UITools.RecursiveSearch(trans, "Count").GetComponent<Text>();
        ParticleSystem baoxiang_light01 = UITools.RecursiveSearch(trans, "baoxiang_light01").GetComponent<ParticleSystem>();
        switch (state)
        {
            case RewardState.CannotGet:

                baoxiang_light01.gameObject.SetActive(false);
                break;

            case RewardState.CanGet:

                baoxiang_light01.gameObject.SetActive(true);
                baoxiang_light01.Play();

                break;
            case RewardState.Claimed:

                baoxiang_light01.gameObject.SetActive(false);

                break;
        }
        // Adds a Button when the box lacks one.
        if (btn.GetComponent<Button>() == null)
        {
            btn.AddComponent<Button>();
        }
        // Clears old listeners so a reused box doesn't stack handlers. The closure keeps the state
        // from this refresh, and that state is what the click passes to the dialog.
        btn.GetComponent<Button>().onClick.RemoveAllListeners();
        btn.GetComponent<Button>().onClick.AddListener(
            () => { GetStarReward(btn, number, state); }
        );
        // The label shows the milestone's star target, not the stars earned.
        count.text = number.ToString();
    }
    /// <summary>
    /// 设置章节关卡之间的连接线状态
    /// </summary>
    /// <param name="levelData">关卡数据</param>
    /// <param name="line">连接线</param>
    private void InitLevelSceneLine(SaveDataManager.LevelData levelData, Image line)
    {
        // Missing data or a StarCount of 0 dims the line to alpha 0.35, and a cleared level shows
        // it at full alpha. The RGB values are kept in each case.
        if (levelData == null)
        {
            line.color = new Color(line.color.r, line.color.g, line.color.b, 0.35f);
            return;
        }
        // Save data too short to hold the StarCount entry leaves the line as it is instead of
        // reading past the list.
        if (levelData.data.Count - 1 < (int)SaveDataManager.LevelData.DataEnum.StarCount)
        {
            return;
        }
        if (levelData.data[(int)SaveDataManager.LevelData.DataEnum.StarCount] == 0)
        {
            line.color = new Color(line.color.r, line.color.g, line.color.b, 0.35f);
        }
        else
        {
            line.color = new Color(line.color.r, line.color.g, line.color.b, 1f);
        }
    }

    #endregion

    #region ChangeChapter

    private void InitChapter()
    {
        // Assigning onClick replaces any earlier handler, so repeated calls don't add more.
        UIEventListenerForUGUI.Get(left).onClick = ChangeLeftChapter;
        UIEventListenerForUGUI.Get(right).onClick = ChangeRightChapter;

        // Removed first, so the Start and each difficulty switch leave one handler.
        selectPage.OnPageChanged -= SetChapterName;
        selectPage.OnPageChanged += SetChapterName;

        // Refreshes the bar before the boxes are built. InitStarCollectSystem refreshes it again.
        RefreshStarBox();
        InitStarCollectSystem();
    }

    /// <summary>
    /// Page is zero-based, so page 0 shows chapter one. Pages past 5 leave the numeral null, and
    /// string.Format turns that into an empty string.
    /// </summary>
    private void SetChapterName(int page)
    {
        string chineseString = null;
        switch (page + 1)
        {
            case 1:
                chineseString = "一";
                break;
            case 2:
                chineseString = "二";
                break;
            case 3:
                chineseString = "三";
                break;
            case 4:
                chineseString = "四";
                break;
            case 5:
                chineseString = "五";
                break;
            case 6:
                chineseString = "六";
                break;
        }
        chapterName.text = string.Format("第{0}章", chineseString);

        // The first page disables the left arrow and the last page disables the right one. Pages
        // in between leave the arrows as they were. With a single page both checks pass and the
        // second wins, leaving left enabled.
        if (page <= 0)
        {
            left.GetComponent<Image>().color = Color.black;
            left.GetComponent<Image>().raycastTarget = false;
            right.GetComponent<Image>().color = Color.white;
            right.GetComponent<Image>().raycastTarget = true;
        }
        if (page >= selectChapter.content.childCount - 1)
        {
            left.GetComponent<Image>().color = Color.white;
            left.GetComponent<Image>().raycastTarget = true;
            right.GetComponent<Image>().color = Color.black;
            right.GetComponent<Image>().raycastTarget = false;
        }
    }

    private void ChangeRightChapter(GameObject go)
    {
        selectPage.OnClickDrag(MoveDirection.Right);
    }

    private void ChangeLeftChapter(GameObject go)
    {
        selectPage.OnClickDrag(MoveDirection.Left);
    }

    #endregion

    #region ChangeDegree

    private void InitDegree()
    {
        // Selects the first tab before the listeners are wired, so the screen opens on that
        // difficulty.
        OnSelectDegree(selectDegree.GetChild(0).gameObject);
        for (int i = 0; i < selectDegree.childCount; i++)
        {
            UIEventListenerForUGUI.Get(selectDegree.GetChild(i).gameObject).onSelect = OnSelectDegree;
        }
    }

    /// <summary>
    /// 选择难度
    /// </summary>
    /// <param name="go"></param>
    private void OnSelectDegree(GameObject go)
    {
        // The tab's sibling index is the difficulty value, and it also indexes degreeBG. A
        // difficulty with no save data for level 1001 only shows a tip and changes nothing.
        if (currentDegree == go.transform) return;

        SaveDataManager.LevelData levelData = BaseSingleton<SaveDataManager>.Instance.GetLevelData(1001, (LocalModel.DifficultyMode)go.transform.GetSiblingIndex());
        if (levelData == null)
        {
            BaseSingleton<TipController>.Instance.OpenTips(TipController.ImageType.model, string.Empty);
            return;
        }
        // Child 0 of a tab is shown when the tab is not selected and hidden when it is. The
        // previous tab gets it back.
        if (currentDegree != null)
        {
            currentDegree.GetChild(0).gameObject.SetActive(true);
        }
        go.transform.GetChild(0).gameObject.SetActive(false);
        currentDegree = go.transform;

        LocalModel.Instance.DifficultyModeType = (LocalModel.DifficultyMode)go.transform.GetSiblingIndex();
        bg.sprite = degreeBG[go.transform.GetSiblingIndex()];

        gamedef.GameConfigDefine gameConfig = ConfigLoader.Config.GameConfig.Property[0];
        // A difficulty outside these three cases keeps the reward entries from the previous
        // selection.
        switch (LocalModel.Instance.DifficultyModeType)
        {
            case LocalModel.DifficultyMode.Easy:
                reward = gameConfig.EasyStarReward.Split('/');
                break;
            case LocalModel.DifficultyMode.Normal:
                reward = gameConfig.NormalStarReward.Split('/');
                break;
            case LocalModel.DifficultyMode.Hard:
                reward = gameConfig.HardStarReward.Split('/');
                break;
        }
        // Order matters. The reward lists must be filled, and InitLevel must save this difficulty's
        // chapter totals, before InitChapter builds star boxes from them.
        GetStarRewardList(reward, ref stars, ref packageIDs);
        InitNextEnterLevel();
        InitLevel();
        InitChapter();

        Debug.Log("选中难度:" + go.name);
    }

    #endregion

    #region BackButton

    /// <summary>
    /// 初始化退出按钮
    /// </summary>
    private void InitBack()
    {
        // The back button closes the current UI through UIManager.
        UIEventListenerForUGUI.Get(back).onClick = delegate(GameObject p)
        {
            BaseSingleton<UIManager>.Instance.CloseUI();
        };
    }

    #endregion

    #region Packages

    private void InitPackageButton()
    {
        // The two package buttons open the Package UI with PackageID[0] and PackageID[1], so that
        // list needs at least two entries.
        UIEventListenerForUGUI.Get(package.GetChild(0).gameObject).onClick = delegate(GameObject p)
        {
            BaseSingleton<UIManager>.Instance.OpenUI("Package", new object[] { PackageID[0] });
            maxBan.SetActive(true);
        };

        UIEventListenerForUGUI.Get(package.GetChild(1).gameObject).onClick = delegate(GameObject p)
        {
            BaseSingleton<UIManager>.Instance.OpenUI("Package", new object[] { PackageID[1] });
            maxBan.SetActive(true);
        };

        ButtonRefresh();
    }

    /// <summary>
    /// Runs at startup and after each successful purchase. When package 2 cannot be bought again
    /// and has already been bought, the Package1 button is hidden.
    /// </summary>
    private void ButtonRefresh()
    {
        bool isBuy = false;
        gamedef.PackageDefine packageDef = PackageConfigHelper.Instance.Get(2);
        if (!packageDef.IsRepeat)
        {
            isBuy = BaseSingleton<SaveDataManager>.Instance.HasFirstPackage(2);

            GameObject button2 = UITools.RecursiveSearch(transform, "Package1").gameObject;
            button2.SetActive(!isBuy);
        }
    }
    #endregion

    #region Other

    private void InitOtherButton()
    {
        // The shop, atlas and raffle-box buttons each open their UI and show the ban overlay.
        GameObject shop = UITools.RecursiveSearch(other, "Shop").gameObject;
        GameObject picture = UITools.RecursiveSearch(other, "Atlas").gameObject;

        UIEventListenerForUGUI.Get(shop).onClick = delegate(GameObject p)
        {
            BaseSingleton<UIManager>.Instance.OpenUI("Shop");
            maxBan.SetActive(true);
        };
        UIEventListenerForUGUI.Get(picture).onClick = delegate(GameObject p)
        {
            BaseSingleton<UIManager>.Instance.OpenUI("PictureGuide");
            maxBan.SetActive(true);
        };

        UIEventListenerForUGUI.Get(box).onClick = delegate(GameObject p)
        {
            BaseSingleton<UIManager>.Instance.OpenUI("RaffleBox");
            maxBan.SetActive(true);
        };
    }

    #endregion

    #region RewardBox

    private void RefreshStarBox()
    {
        // Sums earned and total stars from the saved chapter data. For example, 18 earned of 60
        // sets the bar to 0.3 and the text to "18/60".
        int count = chapter.childCount;
        int currentChapterStar = 0;
        int totalStar = 0;
        GameConfigDefine gameConfig = ConfigLoader.Config.GameConfig.Property[0];
        int currentIndex = BaseSingleton<SaveDataManager>.Instance.GetStarRewardIndex(LocalModel.Instance.DifficultyModeType);

        for (int i = 0; i < count; i++)
        {
            SaveDataManager.ChapterData data = BaseSingleton<SaveDataManager>.Instance.GetChapterData(i + 1, LocalModel.Instance.DifficultyModeType);
            if (data != null)
            {
                int star = data.data[(int)SaveDataManager.ChapterData.ChapterEnum.StarTotalGetCount];
                int totalStarCount = data.data[(int)SaveDataManager.ChapterData.ChapterEnum.StarTotalCount];
                currentChapterStar += star;
                totalStar += totalStarCount;
            }
        }

        starDesc.text = string.Format("{0}/{1}", currentChapterStar, totalStar);
        bar.value = (float)currentChapterStar / totalStar;
    }

    private void GetStarReward(GameObject go, int number, RewardState state)
    {
        GameConfigDefine gameConfig = ConfigLoader.Config.GameConfig.Property[0];
        // The milestone index comes from the name of the box the button sits in, and picks the
        // matching package ID.
        uint bagID = packageIDs[int.Parse(go.transform.parent.gameObject.name)];

        BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.OpenBox);
        BaseSingleton<UIManager>.Instance.OpenUI("RewardDialog", new object[] { RewardDialogManager.RewardType.GetStarReward, state, bagID });
        maxBan.SetActive(true);
        // Takes the current UI right after OpenUI, on the assumption that it is the reward dialog
        // just opened.
        RewardDialogManager managerGo = BaseSingleton<UIManager>.Instance.GetCurrentUI().GetComponent<RewardDialogManager>();
        managerGo.okCall = delegate()
        {
            index = BaseSingleton<SaveDataManager>.Instance.GetStarRewardIndex(LocalModel.Instance.DifficultyModeType);
            // Only the box at the stored claim index is claimable, so the index moves past it and
            // the milestones are rebuilt.
            BaseSingleton<SaveDataManager>.Instance.SaveStarRewardIndex(index + 1, LocalModel.Instance.DifficultyModeType);
            // Rebuilds the boxes so the advanced index shows at once.
            InitStarCollectSystem();
        };

    }

    /// <summary>
    /// LinkPropID and LinkItemID hold "id=count" pairs separated by "/". LinkMechaID holds plain
    /// IDs, and each mecha is saved with its DefaultStar. IDs missing from their config are
    /// skipped.
    /// </summary>
    private void SaveReward(PackageDefine def)
    {
        if (def == null) return;
        if (!string.IsNullOrEmpty(def.LinkPropID))
        {
            string[] propSplit = def.LinkPropID.Split('/');
            for (int i = 0; i < propSplit.Length; i++)
            {
                string[] detail = propSplit[i].Split('=');
                PropDefine prop = PropConfigHelper.Instance.Get(uint.Parse(detail[0]));
                if (prop == null) continue;
                BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(uint.Parse(detail[0]), int.Parse(detail[1])));
            }
        }
        if (!string.IsNullOrEmpty(def.LinkItemID))
        {
            string[] itemSplit = def.LinkItemID.Split('/');
            for (int i = 0; i < itemSplit.Length; i++)
            {
                string[] detail = itemSplit[i].Split('=');
                ItemDefine item = ItemConfigHelper.Instance.Get(uint.Parse(detail[0]));
                if (item == null) continue;
                BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(uint.Parse(detail[0]), int.Parse(detail[1])));
            }
        }
        if (!string.IsNullOrEmpty(def.LinkMechaID))
        {
            string[] mechaSplit = def.LinkMechaID.Split('/');
            for (int i = 0; i < mechaSplit.Length; i++)
            {
                MechaDefine mecha = MechaConfigHelper.Instance.Get(uint.Parse(mechaSplit[i]));
                if (mecha == null) continue;
                BaseSingleton<SaveDataManager>.Instance.SaveMechaData(new SaveDataManager.MechaData(mecha.ID, mecha.DefaultStar));
            }
        }
    }
    #endregion

    #region Debug

    void Update()
    {
        // Space toggles the debug flag.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            isShowDebug = !isShowDebug;
        }
    }

    /// <summary>
    /// Debug window body. It ends with GUI.DragWindow, so it must be used as a GUI.Window callback.
    /// The difficulty buttons choose which save keys and mode the rest of the window uses.
    /// </summary>
    private void BaseInfoDebugWindow()
    {
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("普通"))
        {
            levelDes = "LevelEasyData";
            chapterDes = "ChapterEasyData";
            mode = LocalModel.DifficultyMode.Easy;
        }
        if (GUILayout.Button("困难"))
        {
            levelDes = "LevelNormalData";
            chapterDes = "ChapterNormalData";
            mode = LocalModel.DifficultyMode.Normal;
        }
        if (GUILayout.Button("地狱"))
        {
            levelDes = "LevelHardData";
            chapterDes = "ChapterHardData";
            mode = LocalModel.DifficultyMode.Hard;
        }
        string levelData = BaseSingleton<SaveDataManager>.Instance.Get<string>(levelDes);
        string levelResult = string.Empty;
        // With more than 5 '|' fields, each field is shown followed by a tab, with a newline after
        // every even index. For example, a|b|c|d|e|f shows as "a", then "b c", then "d e", then
        // "f".
        if (levelData.Split('|').Length > 5)
        {
            string[] datas = levelData.Split('|');
            for (int i = 0; i < datas.Length; i++)
            {
                levelResult += datas[i];
                levelResult += "\t";
                if (i % 2 == 0)
                {
                    levelResult += "\n";
                }
            }
        }
        else
        {
            levelResult = levelData;
        }
        GUILayout.Box(string.Format("关卡数据:\t{0}", levelResult));
        // Deletes the level data of all three difficulties, whatever the selected mode.
        if (GUILayout.Button("清除关卡数据"))
        {
            BaseSingleton<SaveDataManager>.Instance.DeleteKey("LevelEasyData");
            BaseSingleton<SaveDataManager>.Instance.DeleteKey("LevelNormalData");
            BaseSingleton<SaveDataManager>.Instance.DeleteKey("LevelHardData");
        }
        if (GUILayout.Button("存储关卡数据"))
        {
            // Saves random data for level 1001: 1 to 9 entries, each from 1 to 99, since the
            // integer Random.Range excludes its maximum.
            uint id = 1001;
            List<int> data = new List<int>();
            int count = UnityEngine.Random.Range(1, 10);
            for (int i = 0; i < count; i++)
            {
                int length = UnityEngine.Random.Range(1, 100);
                data.Add(length);
            }
            BaseSingleton<SaveDataManager>.Instance.SaveLevelData(mode, new SaveDataManager.LevelData(id, data));
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("解锁所有关卡"))
        {
            UnLockAllLevel();
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        levelID = GUILayout.TextField(levelID, 25);
        if (GUILayout.Button("解锁指定关卡"))
        {
            // Fills every DataEnum slot with 0 except the last, which is set to 1. The level ID
            // comes from the text field and must parse as a uint.
            List<int> data = new List<int>();
            for (int i = 0; i < Enum.GetValues(typeof(SaveDataManager.LevelData.DataEnum)).Length - 1; i++)
            {
                data.Add(0);
            }
            data.Add(1);
            BaseSingleton<SaveDataManager>.Instance.SaveLevelData(mode, new SaveDataManager.LevelData(uint.Parse(levelID), data));
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        levelID = GUILayout.TextField(levelID, 25);
        if (GUILayout.Button("三星通关指定关卡"))
        {
            // Sets all slots but the last two to 1, then writes 3 and 1 into those last two.
            List<int> data = new List<int>();
            for (int i = 0; i < Enum.GetValues(typeof(SaveDataManager.LevelData.DataEnum)).Length - 2; i++)
            {
                data.Add(1);
            }
            data.Add(3);
            data.Add(1);
            BaseSingleton<SaveDataManager>.Instance.SaveLevelData(mode, new SaveDataManager.LevelData(uint.Parse(levelID), data));
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        string chapterData = BaseSingleton<SaveDataManager>.Instance.Get<string>(chapterDes);
        GUILayout.Box(string.Format("章节数据:\t{0}", chapterData));
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        // Shows the saved reward-claim index for the selected mode. The clear button deletes the
        // "StarReward" key.
        int index = BaseSingleton<SaveDataManager>.Instance.GetStarRewardIndex(mode);
        GUILayout.Box(string.Format("章节奖励索引:\t{0}", index));
        if (GUILayout.Button("清除奖励索引"))
        {
            BaseSingleton<SaveDataManager>.Instance.DeleteKey("StarReward");
        }
        GUILayout.EndHorizontal();
        GUI.DragWindow();
    }

    /// <summary>
    /// Calls LockLevel with the ID of each level found in config, always under Easy, then reruns
    /// Start to rebuild the screen.
    /// </summary>
    private void UnLockAllLevel()
    {
        for (int i = 0; i < chapter.childCount; i++)
        {
            Transform level = UITools.RecursiveSearch(chapter.GetChild(i), "Level");
            for (int j = 0; j < level.childCount; j++)
            {
                uint id = uint.Parse(level.GetChild(j).gameObject.name);
                LevelDefine levelDef = LevelConfigHelper.Instance.Get(id);
                if (levelDef == null) continue;
                BaseSingleton<SaveDataManager>.Instance.LockLevel(levelDef.ID, LocalModel.DifficultyMode.Easy);
            }
        }
        Start();
    }
    #endregion
}
