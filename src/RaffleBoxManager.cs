/*
 * Runs a screen with two reward boxes, the free box on the yin_box animator and the mecha box on
 * the jin_box animator, each driven by its own KeyState. Awake caches the child objects and Start
 * subscribes to the static RefreshUI event before init sums the drop weights, checks the timers
 * and wires the clicks. A click either opens a purchase dialog, spends a key, or takes the timed
 * free opening. A spend or free opening picks a weighted reward string and runs a coroutine that
 * shows the reward dialog. CheakTimeRefresh, CheakState and Refresh then move the state and redraw
 * the buttons, counts and countdown text.
 */
using DG.Tweening;
using gamedef;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RaffleBoxManager : MonoBehaviour
{
	/// <summary>
	/// Sprites that GetSprite searches by name when Refresh swaps the open-button image.
	/// </summary>
	public Sprite[] icon;

	private GameObject backBtn;

	private GameObject OpenFree;

	private Image FreeOpenKeyUI;
	private GameObject FreeKeyCount;

	private GameObject OpenMecha;

	private Image MechaOpenKeyUI;
	private GameObject MechaKeyCount;
	private Text timeText;
	private Text mechaTimeText;
	private Text lastMechaOpenCount;
	private Text lastFreeOpenCount;
	/// <summary>
	/// GetKey is the first member, so both box states start as GetKey until CheakTimeRefresh or a
	/// countdown changes them.
	/// </summary>
	private enum KeyState
	{
		GetKey,
		OpenKey,
		BuyKey
	}

	/// <summary>
	/// Sums of the FreeBoxProb and MechaBoxProb weights over all props and items, filled by init
	/// and used as the upper bound of the random roll.
	/// </summary>
	private int freePropTotal = 0;
	private int freeItemTotal = 0;
	private int mechaPropTotal = 0;
	private int mechaItemTotal = 0;

	/// <summary>
	/// Static, so any code can ask every open instance to re-evaluate through
	/// DispatchRefreshBoxView.
	/// </summary>
	public static event Action RefreshUI;

	private Animator jinBox;
	private Animator yinBox;

	/// <summary>
	/// Shown while an opening animation plays and hidden 1 s after the reward dialog opens.
	/// </summary>
	private GameObject panel;

	private RaffleBoxManager.KeyState FreeKeyState;
	private RaffleBoxManager.KeyState MechaKeyState;

	/// <summary>
	/// Does nothing when no instance has subscribed, for example when this screen is not open.
	/// </summary>
	public static void DispatchRefreshBoxView()
	{
		if (RefreshUI != null)
		{
			RefreshUI();
		}
	}

	/// <summary>
	/// Caches child objects by path or name, so Start and every handler depend on Awake having
	/// found all of them.
	/// </summary>
	private void Awake()
	{
		OpenFree = transform.FindChild("Left/BackGround/Buy").gameObject;
		OpenMecha = transform.FindChild("Right/BackGround/Buy").gameObject;
		FreeOpenKeyUI = UITools.RecursiveSearch(OpenFree.transform, "OpenKey").GetComponent<Image>();
		MechaOpenKeyUI = UITools.RecursiveSearch(OpenMecha.transform, "OpenKey").GetComponent<Image>();
		FreeKeyCount = UITools.RecursiveSearch(transform, "FreeKey").gameObject;
		MechaKeyCount = UITools.RecursiveSearch(transform, "MechaKey").gameObject;
		backBtn = UITools.RecursiveSearch(transform, "backBtn").gameObject;
		timeText = UITools.RecursiveSearch(transform, "Time").GetComponent<Text>();
		mechaTimeText = UITools.RecursiveSearch(transform, "mechaTime").GetComponent<Text>();
		lastFreeOpenCount = UITools.RecursiveSearch(transform, "LastFreeCount").GetComponent<Text>();
		lastMechaOpenCount = UITools.RecursiveSearch(transform, "LastMechaCount").GetComponent<Text>();
		jinBox = UITools.RecursiveSearch(transform, "jin_box").GetComponent<Animator>();
		yinBox = UITools.RecursiveSearch(transform, "yin_box").GetComponent<Animator>();
		panel = UITools.RecursiveSearch(transform, "Panel").gameObject;
	}

	private void Start()
	{
        LocalModel.Instance.SetUIToScreen(transform.FindChild("Left"), -40f, 0f, 0f);
        LocalModel.Instance.SetUIToScreen(transform.FindChild("Right"), -40f, 0f, 0f);
		Transform navgation = UITools.RecursiveSearch(transform, "Navgation").transform;
		// SetUIToScreen places the two halves first, then they tween to x = -283 and x = 283 over
		// 0.5 s while the navigation bar slides down by 62.
		transform.FindChild("Left").DOLocalMoveX(-283F, 0.5f, false);
		transform.FindChild("Right").DOLocalMoveX(283F, 0.5f, false);
		navgation.DOLocalMoveY(navgation.localPosition.y - 62, 0.5f, false);

		// The handler is subscribed here and removed in OnDestroy, so a destroyed screen is not
		// called by DispatchRefreshBoxView.
		RefreshUI += CheakState;

		init();
	}

	private void OnDestroy()
	{
		RefreshUI -= CheakState;
	}

	/// <summary>
	/// Runs once from Start; the four totals are only added to, so a second call would double them.
	/// int.Parse throws if a weight field is not a number.
	/// </summary>
	private void init()
	{
		foreach (PropDefine prop in ConfigLoader.Config.Prop.Property)
		{
			freePropTotal += int.Parse(prop.FreeBoxProb);
		}
		foreach (ItemDefine item in ConfigLoader.Config.Item.Property)
		{
			freeItemTotal += int.Parse(item.FreeBoxProb);
		}
		foreach (PropDefine prop in ConfigLoader.Config.Prop.Property)
		{
			mechaPropTotal += int.Parse(prop.MechaBoxProb);
		}
		foreach (ItemDefine item in ConfigLoader.Config.Item.Property)
		{
			mechaItemTotal += int.Parse(item.MechaBoxProb);
		}
		// Timers are checked before CheakState so that a box whose timer is still running has left
		// GetKey before its key count is evaluated.
		CheakTimeRefresh();
		CheakState();

		UIEventListenerForUGUI.Get(OpenFree).onClick = OnClickFreeBtn;
		UIEventListenerForUGUI.Get(OpenMecha).onClick = OnClickMechaBtn;
		UIEventListenerForUGUI.Get(backBtn).onClick = OnBackBtn;
		UIEventListenerForUGUI.Get(FreeKeyCount).onClick = OnClickFreeKey;
		UIEventListenerForUGUI.Get(MechaKeyCount).onClick = OnClickMechaKey;
		Refresh();
	}

	/// <summary>
	/// Opens the purchase dialog for item 30001, the free-box key that CheakState and Refresh read.
	/// </summary>
	private void OnClickFreeKey(GameObject go)
	{
		BaseSingleton<UIManager>.Instance.OpenUI("BuyItem", new object[]
		{
			new BuyItem.ToCommitData("30001",BuyItem.DataType.ItemType)
		}, false, false);
	}

	private void OnClickMechaKey(GameObject go)
	{
		BaseSingleton<UIManager>.Instance.OpenUI("BuyItem", new object[]
		{
			new BuyItem.ToCommitData("30002",BuyItem.DataType.ItemType)
		}, false, false);
	}

	private void OnClickFreeBtn(GameObject go)
	{
		// BuyKey opens the purchase dialog, OpenKey spends one key if any daily opens remain, and
		// GetKey takes the timed free opening.
		if (FreeKeyState == KeyState.BuyKey)
		{
			BaseSingleton<UIManager>.Instance.OpenUI("BuyItem", new object[]
			{
				new BuyItem.ToCommitData("30001",BuyItem.DataType.ItemType)
			}, false, false);
			CheakState();
		}
		else if (FreeKeyState == KeyState.OpenKey)
		{
			// A key alone is not enough: FreeBoxOpenCount must be above zero, otherwise only a tip
			// is shown.
			if (BaseSingleton<SaveDataManager>.Instance.Get<int>("FreeBoxOpenCount") > 0)
			{
				yinBox.SetTrigger("opening");
				panel.SetActive(true);
				// The button stops receiving clicks until the reward dialog's okCall turns
				// raycastTarget back on.
				go.transform.GetComponent<Image>().raycastTarget = false;
				BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.OpenBox);
				// Removes one 30001 key, with -1 as the count, and then lowers FreeBoxOpenCount by
				// one.
				BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(30001u, -1));
				string reward = this.FreeBoxProb();
				Debug.Log(reward);
				BaseSingleton<SaveDataManager>.Instance.Save(BaseSingleton<SaveDataManager>.Instance.Get<int>("FreeBoxOpenCount") - 1, "FreeBoxOpenCount");
				StartCoroutine(AnimationFree(reward));
			}
			else
			{
				BaseSingleton<TipController>.Instance.OpenTips(TipController.ImageType.Box, string.Empty);
				Refresh();
			}
		}
		else
		{
			yinBox.SetTrigger("opening");
			panel.SetActive(true);
			go.transform.GetComponent<Image>().raycastTarget = false;
			BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.OpenBox);
			string reward = this.FreeBoxProb();
			StartCoroutine(AnimationFree(reward));
			// The timestamp is stored before CheakTimeRefresh so that the check finds BuykeyTime
			// and starts the countdown.
			string currentTime = DateTime.Now.ToString();
			PlayerPrefs.SetString("BuykeyTime", currentTime);
			CheakTimeRefresh();
			CheakState();
		}
	}

	/// <summary>
	/// Waits 0.7 s for the opening animation and then shows the reward. Unlike AnimationMecha, it
	/// passes a fourth argument, false, to the dialog.
	/// </summary>
	private IEnumerator AnimationFree(string itemData)
	{
		yield return new WaitForSeconds(0.7f);
		BaseSingleton<UIManager>.Instance.OpenUI("RewardDialog", new object[]
		{
			RewardDialogManager.RewardType.Box,
			RewardState.CanGet,
			itemData,
			false
		}, false, false);
		// This assumes OpenUI has made RewardDialog the current UI, so GetCurrentUI returns the
		// dialog just opened.
		RewardDialogManager rDManager = BaseSingleton<UIManager>.Instance.GetCurrentUI().GetComponent<RewardDialogManager>();
		rDManager.okCall = delegate
		{
			yinBox.SetTrigger("close");
			OpenFree.GetComponent<Image>().raycastTarget = true;
			Refresh();
			CheakState();
		};
		// The panel is hidden after 1 s whether or not the player has pressed OK yet.
		yield return new WaitForSeconds(1f);
		panel.SetActive(false);
	}

	/// <summary>
	/// Mirrors OnClickFreeBtn for key 30002, MechaBoxOpenCount, the jin_box animator and the
	/// MechaKeyTime timestamp.
	/// </summary>
	private void OnClickMechaBtn(GameObject go)
	{
		if (MechaKeyState == KeyState.BuyKey)
		{
			BaseSingleton<UIManager>.Instance.OpenUI("BuyItem", new object[]
			{
				new BuyItem.ToCommitData("30002",BuyItem.DataType.ItemType)
			}, false, false);
			CheakState();
		}
		else if (MechaKeyState == KeyState.OpenKey)
		{
			if (BaseSingleton<SaveDataManager>.Instance.Get<int>("MechaBoxOpenCount") > 0)
			{
				jinBox.SetTrigger("opening");
				panel.SetActive(true);
				go.transform.GetComponent<Image>().raycastTarget = false;
				BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(30002u, -1));
				string reward = MechaBoxProb();
				BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.OpenBox);
				BaseSingleton<SaveDataManager>.Instance.Save(BaseSingleton<SaveDataManager>.Instance.Get<int>("MechaBoxOpenCount") - 1, "MechaBoxOpenCount");
				StartCoroutine(AnimationMecha(reward));
			}
			else
			{
				BaseSingleton<TipController>.Instance.OpenTips(TipController.ImageType.Box, string.Empty);
				Refresh();
			}
		}
		else
		{
			jinBox.SetTrigger("opening");
			panel.SetActive(true);
			go.transform.GetComponent<Image>().raycastTarget = false;
			string reward = MechaBoxProb();
			BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.OpenBox);
			StartCoroutine(AnimationMecha(reward));
			string currentTime = DateTime.Now.ToString();
			PlayerPrefs.SetString("MechaKeyTime", currentTime);
			CheakTimeRefresh();
			CheakState();
		}
	}

	private IEnumerator AnimationMecha(string itemData)
	{
		yield return new WaitForSeconds(0.7f);
		BaseSingleton<UIManager>.Instance.OpenUI("RewardDialog", new object[]
		{
			RewardDialogManager.RewardType.Box,
			RewardState.CanGet,
			itemData
		}, false, false);
		RewardDialogManager rDManager = BaseSingleton<UIManager>.Instance.GetCurrentUI().GetComponent<RewardDialogManager>();
		rDManager.okCall = delegate
		{
			jinBox.SetTrigger("close");
			OpenMecha.GetComponent<Image>().raycastTarget = true;
			Refresh();
			CheakState();
		};
		yield return new WaitForSeconds(1f);
		panel.SetActive(false);
	}

	/// <summary>
	/// Re-derives a box's state only when it is not GetKey: with no Freekey or Mechakey PlayerPrefs
	/// entry it saves the key item with count 0 and sets BuyKey, otherwise it chooses OpenKey if at
	/// least one key is held and BuyKey if none is. A GetKey box keeps its state, and only the
	/// zero-count item save applies to it.
	/// </summary>
	private void CheakState()
	{
		if (FreeKeyState != KeyState.GetKey)
		{
			if (PlayerPrefs.HasKey("Freekey") == false)
			{
				BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(30001u, 0));
				FreeKeyState = KeyState.BuyKey;
			}
			else if (BaseSingleton<SaveDataManager>.Instance.GetItemData(30001u).itemCount > 0)
			{
				FreeKeyState = KeyState.OpenKey;
			}
			else
			{
				FreeKeyState = KeyState.BuyKey;
			}
		}
		else if (PlayerPrefs.HasKey("Freekey") == false)
		{
			BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(30001u, 0));
		}

		if (MechaKeyState != KeyState.GetKey)
		{
			if (PlayerPrefs.HasKey("Mechakey") == false)
			{
				BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(30002u, 0));
				MechaKeyState = KeyState.BuyKey;
			}
			else if (BaseSingleton<SaveDataManager>.Instance.GetItemData(30002u).itemCount > 0)
			{
				MechaKeyState = KeyState.OpenKey;
			}
			else
			{
				MechaKeyState = KeyState.BuyKey;
			}
		}
		else if (PlayerPrefs.HasKey("Mechakey") == false)
		{
			BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(30002u, 0));
		}
		Refresh();
	}

	/// <summary>
	/// Does nothing for a box that has no stored timestamp, so that box keeps its default GetKey
	/// state.
	/// </summary>
	private void CheakTimeRefresh()
	{
		if (PlayerPrefs.HasKey("BuykeyTime"))
		{
			// The callback that clears the text makes the free box claimable. The other callback
			// sets BuyKey and starts a countdown from the TimeData it receives, and only the free
			// box dispatches the global open-time update.
			BaseSingleton<TimeController>.Instance.CheckTime(TimeController.TimeType.BoxTime, delegate (TimeController.TimeData timer)
			{
				timeText.text = string.Empty;
				FreeKeyState = KeyState.GetKey;
			}, delegate (TimeController.TimeData timer)
			{
				FreeKeyState = KeyState.BuyKey;
				GlobalEvent.DispatchUpdateBoxOpenTimeUI();
				StartCoroutine(RefreshTimeText(timer, timeText, true));
			}, null);
		}

		if (PlayerPrefs.HasKey("MechaKeyTime"))
		{
			BaseSingleton<TimeController>.Instance.CheckTime(TimeController.TimeType.MechaBoxTime, delegate (TimeController.TimeData timer)
			{
				mechaTimeText.text = string.Empty;
				MechaKeyState = KeyState.GetKey;
			}, delegate (TimeController.TimeData timer)
			{
				MechaKeyState = KeyState.BuyKey;
				StartCoroutine(RefreshTimeText(timer, mechaTimeText, false));
			}, null);
		}

	}

	/// <summary>
	/// Counts down the configured box time minus the elapsed time in timer.timeDur, updating the
	/// text once per frame until it reaches zero.
	/// </summary>
	private IEnumerator RefreshTimeText(TimeController.TimeData timer, Text text, bool isFreeBox)
	{
		double totalTime = timer.timeDur.TotalSeconds;
		if (isFreeBox)
		{
			// Example: FreeBoxTime 600 with 120 s elapsed leaves 480 s. If the elapsed time
			// already exceeds the configured time, the first pass ends the countdown.
			totalTime = ConfigLoader.Config.GameConfig.Property[0].FreeBoxTime - totalTime;
		}
		else
		{
			totalTime = ConfigLoader.Config.GameConfig.Property[0].MechaBoxTime - totalTime;
		}
		float lastTime = Time.realtimeSinceStartup;
		TimeSpan nowTime = new TimeSpan(0, 0, 0, 0, 0);
		// Uses realtimeSinceStartup deltas rather than Time.deltaTime, so the countdown keeps real
		// time even if timeScale changes.
		while (true)
		{
			float deltaTime = Time.realtimeSinceStartup - lastTime;
			lastTime = Time.realtimeSinceStartup;

			totalTime -= deltaTime;

			// Example: 3725.4 s gives 3725400 ms, which shows as 01:02:05. Hours excludes whole
			// days.
			nowTime = new TimeSpan(0, 0, 0, 0, (int)(totalTime * 1000));

			string hours = nowTime.Hours.ToString().PadLeft(2, '0');
			string min = nowTime.Minutes.ToString().PadLeft(2, '0');
			string sec = nowTime.Seconds.ToString().PadLeft(2, '0');
			// The free box shows only minutes and seconds, so any hours in its remaining time are
			// not displayed. The mecha box shows hours as well.
			if (isFreeBox)
			{
				text.text = "还有 " + min + ":" + sec + " 可以获得一次免费开启宝箱的机会";
			}
			else
			{
				text.text = "还有 " + hours + ":" + min + ":" + sec + " 可以获得一次免费开启宝箱的机会";
			}
			// At zero the text is cleared and the box becomes GetKey, and CheakState then leaves
			// that state alone and redraws.
			if (totalTime <= 0)
			{
				text.text = string.Empty;
				if (isFreeBox)
				{
					FreeKeyState = KeyState.GetKey;
				}
				else
				{
					MechaKeyState = KeyState.GetKey;
				}
				CheakState();
				break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Redraws both boxes from their current states, the key counts and the remaining opens. It is
	/// called after every state change.
	/// </summary>
	private void Refresh()
	{
		// The CloudOpen trigger is cleared before the CloudOpen bool is set, so only the bool
		// decides the cloud animation.
		yinBox.ResetTrigger("CloudOpen");
		jinBox.ResetTrigger("CloudOpen");

		if (FreeKeyState == KeyState.BuyKey)
		{
			FreeOpenKeyUI.sprite = GetSprite("LJKQ");
			FreeOpenKeyUI.transform.parent.FindChild("key").gameObject.SetActive(false);
			yinBox.SetBool("CloudOpen",false);
		}
		else if(FreeKeyState == KeyState.OpenKey)
		{
			FreeOpenKeyUI.sprite = GetSprite("LJKQ");
			FreeOpenKeyUI.transform.parent.FindChild("key").gameObject.SetActive(true);
			yinBox.SetBool("CloudOpen",true);
		}
		else
		{
			FreeOpenKeyUI.sprite = GetSprite("lingqu");
			yinBox.SetBool("CloudOpen",true);
		}

		// An OpenKey box with no opens left is tinted black, while every other case is drawn
		// white.
		if (BaseSingleton<SaveDataManager>.Instance.Get<int>("FreeBoxOpenCount") <= 0 && FreeKeyState == KeyState.OpenKey)
		{
			FreeOpenKeyUI.color = Color.black;
			OpenFree.GetComponent<Image>().color = Color.black;
		}
		else
		{
			FreeOpenKeyUI.color = Color.white;
			OpenFree.GetComponent<Image>().color = Color.white;
		}
		FreeOpenKeyUI.SetNativeSize();
		FreeKeyCount.transform.FindChild("Text").GetComponent<Text>().text = "X" + BaseSingleton<SaveDataManager>.Instance.GetItemData(30001u).itemCount;
		lastFreeOpenCount.text = BaseSingleton<SaveDataManager>.Instance.Get<int>("FreeBoxOpenCount").ToString();
		// These three checks are separate ifs rather than else-ifs, but KeyState has just three
		// values, so exactly one of them matches.
		if (MechaKeyState == KeyState.BuyKey)
		{
			MechaOpenKeyUI.sprite = GetSprite("LJKQ");
			MechaOpenKeyUI.transform.parent.FindChild("key").gameObject.SetActive(false);
			jinBox.SetBool("CloudOpen",false);
		}

		if (MechaKeyState == KeyState.OpenKey)
		{
			MechaOpenKeyUI.sprite = GetSprite("LJKQ");
			MechaOpenKeyUI.transform.parent.FindChild("key").gameObject.SetActive(true);
			jinBox.SetBool("CloudOpen",true);
		}

		if (MechaKeyState == KeyState.GetKey)
		{
			MechaOpenKeyUI.sprite = GetSprite("lingqu");
			jinBox.SetBool("CloudOpen",true);
		}

		MechaOpenKeyUI.SetNativeSize();
		MechaKeyCount.transform.FindChild("Text").GetComponent<Text>().text = "X" + BaseSingleton<SaveDataManager>.Instance.GetItemData(30002u).itemCount;
		if (BaseSingleton<SaveDataManager>.Instance.Get<int>("MechaBoxOpenCount") <= 0 && MechaKeyState == KeyState.OpenKey)
		{
			MechaOpenKeyUI.color = Color.black;
			OpenMecha.GetComponent<Image>().color = Color.black;
		}
		else
		{
			MechaOpenKeyUI.color = Color.white;
			OpenMecha.GetComponent<Image>().color = Color.white;
		}
		lastMechaOpenCount.text = BaseSingleton<SaveDataManager>.Instance.Get<int>("MechaBoxOpenCount").ToString();
	}

	private void OnBackBtn(GameObject go)
	{
		BaseSingleton<UIManager>.Instance.CloseUI();
	}

	/// <summary>
	/// Rolls once (r = 1) over the combined free weights, walking items first and then props.
	/// Example: item weights 10 and 20 with one prop of weight 30 give a total of 60; a roll of 25
	/// becomes 15 after the first item, which is below 20, so the second item wins; a roll of 45
	/// reaches the prop with 15 left.
	/// </summary>
	private string FreeBoxProb()
	{
		string str = string.Empty;
		int r = 1;
		for (int k = 0; k < r; k++)
		{
			// Random.value can be 1, which makes rnd equal the total, and then no weight matches.
			int rnd = (int)(UnityEngine.Random.value * ((freePropTotal + freeItemTotal)));
			bool found = false;
			foreach (ItemDefine item in ConfigLoader.Config.Item.Property)
			{
				if (rnd < int.Parse(item.FreeBoxProb))
				{
					str = MergeItem(str, item.ID, item.FreeBoxProbNum);
					found = true;
					break;
				}
				rnd -= int.Parse(item.FreeBoxProb);
			}
			if (!found)
			{
				foreach (PropDefine prop in ConfigLoader.Config.Prop.Property)
				{
					if (rnd < int.Parse(prop.FreeBoxProb))
					{
						str = MergeItem(str, prop.ID, prop.FreeBoxProbNum);
						found = true;
						break;
					}
					rnd -= int.Parse(prop.FreeBoxProb);
				}
			}
			// When nothing matched, the last prop in the config is used as the reward.
			if (!found)
			{
				PropDefine prop1 = ConfigLoader.Config.Prop.Property[ConfigLoader.Config.Prop.Property.Count - 1];
				str = MergeItem(str, prop1.ID, prop1.FreeBoxProbNum);
			}
		}

		return str;
	}

	private string MechaBoxProb()
	{
		string str = string.Empty;
		int r = 1;
		for (int k = 0; k < r; k++)
		{
			// The same walk as FreeBoxProb but over the MechaBoxProb weights, which init sums into
			// mechaPropTotal and mechaItemTotal.
			int rnd = (int)(UnityEngine.Random.value * ((mechaPropTotal + mechaItemTotal)));
			bool found = false;
			foreach (ItemDefine item in ConfigLoader.Config.Item.Property)
			{
				if (rnd < int.Parse(item.MechaBoxProb))
				{
					str = MergeItem(str, item.ID, item.MechaBoxProbNum);
					found = true;
					break;
				}
				rnd -= int.Parse(item.MechaBoxProb);
			}
			if (!found)
			{
				foreach (PropDefine prop in ConfigLoader.Config.Prop.Property)
				{
					if (rnd < int.Parse(prop.MechaBoxProb))
					{
						str = MergeItem(str, prop.ID, prop.MechaBoxProbNum);
						found = true;
						break;
					}
					rnd -= int.Parse(prop.MechaBoxProb);
				}
			}

			if (!found)
			{
				PropDefine prop1 = ConfigLoader.Config.Prop.Property[ConfigLoader.Config.Prop.Property.Count - 1];
				str = MergeItem(str, prop1.ID, prop1.MechaBoxProbNum);
			}
		}

		return str;
	}

	/// <summary>
	/// Adds count to ID in a string of ID/count pairs joined by a pipe character, or appends a new
	/// pair. Example: "101/2|205/1" with ID 205 and count "3" gives "101/2|205/4".
	/// </summary>
	private string MergeItem(string itemData, uint ID, string count)
	{
		bool merged = false;
		string mergedItemDataStr = string.Empty;
		// Splitting an empty string gives one empty entry, which matches no ID and adds nothing,
		// so the result is just "ID/count".
		string[] args = itemData.Split('|');
		for (int i = 0; i < args.Length; i++)
		{
			string[] arg2 = args[i].Split('/');
			if (arg2[0] == ID.ToString())
			{
				arg2[1] = (int.Parse(arg2[1]) + int.Parse(count)).ToString();
				args[i] = arg2[0] + "/" + arg2[1];
				merged = true;
			}
			if (i != 0)
			{
				mergedItemDataStr += "|";
			}
			mergedItemDataStr += args[i];
		}

		// The pipe is added only when earlier pairs exist, so the result never starts with a
		// separator.
		if (merged == false)
		{
			if (mergedItemDataStr != string.Empty)
			{
				mergedItemDataStr += "|";
			}
			mergedItemDataStr = mergedItemDataStr + ID + "/" + count;
		}

		return mergedItemDataStr;
	}

	/// <summary>
	/// A linear search by sprite name. It returns null when no sprite matches, and the Image is
	/// then set to no sprite.
	/// </summary>
	public Sprite GetSprite(string iconName)
	{
		foreach (Sprite sp in icon)
		{
			if (sp.name == iconName)
			{
				return sp;
			}
		}
		return null;
	}
}
