/*
 * Runs the seven-day sign-in panel. Start slides the grid in, builds six day cells from sign
 * config, and wires the seventh-day "OK" button, the back button and a purchase package. Each
 * cell's state arrives from TimeController.CheckSignTime through a callback, and only signable
 * cells get a click handler. OnClickBtn opens the reward dialog, whose OK saves progress through
 * GetReward or GetSevenReward. Cells are named by day index and OnClickBtn relies on those names
 * and on "OK" to pick the day.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SignController : MonoBehaviour
{
	Transform grid;
	GameObject back;
	Transform ok;
	GameObject hasGet;
	GameObject sevenTag;
	public List<Sprite> icon;
	GameObject package;

	void Awake()
	{
		grid = UITools.RecursiveSearch(transform, "Grid");
		back = UITools.RecursiveSearch(transform, "Back").gameObject;
		ok = UITools.RecursiveSearch(transform, "OK");
		package = UITools.RecursiveSearch(transform, "Package").gameObject;
	}

	void Start()
	{
		LocalModel.Instance.SetUIToScreen(grid, 20);
		LocalModel.Instance.SetUIToScreen(UITools.RecursiveSearch(transform, "Seven"), 20f);

		Transform trans = grid.parent;
		// The grid's parent moves 1350 units right along local x over half a second, starting from
		// its current position.
		trans.DOLocalMoveX(trans.localPosition.x + 1350, 0.5f);
		InitSignBox();
		CheckSevenDay();
		UIEventListenerForUGUI.Get(back).onClick = OnClickBack;

		UIEventListenerForUGUI.Get(package).onClick = (go) => 
		{
			// The package image stops taking raycasts until CheckBuy calls back, so a second tap
			// cannot start another purchase; both the success callback and the last callback turn
			// it back on.
			go.GetComponent<Image>().raycastTarget = false;
			LocalModel.Instance.CheckBuy(20, ConsumeType.RMB, () => 
			{
				go.GetComponent<Image>().raycastTarget = true;
				BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(40001, 10000));
				BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(103, 3));
				BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(102, 3));
				BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(101, 3));
			}, true, 19, ()=>
			{
				go.GetComponent<Image>().raycastTarget = true;
			});
		};
	}

	void OnClickBack(GameObject go)
	{
		BaseSingleton<UIManager>.Instance.CloseUI();
	}

	void InitSignBox()
	{
		// Six cells cover days 0 to 5, and the seventh day uses the OK button. Config IDs start at
		// 10001, so i = 0 reads 10001 and i = 5 reads 10006.
		for (int i = 0; i < 6; i++)
		{
			Transform cell = UITools.GetChildInstantiate(i, grid);
			// Naming the cell by its index lets OnClickBtn and ShowSign tell which day it is.
			cell.gameObject.name = i + "";
			UITools.AddChild(cell.gameObject, grid);
			Text desc = UITools.RecursiveSearch(cell, "Desc").GetComponent<Text>();
			Text count = UITools.RecursiveSearch(cell, "Count").GetComponent<Text>();
			Image icon = UITools.RecursiveSearch(cell, "Icon").GetComponent<Image>();
			Text day = UITools.RecursiveSearch(cell, "Day").GetComponent<Text>();
			uint index = (uint)10000 + (uint)i + 1;
			gamedef.SignDefine def = SignConfigHelper.Instance.Get(index);
			string[] reward = def.RewardIDs.Split('/');
			string[] num = def.RewardCounts.Split('/');
			string rewardDesc = "获得";
			// Only the first reward ID and count are shown. The name comes from the first of item,
			// prop, mecha and skill config that knows the ID; if none does, the text is just the
			// prefix and the count.
			gamedef.ItemDefine item = ItemConfigHelper.Instance.Get(uint.Parse(reward[0]));
			if (item != null)
			{
				rewardDesc += item.Name;
			}
			else
			{
				gamedef.PropDefine prop = PropConfigHelper.Instance.Get(uint.Parse(reward[0]));
				if (prop != null)
				{
					rewardDesc += prop.Name;
				}
				else
				{
					gamedef.MechaDefine mecha = MechaConfigHelper.Instance.Get(uint.Parse(reward[0]));
					if (mecha != null)
					{
						rewardDesc += mecha.Name;
					}
					else
					{
						gamedef.SkillDefine skill = SkillConfigHelper.Instance.Get(uint.Parse(reward[0]));
						if (skill != null)
						{
							rewardDesc += skill.Name;
						}
					}
				}
			}
			rewardDesc += num[0];
			desc.text = rewardDesc;
			day.text = def.DayName;
			count.text = num[0];
			icon.sprite = GetSprite(def.Icon);
			icon.SetNativeSize();
			// The callback may run later than this loop, so each lambda captures its own cell for
			// the cell it updates.
			BaseSingleton<TimeController>.Instance.CheckSignTime(i, (p) => 
			{
				CheckSign(cell, p);
			});
		}
	}
	void CheckSign(Transform item, SignType signEnum)
	{
		// The icon is reset to white here, and only ShowTag turns it grey.
		item.RecursiveSearch("Icon").GetComponent<Image>().color = Color.white;
		switch (signEnum)
		{
			case SignType.NoSign:
				ShowNoSign(item);
				break;
			case SignType.CanSign:
				// NoSign, HasSign and None attach no click handler here.
				UIEventListenerForUGUI.Get(item.gameObject).onClick = OnClickBtn;
				ShowSign(item);
				break;
			case SignType.HasSign:
				ShowTag(item);
				break;
			case SignType.None:
				break;
		}
	}

	public enum SignType
	{
		NoSign,
		CanSign,
		HasSign,
		None,
	}

	void ShowTag(Transform trans)
	{
		GameObject get = UITools.RecursiveSearch(trans, "Get").gameObject;
		GameObject desc = UITools.RecursiveSearch(trans, "Desc").gameObject;
		GameObject tag = UITools.RecursiveSearch(trans, "Tag").gameObject;
		GameObject effect = UITools.RecursiveSearch(trans, "eff_UIxuanzhuan").gameObject;
		GameObject touchWarning = UITools.RecursiveSearch(trans, "TouchWarning").gameObject;
		trans.RecursiveSearch("Icon").GetComponent<Image>().color = Color.gray;
		get.SetActive(false);
		desc.gameObject.SetActive(true);
		tag.gameObject.SetActive(true);
		effect.SetActive(false);
		touchWarning.SetActive(false);
	}

	void ShowSign(Transform trans)
	{
		GameObject get = UITools.RecursiveSearch(trans, "Get").gameObject;
		GameObject desc = UITools.RecursiveSearch(trans, "Desc").gameObject;
		GameObject tag = UITools.RecursiveSearch(trans, "Tag").gameObject;
		GameObject effect = UITools.RecursiveSearch(trans, "eff_UIxuanzhuan").gameObject;
		GameObject touchWarning = UITools.RecursiveSearch(trans, "TouchWarning").gameObject;
		get.SetActive(true);
		desc.gameObject.SetActive(false);
		tag.gameObject.SetActive(false);
		effect.SetActive(true);
		// Only the first day's cell shows the touch hint. Its finger loops toward (60, -60)
		// forever, and SetUpdate(true) keeps it moving while timeScale is zero.
		if (trans.name == "0")
		{
			touchWarning.SetActive(true);
			GameObject fg = UITools.RecursiveSearch(touchWarning.transform, "fig").gameObject;
			fg.transform.DOLocalMove(new Vector3(60f, -60f, 0f), 1f).SetLoops(-1).SetUpdate(true);
		}
	}

	void GetReward(GameObject go)
	{
		// SignDay counts claimed days; once it is above 7, nothing more is saved or shown.
		int i = BaseSingleton<SaveDataManager>.Instance.Get<int>("SignDay");
		if (i > 7)
			return;
		i++;
		BaseSingleton<SaveDataManager>.Instance.Save<int>(i, "SignDay");
		BaseSingleton<SaveDataManager>.Instance.Save<string>(DateTime.Now.ToString(), "SignDate");
		gamedef.SignDefine def = SignConfigHelper.Instance.Get((uint)(10000 + i));
		ShowTag(go.transform);
		Transform t = UITools.RecursiveSearch(go.transform, "Tag");
		// Doubling the tag's scale and tweening it back to 1 over 0.3 seconds makes it pop in.
		t.localScale *= 2f;
		Tween tween = t.DOScale(1f, 0.3f);
		tween.SetAutoKill(true);
	}

	void GetSevenReward(GameObject go)
	{
		// The seventh day writes SignDay as 7 directly instead of incrementing, then CheckSevenDay
		// asks TimeController again so the OK button redraws.
		BaseSingleton<SaveDataManager>.Instance.Save<int>(7, "SignDay");
		BaseSingleton<SaveDataManager>.Instance.Save<string>(DateTime.Now.ToString(), "SignDate");
		gamedef.SignDefine def = SignConfigHelper.Instance.Get(10007);
		CheckSevenDay();
	}
	void ShowNoSign(Transform trans)
	{
		GameObject get = UITools.RecursiveSearch(trans, "Get").gameObject;
		GameObject desc = UITools.RecursiveSearch(trans, "Desc").gameObject;
		GameObject tag = UITools.RecursiveSearch(trans, "Tag").gameObject;
		GameObject effect = UITools.RecursiveSearch(trans, "eff_UIxuanzhuan").gameObject;
		GameObject touchWarning = UITools.RecursiveSearch(trans, "TouchWarning").gameObject;
		get.SetActive(false);
		desc.gameObject.SetActive(true);
		tag.gameObject.SetActive(false);
		effect.SetActive(false);
		touchWarning.SetActive(false);
	}

	void CheckSevenDay()
	{
		BaseSingleton<TimeController>.Instance.CheckSignTime(6, (p) => 
		{
			SevenDayEvent(p);
		});
	}

	void SevenDayEvent(SignType sign)
	{
		switch (sign)
		{
			case SignType.NoSign:
				ok.gameObject.SetActive(true);
				ok.GetComponent<Image>().color = Color.white;
				ok.transform.GetComponent<Image>().color = Color.white;
				ok.transform.GetChild(0).gameObject.SetActive(false);
				break;
			case SignType.CanSign:
				UIEventListenerForUGUI.Get(ok.gameObject).onClick = OnClickBtn;
				ok.gameObject.SetActive(true);
				ok.GetComponent<Image>().color = Color.white;
				ok.transform.GetComponent<Image>().color = Color.white;
				// The OK button's first child is shown only for CanSign; HasSign does not change
				// whether the button is active.
				ok.transform.GetChild(0).gameObject.SetActive(true);
				break;
			case SignType.HasSign:
				ok.transform.GetComponent<Image>().color = Color.white;
				ok.transform.GetChild(0).gameObject.SetActive(false);
				break;
			case SignType.None:
				ok.gameObject.SetActive(true);
				ok.GetComponent<Image>().color = Color.white;
				ok.transform.GetComponent<Image>().color = Color.white;
				break;
		}
	}
	void OnClickBtn(GameObject go)
	{
		// Destroying the listener first keeps the same cell or button from opening a second
		// dialog.
		Destroy(go.GetComponent<UIEventListenerForUGUI>());

		if (go.name == "0")
		{
			Umeng.Analytics.Event("Tutorials_0027");
		}

		int dayIndex = 0;
		RewardState state =  RewardState.CannotGet;
		// "OK" maps to day index 6, and any other name is parsed as a cell index. The config ID
		// 10000 + dayIndex + 1 is therefore 10007 for OK and 10001 to 10006 for cells.
		if (go.name == "OK")
		{
			dayIndex = 6;
		}
		else
		{
			dayIndex = int.Parse(go.name);
		}
		BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.OpenBox);
		// state is read after CheckSignTime returns, so the dialog gets the callback's value only
		// if the callback has already run; otherwise it stays CannotGet.
		BaseSingleton<TimeController>.Instance.CheckSignTime(dayIndex, (p)=>
		{
			switch (p)
			{
				case SignType.CanSign:
					state = RewardState.CanGet;
					break;
				case SignType.HasSign:
					state = RewardState.Claimed;
					break;
				case SignType.NoSign:
					state = RewardState.CannotGet;
					break;
			}
		});

		gamedef.SignDefine def = SignConfigHelper.Instance.Get((uint)(10000 + dayIndex + 1));
		string[] reward = def.RewardIDs.Split('/');
		string[] num = def.RewardCounts.Split('/');
		// Builds the same "id/count|id/count" string as RewardChild.OpenReward.
		string reward2 = string.Empty;
		for (int i = 0; i < reward.Length; i++)
		{
			if (i != 0)
				reward2 += "|";
			reward2 = reward2 + reward[i] + "/" + num[i];
		}

		BaseSingleton<UIManager>.Instance.OpenUI("RewardDialog", new object[]{RewardDialogManager.RewardType.Sign, state, reward2});
		RewardDialogManager script = BaseSingleton<UIManager>.Instance.GetCurrentUI().GetComponent<RewardDialogManager>();
		script.okCall = () => 
		{
			if (go.name == "OK")
			{
				GetSevenReward(go);
			}
			else
			{
				GetReward(go);
			}
		};
	}

	Sprite GetSprite(string spriteName)
	{
		// Linear search of the public icon list by sprite name; returns null when none matches.
		for (int i = 0; i < icon.Count; i++)
		{
			if (icon[i].name == spriteName)
			{
				return icon[i];
			}
		}
		return null;
	}

	void SaveData(gamedef.SignDefine def)
	{
		string[] reward = def.RewardIDs.Split('/');
		string[] num = def.RewardCounts.Split('/');
		// Nothing is saved when the first ID is empty. Item IDs are saved with their paired count
		// and mecha IDs with the mecha's DefaultStar; IDs found in neither config are skipped.
		if (reward.Length >= 1 && !string.IsNullOrEmpty(reward[0]))
		{
			for (int i = 0; i < reward.Length; i++)
			{
				gamedef.ItemDefine item = ItemConfigHelper.Instance.Get(uint.Parse(reward[i]));
				if (item != null)
				{
					Debug.Log(uint.Parse(reward[i]) + " " + int.Parse(num[i]));
					BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(uint.Parse(reward[i]), int.Parse(num[i])));
					Debug.Log(BaseSingleton<SaveDataManager>.Instance.GetItemData(40001).itemCount);
				}
				else
				{
					gamedef.MechaDefine mecha = MechaConfigHelper.Instance.Get(uint.Parse(reward[i]));
					if (mecha != null)
					{
						BaseSingleton<SaveDataManager>.Instance.SaveMechaData(new SaveDataManager.MechaData(uint.Parse(reward[i]), mecha.DefaultStar));
					}
				}
			}
		}
	}

	public static bool HasSignRed()
	{
		// Checks days 0 to 6 and returns true at the first signable day. isSign is read right
		// after CheckSignTime, so a callback that runs later is not counted.
		for (int i = 0; i < 7; i++)
		{
			bool isSign = false;
			BaseSingleton<TimeController>.Instance.CheckSignTime(i, (p) =>
			{
				if (p == SignType.CanSign)
					isSign = true;
			});
			if (isSign)
				return true;
		}
		return false;
	}
}
