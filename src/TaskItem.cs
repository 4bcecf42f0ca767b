/*
 * Shows one daily task or achievement as a list row. Show stores the definition and derives a
 * state from saved mission progress and claim records. It then fills the reward icon, description,
 * progress and activity score. The derived state decides whether the receive button is dimmed,
 * clickable or replaced by the claimed marker. Pressing receive opens a reward dialog whose OK
 * callback adds the activity score to a saved total, records the claim, moves the row to the
 * bottom and broadcasts the controller's tab. Show, OnClickOK and Refresh all rely on the widgets
 * found in Awake and on the definition passed to Show.
 */
using System.Collections.Generic;
using gamedef;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TaskItem : MonoBehaviour
{
    private Image rewardIcon;
    private Text rewardCount;
    private Text desc;
    private Text state;
    private Image receiveBtn;
    private Image childBtn;
    private GameObject claim;
    private List<DailyTaskDefine> dailyList = new List<DailyTaskDefine>();
    /// <summary>
    /// Written only by ChangeMissionState; Refresh reads the value it held before its re-check to
    /// decide where the row moves.
    /// </summary>
    public TaskState taskSta;
    /// <summary>
    /// Progress shown in the row. CheckTaskComplete caps it at TargetValue, and it is 0 when no
    /// mission record exists.
    /// </summary>
    private int currentValue;
    /// <summary>
    /// Set by Show; OnClickOK and Refresh read it, so they need Show to have run first.
    /// </summary>
    private DailyTaskDefine currentDef;

    private Text activityCount;
    private GameObject activityIcon;

    public int missionType;

    void Awake()
    {
        rewardIcon = UITools.RecursiveSearch(transform, "Icon").GetComponent<Image>();
        rewardCount = UITools.RecursiveSearch(transform, "Count").GetComponent<Text>();
        desc = UITools.RecursiveSearch(transform, "TaskDesc").GetComponent<Text>();
        state = UITools.RecursiveSearch(transform, "State").GetComponent<Text>();
        receiveBtn = UITools.RecursiveSearch(transform, "Receive").GetComponent<Image>();
        // The receive button's inner image is tinted along with the button, so both look dimmed or
        // active together.
        childBtn = UITools.RecursiveSearch(receiveBtn.transform, "Image").GetComponent<Image>();
        claim = UITools.RecursiveSearch(transform, "HasGet").gameObject;

        // FindChild looks only at the direct children of the GetActivity node.
        activityCount = UITools.RecursiveSearch(transform, "GetActivity").FindChild("Count").GetComponent<Text>();
        activityIcon = UITools.RecursiveSearch(transform, "GetActivity").FindChild("Icon").gameObject;
    }

    void Start()
    {
        // Clearing first means any listeners the button already had do not also fire alongside
        // this handler.
        receiveBtn.transform.GetComponent<Button>().onClick.RemoveAllListeners();
        receiveBtn.transform.GetComponent<Button>().onClick.AddListener(() => { OnClickOK(receiveBtn.gameObject); });

        // Pressing the activity icon shows the shared tips panel, and releasing it hides the panel
        // again.
        PointerEvent.Get(activityIcon).downCall = OpenTips;
        PointerEvent.Get(activityIcon).upCall = CloseTips;
    }

    private void CloseTips(GameObject go)
    {
        TaskController.Instance.tips.SetActive(false);
    }

    private void OpenTips(GameObject go)
    {
        // The panel belongs to TaskController and is shared by every row. It is moved 1.2 world
        // units above the pressed icon before being shown.
        TaskController.Instance.tips.transform.position = go.transform.position + new Vector3(0, 1.2f, 0);
        TaskController.Instance.tips.SetActive(true);
    }

    private void OnClickOK(GameObject go)
    {
        // RewardIDs and RewardCount are parallel '/'-separated lists read by the same index. IDs
        // "7/9" with counts "5/10" build the dialog data "7/5|9/10".
        string[] ID = currentDef.RewardIDs.Split('/');
        string[] count = currentDef.RewardCount.Split('/');

        string data = string.Empty;
        for (int i = 0; i < ID.Length; i++)
        {
            if (i != 0)
            {
                data += "|";
            }
            data += ID[i] + "/" + count[i];
        }

        RewardDialogManager.RewardType type;
        // MissionType 0 opens the dialog as a daily task reward; any other value opens it as an
        // achievement.
        if (currentDef.MissionType == 0)
        {
            type = RewardDialogManager.RewardType.DailyTask;
        }
        else
        {
            type = RewardDialogManager.RewardType.Achievement;
        }
        UIManager.Instance.OpenUI("RewardDialog", new object[] { type, RewardState.CanGet, data, true }, false, false);
        // GetCurrentUI is read right after OpenUI to reach the dialog just opened.
        RewardDialogManager rdm = UIManager.Instance.GetCurrentUI().GetComponent<RewardDialogManager>();

        // Saving happens only inside this callback, so the claim is recorded when the dialog
        // invokes okCall.
        rdm.okCall = () =>
        {
            string key = "DailyActivity";
            // Only MissionType 1 adds to the achievement total; every other type adds to the daily
            // total. A saved total of 30 with an ActivityScore of 10 becomes 40.
            if (currentDef.MissionType == 1)
            {
                key = "AchievementActivity";
            }
            int oldValue = SaveDataManager.Instance.Get<int>(key);
            oldValue += currentDef.ActivityScore;
            SaveDataManager.Instance.Save(oldValue, key);
            // CheckTaskComplete later reads this DailyData, with claim 1 under the task ID, to
            // mark the row Claimed.
            SaveDataManager.Instance.SaveDailyData(new SaveDataManager.DailyData(currentDef.ID, 1));

            // Refresh moves the row last while taskSta is Claimed. Its re-check then yields
            // Claimed again, because the claim was just saved.
            taskSta = TaskState.Claimed;
            Refresh();

            // Broadcasts the controller's current tab so that listeners such as TaskRewardManager
            // rebuild with the new activity total. The list is refilled after the row moved, so
            // the rows keep the sorted order.
            TaskController.DispatchChangeTaskState(TaskController.Instance.state);
        };

    }

    public void Show(DailyTaskDefine def)
    {
        // CheckTaskComplete runs before TaskDetails so that currentValue is already set when the
        // progress text is written.
        currentDef = def;
        CheckTaskComplete(def);
        TaskDetails(def);
    }

    private void TaskDetails(DailyTaskDefine def)
    {
        string[] ID = def.RewardIDs.Split('/');
        string[] count = def.RewardCount.Split('/');

        // Only the first reward is shown in the row, and its ID must parse as an unsigned integer.
        ItemDefine itemDef = ItemConfigHelper.Instance.Get(uint.Parse(ID[0]));
        rewardIcon.sprite = TaskController.Instance.GetSprite(itemDef.Icon);
        rewardCount.text = "×" + count[0];

        // Desc is a format string whose {0} receives TargetValue. The state text below shows
        // progress as currentValue over TargetValue, such as 3 and 5.
        desc.text = string.Format(def.Desc, def.TargetValue);
        state.text = string.Format("( 进度{0}/{1} )", currentValue, def.TargetValue);

        activityCount.text = "×" + def.ActivityScore;
    }

    public void Refresh()
    {
        // Completed rows move to the top and Claimed rows to the bottom; Uncompleted rows keep
        // their position. The switch uses the state held before the re-check below.
        switch (taskSta)
        {
            case TaskState.Uncompleted:

                break;
            case TaskState.Completed:
                transform.SetAsFirstSibling();
                break;
            case TaskState.Claimed:
                transform.SetAsLastSibling();
                break;
            default:
                break;
        }
        CheckTaskComplete(currentDef);
        TaskController.Instance.CheckRed();
    }

    private void CheckTaskComplete(DailyTaskDefine def)
    {
        // With no mission record the row is Uncompleted with 0 progress. Returning early also
        // skips the claim check.
        SaveDataManager.MissionData md = SaveDataManager.Instance.GetMissionData(def.MissionID);

        int count = 0;
        if (md == null)
        {
            DispatchChageTaskState(TaskState.Uncompleted);
            currentValue = 0;
            return;
        }
        // Type 0 counts md.count and type 1 counts md.totalCount. Types 2, 3 and others keep count
        // 0, so they complete only when TargetValue is 0 or less.
        switch (def.MissionType)
        {
            case 0:
                count = md.count;
                break;
            case 1:
                count = md.totalCount;
                break;
            case 2:

                break;
            case 3:

                break;
            default:

                break;
        }

        // Progress is capped: count 7 against a target of 5 gives Completed with currentValue 5,
        // while count 3 gives Uncompleted with 3.
        if (count < def.TargetValue)
        {
            DispatchChageTaskState(TaskState.Uncompleted);
            currentValue = count;
        }
        else
        {
            DispatchChageTaskState(TaskState.Completed);
            currentValue = def.TargetValue;
        }

        // A saved claim overrides the state set above and replaces the button with the claimed
        // marker.
        SaveDataManager.DailyData dd = SaveDataManager.Instance.GetDailyData(def.ID);
        if (dd != null && dd.claim == 1)
        {
            DispatchChageTaskState(TaskState.Claimed);
        }

    }

    private void DispatchChageTaskState(TaskState state)
    {
        ChangeMissionState(state);
    }

    private void ChangeMissionState(TaskState state)
    {
        // Visuals change first, then the state is stored. A value outside the three cases is
        // stored without changing any visuals.
        switch (state)
        {
            case TaskState.Uncompleted:
                TaskUnComplete();
                break;
            case TaskState.Completed:
                TaskComplete();
                break;
            case TaskState.Claimed:
                TaskClaimed();
                break;
            default:
                break;
        }
        taskSta = state;
    }

    private void TaskClaimed()
    {
        receiveBtn.gameObject.SetActive(false);
        claim.SetActive(true);
    }

    private void TaskComplete()
    {
        receiveBtn.gameObject.SetActive(true);
        // A white tint with raycastTarget on lets the button take clicks.
        receiveBtn.color = Color.white;
        childBtn.color = Color.white;
        receiveBtn.raycastTarget = true;
        childBtn.raycastTarget = true;
        claim.SetActive(false);
    }

    private void TaskUnComplete()
    {
        receiveBtn.gameObject.SetActive(true);
        // A black tint with raycastTarget off keeps clicks from reaching the button.
        receiveBtn.color = Color.black;
        childBtn.color = Color.black;
        receiveBtn.raycastTarget = false;
        childBtn.raycastTarget = false;
        claim.SetActive(false);
    }
}
