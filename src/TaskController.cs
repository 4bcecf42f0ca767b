/*
 * Drives a two-tab task panel (daily tasks and achievements) as a singleton. Tab clicks and Start
 * raise the static ChangeTaskState event, and the instance handles it in Refresh while enabled.
 * Refresh recomputes the red-dot flags, restyles the two tab buttons, and reloads the list for the
 * chosen tab. Init sorts that list into claimable, in-progress and claimed order, then sizes a
 * recycling scroll view that calls InitTaskChild for each visible row. Static helpers store
 * mission progress, and HasTaskRed answers without any panel instance whether any of the four
 * config lists has an unclaimed entry that has reached its target.
 */
using UnityEngine;
using UnityEngine.UI;
using gamedef;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// All UI references are resolved by child name in Awake, so renaming a child in the prefab breaks
/// these lookups.
/// </summary>
public class TaskController : BaseSingleton<TaskController> 
{
    private GameObject back;
    private Image bar;
    private Text barDesc;
    private Image rewardOne;
    private Image rewardTwo;
    private Image rewardThree;
    private Image DailyChange;
    private Image AchievementChange;
    private Transform grid;
    private Transform reward;
    /// <summary>
    /// The two public red-dot objects are overwritten in Awake by name lookups, so Inspector
    /// assignments do not survive. The static flags below are written by RedSystemDep and applied
    /// to these objects by CheckRed.
    /// </summary>
    public GameObject achievementRed;
    public GameObject daliyRed;
    public static bool isDaliyRed = false;
    public static bool isAchievementRed = false;

    /// <summary>
    /// GetSprite searches this list by sprite name. Refresh needs entries named "xuanzhon" and
    /// "weixuanzhon"; if one is missing, the tab image gets a null sprite.
    /// </summary>
    public List<Sprite> icon;

    public enum TaskState
    {
        DailyTask,
        Achievement
    }


    [HideInInspector]
    public int claimCount;
    public GameObject tips;
    /// <summary>
    /// Recycling scroll component on Grid. Awake sets its updateChildrenCallback to InitTaskChild,
    /// and Init sets its row count.
    /// </summary>
    private ScrollUpdataPage updatePage;
    /// <summary>
    /// Static so Start and the tab handler can dispatch it, and it reaches Refresh on whichever
    /// instance is currently enabled.
    /// </summary>
    public static System.Action<TaskState> ChangeTaskState;
    [HideInInspector]
    public TaskState state = TaskState.DailyTask;
    /// <summary>
    /// Sorted list for the tab on screen. InitTaskChild indexes into it, so it must be replaced
    /// before SetAmount asks for rows.
    /// </summary>
    private List<DailyTaskDefine> daily;
    /// <summary>
    /// Scratch buckets cleared and refilled on every SortTask call.
    /// </summary>
    private List<DailyTaskDefine> unGet = new List<DailyTaskDefine>();
    private List<DailyTaskDefine> get = new List<DailyTaskDefine>();
    private List<DailyTaskDefine> claim = new List<DailyTaskDefine>();
    private List<Transform> t = new List<Transform>();
    public static void DispatchChangeTaskState(TaskState state)
    {
        // Dispatching with no subscribers does nothing.
        if (ChangeTaskState != null)
        {
            ChangeTaskState(state);
        }
    }

    void Awake()
    {
        base.Awake();
        back = UITools.RecursiveSearch(transform, "Back").gameObject;
        bar = UITools.RecursiveSearch(transform, "Bar").GetComponent<Image>();
        barDesc = UITools.RecursiveSearch(transform, "Activity").FindChild("Desc").GetComponent<Text>();
        reward = UITools.RecursiveSearch(transform, "Reward");
        grid = UITools.RecursiveSearch(transform, "Grid");
        updatePage = grid.GetComponent<ScrollUpdataPage>();

        achievementRed = UITools.RecursiveSearch(transform, "AchievementRed").gameObject;

        DailyChange = UITools.RecursiveSearch(transform, "DailyChange").transform.GetComponent<Image>();
        // The daily red dot must be a direct child of the DailyChange button. The achievement red
        // dot is searched anywhere under the panel.
        daliyRed = DailyChange.transform.FindChild("DaliyRed").gameObject;
        AchievementChange = UITools.RecursiveSearch(transform, "AchievementChange").transform.GetComponent<Image>();
        tips = UITools.RecursiveSearch(transform, "Tips").gameObject;

        // 初始化
        if (tips.activeSelf)
        {
            tips.SetActive(false);
        }

        // Both tabs share one handler, which tells them apart by GameObject name.
        UIEventListenerForUGUI.Get(DailyChange.gameObject).onClick = OnChangeBtnClick;
        UIEventListenerForUGUI.Get(AchievementChange.gameObject).onClick = OnChangeBtnClick;

        // Wired here, before Start, so the callback is in place before any SetAmount call asks for
        // rows.
        updatePage.updateChildrenCallback = InitTaskChild;
    }
    void Start()
    {
        var body = UITools.RecursiveSearch(transform, "Body").gameObject;
        LocalModel.Instance.SetUIToScreen(body.transform, 0, 0, 0);
        // SetUIToScreen positions the body first, then the tween slides it 1300 units left over
        // 0.5 seconds.
        body.transform.DOLocalMoveX(body.transform.localPosition.x - 1300, 0.5f);
        // 归类放在start 因为 awake排序时 子物体还没有排序 获取的子物体顺序是错误的
        UIEventListenerForUGUI.Get(back).onClick = delegate { BaseSingleton<UIManager>.Instance.CloseUI(); };

        // Creates minAmount row objects under Grid, one per index, as the pool the recycling
        // scroll reuses.
        for (int i = 0; i < updatePage.minAmount; i++)
        {
            Transform tsf = null;
            tsf = UITools.GetChildInstantiate(i, grid);
            UITools.AddChild(tsf.gameObject, grid);
        }


        // Shows the daily tab. This reaches Refresh only because OnEnable has already subscribed
        // by the time Start runs on an active object.
        DispatchChangeTaskState(TaskState.DailyTask);
    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps one handler per enable cycle, and a
    /// hidden panel is not refreshed.
    /// </summary>
    void OnEnable()
    {
        ChangeTaskState += Refresh;
    }

    void OnDisable()
    {
        ChangeTaskState -= Refresh;
    }
    //换页按钮
    void OnChangeBtnClick(GameObject go)
    {

        // Only a button named exactly "DailyChange" selects daily; any other sender selects
        // Achievement.
        if (go.name == "DailyChange")
        {
            state = TaskState.DailyTask;
            DispatchChangeTaskState(TaskState.DailyTask);
        }
        else
        {
            state = TaskState.Achievement;
            DispatchChangeTaskState(TaskState.Achievement);
        }
    }

    /// <summary>
    /// Partitions the list in place into get, then unGet, then claim, and each bucket keeps its
    /// config order. An entry with no mission record goes to unGet even if a claim record exists. A
    /// claim value of 1 puts the entry in claim whatever its progress. MissionType 0 reads count
    /// and 1 reads totalCount; any other type leaves progress at 0. Example: target 5 and progress
    /// 7, unclaimed, goes to get; with progress 3 it goes to unGet.
    /// </summary>
    void SortTask(ref List<DailyTaskDefine> def)
    {

        unGet.Clear();
        get.Clear();
        claim.Clear();

        for (int i = 0; i < def.Count; i++)
        {
            SaveDataManager.DailyData data = BaseSingleton<SaveDataManager>.Instance.GetDailyData(def[i].ID);
            SaveDataManager.MissionData d = BaseSingleton<SaveDataManager>.Instance.GetMissionData(def[i].MissionID);
            if (d == null)
            {
                unGet.Add(def[i]);
                continue;
            }
            int totalCount = 0;

            switch (def[i].MissionType)
            {
                case 0:
                    totalCount = d.count;
                    break;
                case 1:
                    totalCount = d.totalCount;
                    break;
            }

            if (data != null)
            {
                if (data.claim != 1)
                {
                    if (def[i].TargetValue <= totalCount)
                    {
                        get.Add(def[i]);
                    }
                    else
                    {
                        unGet.Add(def[i]);
                    }
                }
                else
                {
                    claim.Add(def[i]);
                }
            }
            else
            {
                if (def[i].TargetValue <= totalCount)
                {
                    get.Add(def[i]);
                }
                else
                {
                    unGet.Add(def[i]);
                }
            }

        }

        // Because def is the same list object, clearing and refilling it reorders it in place.
        // Example: config [A claimed, B in progress, C ready] becomes [C, B, A].
        def.Clear();
        for (int i = 0; i < get.Count; i++)
        {
            def.Add(get[i]);
        }

        for (int i = 0; i < unGet.Count; i++)
        {
            def.Add(unGet[i]);
        }
        for (int i = 0; i < claim.Count; i++)
        {
            def.Add(claim[i]);
        }
    }
    /// <summary>
    /// The enum value is the config list index: DailyTask is 0 and Achievement is 1.
    /// </summary>
    void Init(TaskState taskState)
    {
        //返回前id数组
        daily = DailyTaskConfigHelper.Instance.GetDailyTaskList((int)taskState);
        SortTask(ref daily);
        // Sets the recycling scroll's row count to the sorted list length, so row indexes stay
        // within daily.
        updatePage.SetAmount(daily.Count);
        // Jumps back to the top on each tab change. This needs the ScrollRect two levels above
        // Grid.
        grid.parent.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;

    }

    /// <summary>
    /// Called by the recycling scroll for each visible row. It renames the row to the task ID and
    /// hands the definition to its TaskItem.
    /// </summary>
    void InitTaskChild(int index, Transform trans)
    {
        DailyTaskDefine def = daily[index];
        trans.gameObject.name = def.ID.ToString();
        trans.GetComponent<TaskItem>().Show(def);
    }

    /// <summary>
    /// Linear scan that returns the first sprite with a matching name, or null when none matches.
    /// </summary>
    public Sprite GetSprite(string spriteName)
    {
        foreach (var item in icon)
        {
            if (item.name == spriteName)
            {
                return item;
            }
        }
        return null;
    }


    /// <summary>
    /// Red dots are recomputed on every tab switch, before the list reloads.
    /// </summary>
    void Refresh(TaskState currentState)
    {
        CheckRed();

        //切换页的状态
        DailyChange.sprite = this.GetSprite(currentState == TaskState.DailyTask ? "xuanzhon" : "weixuanzhon");
        AchievementChange.sprite = this.GetSprite(currentState == TaskState.Achievement ? "xuanzhon" : "weixuanzhon");
        // The selected tab moves to sibling index 3 and the other to 1. UGUI draws later siblings
        // on top, so the selected tab overlaps the other one.
        DailyChange.transform.SetSiblingIndex(currentState == TaskState.DailyTask ? 3 : 1);
        AchievementChange.transform.SetSiblingIndex(currentState == TaskState.Achievement ? 3 : 1);

        Init(currentState);
    }

    /// <summary>
    /// Stores level as the record's second value and carries over the previously stored totalCount,
    /// or 0 when no record exists.
    /// </summary>
    public static void SaveUpToLevel(SaveDataManager.MissionCategory category, int level)
    {
        //保存玩家数据
        var tmpMissionData = BaseSingleton<SaveDataManager>.Instance.GetMissionData((uint)category);
        int tmpTotalCount = 0;
        if (tmpMissionData != null)
        {
            tmpTotalCount = tmpMissionData.totalCount;
        }
        BaseSingleton<SaveDataManager>.Instance.SaveMissionData(new SaveDataManager.MissionData((uint)category, level, tmpTotalCount));
    }
    /// <summary>
    /// Same as SaveUpToLevel but stores a fixed 1 as the second value.
    /// </summary>
    public static void SaveAddCount(SaveDataManager.MissionCategory category)
    {
        //保存玩家数据
        var tmpMissionData = BaseSingleton<SaveDataManager>.Instance.GetMissionData((uint)category);
        int tmpTotalCount = 0;
        if (tmpMissionData != null)
        {
            tmpTotalCount = tmpMissionData.totalCount;
        }
        BaseSingleton<SaveDataManager>.Instance.SaveMissionData(new SaveDataManager.MissionData((uint)category, 1, tmpTotalCount));
    }
    /// <summary>
    /// Same pattern with a caller-supplied second value.
    /// </summary>
    public static void SaveCount(SaveDataManager.MissionCategory category, int count)
    {
        //保存玩家数据
        var tmpMissionData = BaseSingleton<SaveDataManager>.Instance.GetMissionData((uint)category);
        int tmpTotalCount = 0;
        if (tmpMissionData != null)
        {
            tmpTotalCount = tmpMissionData.totalCount;
        }
        BaseSingleton<SaveDataManager>.Instance.SaveMissionData(new SaveDataManager.MissionData((uint)category, count, tmpTotalCount));
    }

    /// <summary>
    /// Applies the same claimable rules as RedSystemDep over config lists 0 to 3, but returns true
    /// at the first match and does not touch the static flags. It is static, so it works without a
    /// panel instance.
    /// </summary>
    public static bool HasTaskRed()
    {
        for (int j = 0; j < 2; j++)
        {
            //取出日常任务和成就任务的列表
            List<DailyTaskDefine> tasks = DailyTaskConfigHelper.Instance.GetDailyTaskList(j);

            foreach (var task in tasks)
            {
                int totalCount = 0;
                //取出任务的充足数据
                var missionData = BaseSingleton<SaveDataManager>.Instance.GetMissionData(task.MissionID);
                if (missionData != null)
                {
                    switch (task.MissionType)
                    {
                        case 0:
                            totalCount = missionData.count;
                            break;
                        case 1:
                            totalCount = missionData.totalCount;
                            break;
                    }

                    //判断任务是不是已经领完奖
                    if (totalCount >= task.TargetValue)
                    {
                        var dailyData = BaseSingleton<SaveDataManager>.Instance.GetDailyData(task.ID);
                        if (dailyData == null)
                        {
                            return true;
                        }
                        else
                        {
                            if (dailyData.claim != 1)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
        }
        // Lists 2 and 3 need no mission record. Each entry's TargetValue, looked up again by ID,
        // is compared with one saved integer. Example: DailyActivity 60 against targets 30, 60 and
        // 90 makes the first two claimable if unclaimed.
        List<DailyTaskDefine> live = DailyTaskConfigHelper.Instance.GetDailyTaskList(2);
        foreach (var task in live)
        {
            var dailyData = BaseSingleton<SaveDataManager>.Instance.GetDailyData(task.ID);
            var def = DailyTaskConfigHelper.Instance.Get(task.ID);
            // This saved value is the same on every pass of the loop.
            var count = BaseSingleton<SaveDataManager>.Instance.Get<int>("DailyActivity");
            if (dailyData == null)
            {
                if (count >= def.TargetValue)
                    return true;
            }
            else
            {
                //判断任务是不是已经领完奖
                if (dailyData.claim != 1)
                {
                    if (count >= def.TargetValue)
                        return true;
                }
            }
        }

        List<DailyTaskDefine> achi = DailyTaskConfigHelper.Instance.GetDailyTaskList(3);
        foreach (var task in achi)
        {
            var dailyData = BaseSingleton<SaveDataManager>.Instance.GetDailyData(task.ID);
            var def = DailyTaskConfigHelper.Instance.Get(task.ID);
            var count = BaseSingleton<SaveDataManager>.Instance.Get<int>("AchievementActivity");

            if (dailyData == null)
            {
                   if (count >= def.TargetValue)
                    return true;
            }
            else
            {
                //判断任务是不是已经领完奖
                if (dailyData.claim != 1)
                {
                  if(count >= def.TargetValue)
                        return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Must run after Awake has resolved both red-dot objects.
    /// </summary>
    public void CheckRed()
    {
        //计算日常和成就是否有可领取的
        RedSystemDep();

        if (isDaliyRed)
        {
            daliyRed.SetActive(true);
        }
        else
        {
            daliyRed.SetActive(false);
        }
        //成就的
        if (isAchievementRed)
        {
            achievementRed.SetActive(true);
        }
        else
        {
            achievementRed.SetActive(false);
        }
    }

    //红点计算依赖
    void RedSystemDep()
    {
 
        isDaliyRed = false;
        isAchievementRed = false;
        //计算这两种大类型： 日常和成就
        for (int j = 0; j < 2; j++)
        {
            //取出日常任务和成就任务的列表
            List<DailyTaskDefine> tasks = DailyTaskConfigHelper.Instance.GetDailyTaskList(j);

            foreach (var task in tasks)
            {
                int totalCount = 0;
                //取出任务的充足数据
                var missionData = BaseSingleton<SaveDataManager>.Instance.GetMissionData(task.MissionID);

                if (missionData != null)
                {
                    switch (task.MissionType)
                    {
                        case 0:
                            totalCount = missionData.count;
                            break;
                        case 1:
                            totalCount = missionData.totalCount;
                            break;
                    }

                    //判断任务是不是已经领完奖
                    if (totalCount >= task.TargetValue)
                    {

                        var dailyData = BaseSingleton<SaveDataManager>.Instance.GetDailyData(task.ID);
                        if (dailyData == null)
                        {
                            // The loop index picks the flag: pass 0 is the daily list, pass 1 the
                            // achievement list.
                            if (j == 0)
                            {
                                isDaliyRed = true;
                            }
                            else
                            {
                                isAchievementRed = true;
                            }
                        }
                        else
                        {
                            if (dailyData.claim != 1)
                            {
                                if (j == 0)
                                {
                                    isDaliyRed = true;
                                }
                                else
                                {
                                    isAchievementRed = true;
                                }
                            }
                        }
                    }

                }
            }
        }

        List<DailyTaskDefine> live = DailyTaskConfigHelper.Instance.GetDailyTaskList(2);
        foreach (var task in live)
        {
            var dailyData = BaseSingleton<SaveDataManager>.Instance.GetDailyData(task.ID);
            var def = DailyTaskConfigHelper.Instance.Get(task.ID);
            // Daily entries in list 2 compare against the saved "DailyActivity" value; list 3
            // below uses "AchievementActivity".
            var count = BaseSingleton<SaveDataManager>.Instance.Get<int>("DailyActivity");
            if (dailyData == null)
            {
                if (count>= def.TargetValue)
                    isDaliyRed = true;
            }
            else
            {
                //判断任务是不是已经领完奖
                if (dailyData.claim != 1)
                {
                    if (count >= def.TargetValue)
                        isDaliyRed = true;
                }
            }
        }

        List<DailyTaskDefine> achi = DailyTaskConfigHelper.Instance.GetDailyTaskList(3);
        foreach (var task in achi)
        {
            var dailyData = BaseSingleton<SaveDataManager>.Instance.GetDailyData(task.ID);
            var def = DailyTaskConfigHelper.Instance.Get(task.ID);
            var count = BaseSingleton<SaveDataManager>.Instance.Get<int>("AchievementActivity");
            if (dailyData == null)
            {
                if (count >= def.TargetValue)
                    isAchievementRed = true;
            }
            else
            {
                //判断任务是不是已经领完奖
                if (dailyData.claim != 1)
                {
                    if (count >= def.TargetValue)
                        isAchievementRed = true;
                }
            }
        }
    }
}
