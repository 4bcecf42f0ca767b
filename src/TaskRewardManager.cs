/*
 * Rebuilds the activity reward strip each time TaskController raises ChangeTaskState while this
 * object is enabled. The daily tab fills one RewardChild per definition in reward list 2 and
 * spaces them evenly across the grid width. The achievement tab shows only the first child. It
 * binds that child to the first unclaimed definition in list 3, or to the last one once all are
 * claimed.
 */
using System.Collections.Generic;
using UnityEngine;
using gamedef;
using UnityEngine.UI;

public class TaskRewardManager : MonoBehaviour
{
    private GridLayoutGroup group;
    private Vector2 size;

    void Awake()
    {
        group = transform.GetComponent<GridLayoutGroup>();
        size = transform.GetComponent<RectTransform>().sizeDelta;
    }

    void OnEnable()
    {
        // Subscribes in OnEnable and unsubscribes in OnDisable, so the strip listens once while
        // shown.
        TaskController.ChangeTaskState += Init;
    }

    void OnDisable()
    {
        TaskController.ChangeTaskState -= Init;
    }

    private void Init(TaskController.TaskState state)
    {
        // States other than the two tabs rebuild nothing but still relayout the grid.
        switch (state)
        {
            case TaskController.TaskState.DailyTask:
                InitDaily();
                break;
            case TaskController.TaskState.Achievement:
                InitAchievement();
                break;
        }

        // Toggling the GridLayoutGroup off and on makes it lay out its children again with the new
        // content.
        group.enabled = false;
        group.enabled = true;
    }

    private void InitDaily()
    {
        List<DailyTaskDefine> defList = DailyTaskConfigHelper.Instance.GetDailyRewardList(2);

        Vector2 gridSize = group.GetComponent<RectTransform>().sizeDelta;
        // Horizontal spacing is the grid width divided by the entry count: a grid 600 wide with 4
        // entries gets a spacing of 150.
        group.spacing = new Vector2(gridSize.x / defList.Count, 0);

        for (int i = 0; i < defList.Count; i++)
        {
            Transform go = UITools.GetChildInstantiate(i, group.transform);
            UITools.AddChild(go.gameObject, group.transform, 1);
            go.gameObject.SetActive(true);

            InitOnClickEvent(go, defList[i]);
        }
    }

    private void InitAchievement()
    {
        List<DailyTaskDefine> defList = DailyTaskConfigHelper.Instance.GetDailyRewardList(3);

        int oldValue = SaveDataManager.Instance.Get<int>("AchievementActivity");

        DailyTaskDefine def = null;
        for (int i = 0; i < defList.Count; i++)
        {
            SaveDataManager.DailyData dd = SaveDataManager.Instance.GetDailyData(defList[i].ID);
            // A definition with no DailyData, or with claim 0, counts as unclaimed; the loop stops
            // at the first such entry.
            if (dd == null || dd.claim == 0)
            {
                def = defList[i];
                break;
            }
        }

        for (int i = 0; i < group.transform.childCount; i++)
        {
            group.transform.GetChild(i).gameObject.SetActive(false);
        }
        // The grid needs at least one child, and defList must be non-empty for the fallback to its
        // last entry.
        group.transform.GetChild(0).gameObject.SetActive(true);
        if (def == null)
        {
            def = defList[defList.Count - 1];
        }
        InitOnClickEvent(group.transform.GetChild(0), def);
    }

    private void InitOnClickEvent(Transform trans, DailyTaskDefine def)
    {
        // MissionType 3 binds the child as an achievement; 2 and every other value bind it as
        // daily.
        TaskController.TaskState type = TaskController.TaskState.DailyTask;
        if (def.MissionType == 2)
        {
            type = TaskController.TaskState.DailyTask;
        }
        else if (def.MissionType == 3)
        {
            type = TaskController.TaskState.Achievement;
        }
        trans.GetComponent<RewardChild>().Show(def, type);
    }
}
