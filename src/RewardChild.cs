/*
 * Drives one activity reward chest. Show works out from saved points and the claim record whether
 * the chest is locked, openable or claimed, then sets the tint, count text and glow and binds the
 * icon click. When the dialog's OK runs, OpenReward's callback saves the claim, broadcasts
 * ChangeTaskState so listeners such as ActivityManager refresh, and calls Show again to redraw
 * this chest.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RewardChild : MonoBehaviour 
{
	GameObject icon;
	Text count;
	gamedef.DailyTaskDefine dailyDef;
	private TaskController.TaskState currentState;
	ParticleSystem effect;
	RewardState rewardState;

	void Awake()
	{
		icon = UITools.RecursiveSearch(transform, "Icon").gameObject;
		count = UITools.RecursiveSearch(transform, "Count").GetComponent<Text>();
		effect = UITools.RecursiveSearch(transform, "baoxiang_light01").GetComponent<ParticleSystem>();
	}

	public void Show(gamedef.DailyTaskDefine def, TaskController.TaskState state)
	{
		dailyDef = def;
		currentState = state;
		int points = 0;
		switch (state)
		{
			case TaskController.TaskState.DailyTask:
				count.gameObject.SetActive(true);
				count.text = def.TargetValue.ToString();
				points = BaseSingleton<SaveDataManager>.Instance.Get<int>("DailyActivity");
				break;
			case TaskController.TaskState.Achievement:
				count.gameObject.SetActive(false);
				points = BaseSingleton<SaveDataManager>.Instance.Get<int>("AchievementActivity");
				icon.GetComponent<Image>().color = Color.white;
				break;
		}
		if (currentState == TaskController.TaskState.DailyTask)
		{
			icon.GetComponent<Image>().color = Color.white;
		}

		SaveDataManager.DailyData data = BaseSingleton<SaveDataManager>.Instance.GetDailyData(dailyDef.ID);
		// Any claim value other than 0 or 1 keeps CannotGet and leaves the effect as it was.
		rewardState = RewardState.CannotGet;
		// No saved record, or a claim reset to 0 by the daily reset, means unclaimed; the chest can
		// be opened once the points reach its target.
		if (data == null || data.claim == 0)
		{
			if (points >= dailyDef.TargetValue)
			{
				rewardState = RewardState.CanGet;
				effect.gameObject.SetActive(true);
				effect.Play();
			}
			else
			{
				rewardState = RewardState.CannotGet;
				effect.gameObject.SetActive(false);
			}	
		}
		else if (data.claim == 1)
		{
			rewardState = RewardState.Claimed;
			effect.gameObject.SetActive(false);

			if (currentState == TaskController.TaskState.DailyTask)
			{
				icon.GetComponent<Image>().color = Color.gray;
			}
		}
		// ButtonScale is added only once, and onClick is assigned rather than added, so calling
		// Show again does not stack handlers.
		if (icon.GetComponent<ButtonScale>() == null)
		{
			icon.AddComponent<ButtonScale>();
		}
		UIEventListenerForUGUI.Get(icon).onClick = OpenReward;
	}

	void OpenReward(GameObject go)
	{
		// RewardIDs and RewardCount are paired by position: IDs "1/2" with counts "5/6" become
		// "1/5|2/6".
		string[] reward = dailyDef.RewardIDs.Split('/');
		string[] num = dailyDef.RewardCount.Split('/');
		string reward2 = string.Empty;
		for (int i = 0; i < reward.Length; i++)
		{
			if (i != 0)
				reward2 += "|";
			reward2 = reward2 + reward[i] + "/" + num[i];
		}

		BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.OpenBox);
		
		BaseSingleton<UIManager>.Instance.OpenUI("RewardDialog", new object[]{RewardDialogManager.RewardType.Activity, rewardState, reward2});
		RewardDialogManager current = BaseSingleton<UIManager>.Instance.GetCurrentUI().GetComponent<RewardDialogManager>();
		current.okCall = () => 
		{
			BaseSingleton<SaveDataManager>.Instance.SaveDailyData(new SaveDataManager.DailyData(dailyDef.ID, 1));
			TaskController.DispatchChangeTaskState(currentState);
			Show(dailyDef,currentState);
			// Clearing okCall stops a later OK on the same dialog from saving and dispatching a
			// second time.
			current.okCall = null;
		};
	}
}
