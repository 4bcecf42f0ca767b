/*
 * Sets up and refreshes one button on a level-select screen, using the GameObject's name, parsed
 * as a uint, as the level id. Init spawns a boss or normal icon template from the pool once and
 * caches its background image and star container. Show calls Init, then reads save data for the
 * current difficulty. It uses that data to tint the background and stars, rewire the Toggle
 * handler, add a boss model for boss levels, and turn on a highlight effect. Selecting a level
 * that has a save record stores its id in LocalModel and opens the deployment UI.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
public class LevelSelect : MonoBehaviour {

	private Image bgIcon;
	private Transform star;
	private Tween tween;
	private GameObject boss;
	private Vector3 orgion;
	private Transform childModel;
	private gamedef.LevelDefine level;

	void Init(){
		// Once childModel exists, Init does nothing, so repeated Show calls reuse the template
		// that was already spawned.
		if (childModel != null)
			return;
		// uint.Parse throws a FormatException if the object's name is not a plain unsigned number.
		level = LevelConfigHelper.Instance.Get(uint.Parse(gameObject.name));
		if (level == null)
			return;
		if(level.IsBoss)
			childModel = GameObjectPool.CreateObject("LevelMode", "LevelBoss", "UI").transform;
		else
			childModel = GameObjectPool.CreateObject("LevelMode", "LevelNormal", "UI").transform;
		UITools.AddChild(childModel.gameObject, transform,1f);
		bgIcon = UITools.RecursiveSearch(childModel, "BG").GetComponent<Image>();
		star = UITools.RecursiveSearch(childModel, "Star");
		// The star container's starting position is kept so that Show can reset to it before
		// adding the boss offset, which stops the offset from adding up over repeated calls.
		orgion = star.localPosition;
	}
	public void Show() {
		Init();
		UITools.RecursiveSearch(transform, "eff_guanqia_light").gameObject.SetActive(false);
		// A null result means there is no save record for this level at the current difficulty.
		SaveDataManager.LevelData levelData=BaseSingleton<SaveDataManager>.Instance.GetLevelData(uint.Parse(gameObject.name),LocalModel.Instance.DifficultyModeType);
		int count = 0;
		if (levelData == null)
		{
			bgIcon.raycastTarget = false;
			bgIcon.color = Color.black;
			GetComponent<Toggle>().enabled = true;
			for(int i=0;i<star.childCount;i++)
			{
				star.GetChild(i).GetComponent<Image>().color = Color.black;
			}
			GetComponent<Toggle>().onValueChanged.RemoveAllListeners();
			// Removing all listeners first keeps repeated Show calls from stacking handlers; here
			// a tap only opens a tip and plays a sound.
			GetComponent<Toggle>().onValueChanged.AddListener((p)=>{if(p){BaseSingleton<TipController>.Instance.OpenTips(TipController.ImageType.Level, string.Empty);
					BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.hasBuy);}});
			
		}
		else
		{
			if(levelData.data[(int)SaveDataManager.LevelData.DataEnum.LockState]==0){
				//关卡开启了
				bgIcon.raycastTarget = false;
				bgIcon.color = Color.black;
				for(int i=0;i<star.childCount;i++)
				{
					star.GetChild(i).GetComponent<Image>().color = Color.black;
				}
				GetComponent<Toggle>().enabled = true;
				GetComponent<Toggle>().onValueChanged.RemoveAllListeners();
				GetComponent<Toggle>().onValueChanged.AddListener((p)=>{if(p){BaseSingleton<TipController>.Instance.OpenTips(TipController.ImageType.Level, string.Empty);
						BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.hasBuy);}});
				
			}else{
				//关卡通关了
				bgIcon.raycastTarget = true;
				bgIcon.color = Color.white;
				// Every star is blacked out first, then the first StarCount stars are turned
				// white; for example, three stars with StarCount 2 leave stars 0 and 1 white and
				// star 2 black.
				for(int i=0;i<star.childCount;i++)
				{
					star.GetChild(i).GetComponent<Image>().color = Color.black;
				}
				
				count=levelData.data[(int)SaveDataManager.LevelData.DataEnum.StarCount];
				for(int i=0;i<count;i++)
				{
					star.GetChild(i).GetComponent<Image>().color = Color.white;
				}
			}
			GetComponent<Toggle>().enabled = true;
			// Because this clears the handler added in the LockState branch, a toggle with any
			// save record ends up calling only OnSelectLevel.
			GetComponent<Toggle>().onValueChanged.RemoveAllListeners();
			GetComponent<Toggle>().onValueChanged.AddListener((p)=>{if(p)
					OnSelectLevel(gameObject);});
			
		}
		gamedef.LevelDefine level= LevelConfigHelper.Instance.Get(uint.Parse(gameObject.name));
		if (level == null)
			return;
		if (level.IsBoss)
		{
			if (boss == null)
			{
				boss = GameObjectPool.CreateObject("Boss", level.BossRes, "UI/Boss");
				UITools.AddChild(boss, transform, 30);
				boss.transform.localRotation = Quaternion.AngleAxis(180, Vector3.up);
				boss.transform.localPosition = new Vector3(0, 20, -80);
			}
			star.localPosition=orgion;
			// count is above zero only for a cleared level with at least one star. That sets the
			// boss animator's IsSuccess flag and raises the stars 30 units above their saved
			// origin; otherwise the stars are hidden.
			if(count>0){
				boss.GetComponentInChildren<Animator>().SetBool("IsSuccess", true);
				star.localPosition += new Vector3(0, 30, 0);
				star.gameObject.SetActive(true);
			}else{
				boss.GetComponentInChildren<Animator>().SetBool("IsSuccess", false);
				star.gameObject.SetActive(false);
			}
		}
		//判断当前是否是最上一级关卡
		if (BaseSingleton<SaveDataManager>.Instance.GetLockLevel(LocalModel.Instance.DifficultyModeType).ToString() == name)
		{
			UITools.RecursiveSearch(transform, "eff_guanqia_light").gameObject.SetActive(true);
		}
	}
	/// <summary>
	/// Writes the chosen id and the levelIN type to LocalModel, passes this transform to
	/// LevelModeController, then opens MechaDeploy and activates maxBan.
	/// </summary>
	void OnSelectLevel(GameObject go)
	{
		LocalModel.Instance.LevelID = uint.Parse(go.name);
		LocalModel.Instance.levelType = LocalModel.LevelType.levelIN;
		BaseSingleton<LevelModeController>.Instance.OnSelectLevel(transform);
		Debug.Log("选中关卡:" + go.name);
		BaseSingleton<UIManager>.Instance.OpenUI("MechaDeploy",null, false, false);
		BaseSingleton<LevelModeController>.Instance.maxBan.SetActive(true);
	}

}
