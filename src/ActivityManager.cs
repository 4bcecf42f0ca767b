/*
 * Shows a progress bar and a "count/target" label for daily or achievement activity points. It
 * refreshes whenever TaskController raises ChangeTaskState while the panel is enabled. Awake must
 * find the "Desc" and "Bar" children before any event arrives, because both handlers write to
 * them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ActivityManager : MonoBehaviour 
{
	Text desc;
	Slider bar;

	void Awake()
	{
		desc = UITools.RecursiveSearch(transform, "Desc").GetComponent<Text>();
		bar = UITools.RecursiveSearch(transform, "Bar").GetComponent<Slider>();
	}

	/// <summary>
	/// Subscribes on enable and unsubscribes on disable, so it listens once while shown.
	/// </summary>
	void OnEnable()
	{
		TaskController.ChangeTaskState += ShowActivityChange;
	}

	void OnDisable()
	{
		TaskController.ChangeTaskState -= ShowActivityChange;
	}

	/// <summary>
	/// States other than DailyTask and Achievement leave the label and the bar unchanged.
	/// </summary>
	void ShowActivityChange(TaskController.TaskState state)
	{
		switch (state)
		{
			case TaskController.TaskState.DailyTask:
				DailyActivity();
				break;
			case TaskController.TaskState.Achievement:
				AchievementActivity();
				break;
		}
	}

	void DailyActivity()
	{
		List<gamedef.DailyTaskDefine> list = DailyTaskConfigHelper.Instance.GetDailyRewardList(2);
		int count = BaseSingleton<SaveDataManager>.Instance.Get<int>("DailyActivity");
		// The target is the TargetValue of the last entry in the list returned for argument 2.
		// With 40 saved points and a last target of 100, the label reads 40/100 and the bar 0.4.
		desc.text = string.Format("<size=30>{0}/</size><size=25>{1}</size>", count, list[list.Count - 1].TargetValue);
		float percent = count / (float)list[list.Count - 1].TargetValue;
		bar.value = percent;
	}

	void AchievementActivity()
	{
		List<gamedef.DailyTaskDefine> list = DailyTaskConfigHelper.Instance.GetDailyRewardList(3);
		int count = BaseSingleton<SaveDataManager>.Instance.Get<int>("AchievementActivity");
		desc.gameObject.SetActive(true);
		// The target is the first entry whose reward has no save record or a claim of 0, otherwise
		// the last entry. For example, targets 10, 20 and 30 with only the first claimed give max
		// 20, so 15 points show 15/20 and a bar of 0.75.
		int max = 0;
		for (int i = 0; i < list.Count; i++)
		{
			SaveDataManager.DailyData data = BaseSingleton<SaveDataManager>.Instance.GetDailyData(list[i].ID);
			if (data == null || data.claim == 0)
			{
				max = list[i].TargetValue;
				break;
			}
		}
		if (max == 0)
		{
			max = list[list.Count - 1].TargetValue;
		}
		desc.text = string.Format("<size=30>{0}/</size><size=25>{1}</size>", count, max);
		float percent = count / (float)max;
		bar.value = percent;
	}
}
