/*
 * Implements a map-targeted area skill. UseSkill shows a placement preview, and the preview's
 * callback starts CheckSkill. CheckSkill waits each frame until the shared
 * LocalModel.isUseMapSkill flag is clear, then sets it and raycasts from the mouse to a point. On
 * a hit, Attack damages creeps in range on a fixed interval while TimerCountdown times the skill.
 * When time runs out, the countdown clears the flag, which ends Attack's loop, and stops the
 * poller; start, loop and end effects are switched on and off in stages.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TDTK;
using DG.Tweening;

using Random = UnityEngine.Random;

public class HQSkill : BaseSkill
{
	private GameObject startEff;

	private GameObject loopEff;

	private GameObject endEff;

	private Ray ray;

	private RaycastHit hit;
	private GameObject skillMask;
	private PlayerController player;

	private Coroutine checkSkillCoroutine;
	private void Awake()
	{
		startEff = transform.FindChild("Effect/Start").gameObject;
		loopEff = transform.FindChild("Effect/Loop").gameObject;
		endEff = transform.FindChild("Effect/End").gameObject;
		skillMask = transform.parent.FindChild("SkillMask").gameObject;
		Vector3 pos = skillMask.transform.position;
		// Lifts the mask to 0.1 above the player's height.
		pos.y = BaseSingleton<PlayerController>.Instance.transform.position.y + 0.1f;
		skillMask.transform.position = pos;
		// Gives the collider a size of (1, 0.1, 1), a thin slab.
		skillMask.GetComponent<BoxCollider>().size = Vector3.one - Vector3.up * .9f;
	}

	private void InitData()
	{
		uint id = LocalModel.Instance.MapSkillID;
		gamedef.SkillDefine def = SkillConfigHelper.Instance.Get(id);
		data.IsAttackObstacle = def.IsAttackObstacle;
		data.Radius = def.Radius;
		data.ATK = def.ATK;
		data.CoolingTime = def.CoolingTime;
		data.IconName = def.IconName;
		data.SkillTime = def.SkillTime;
		// Values is parsed as one float and used in Attack as the seconds between damage ticks;
		// text that is not a plain number makes float.Parse throw.
		data.value = new float[] {
			float.Parse(def.Values)
		};
	}

	private void Start()
	{
		InitData();
		base.Start();
	}

	IEnumerator Attack(Vector3 pos)
	{
		// The countdown starts before the half-second delay, so the skill's duration includes that
		// delay.
		StartCoroutine(TimerCountdown());
		yield return new WaitForSeconds(0.5f);
		loopEff.SetActive(true);
		while (LocalModel.Instance.isUseMapSkill)
		{
			Collider[] cols = Physics.OverlapSphere(pos, data.Radius);
			foreach (var item in cols)
			{
				if (item == null)
					continue;
				if (LayerMask.LayerToName(item.gameObject.layer) == "Creep" || LayerMask.LayerToName(item.gameObject.layer) == "Creep_Flying")
				{
					UnitCreep creep = item.GetComponent<UnitCreep>();
					// Only negative HP is skipped; a creep at exactly 0 HP is still damaged.
					if (creep.HP < 0)
					{
						continue;
					}
					if (!data.IsAttackObstacle)
					{
						// When obstacles are not attackable, creeps whose "Mode" child is on the
						// Obstacle layer are spared.
						if (LayerMask.LayerToName(item.transform.FindChild("Mode").gameObject.layer) != "Obstacle")
						{
							creep.ApplyDamage(data.ATK);
						}
					}
					else
					{
						creep.ApplyDamage(data.ATK);
					}

				}
			}
			// For example, Values "0.5" gives one tick every 0.5 s; the flag is checked only after
			// each wait.
			yield return new WaitForSeconds(data.value[0]);
		}
	}

	/// <summary>
	/// 地图技能持续时间倒计时
	/// </summary>
	/// <returns></returns>
	IEnumerator TimerCountdown()
	{
		float timer = 0;
		while (timer < data.SkillTime)
		{
			timer += Time.deltaTime;
			yield return new WaitForFixedUpdate();
			// With SkillTime 10, the end effect appears once timer reaches 8.5.
			if (timer >= data.SkillTime - 1.5f)
			{
				endEff.SetActive(true);
			}
		}
		startEff.GetComponent<ParticleSystem>().Stop();
		loopEff.GetComponent<ParticleSystem>().Stop();
		LocalModel.Instance.isUseMapSkill = false;
		StopCoroutine(checkSkillCoroutine);
		// The two-second wait comes before the effect objects are hidden.
		yield return new WaitForSeconds(2);
		startEff.SetActive(false);
		loopEff.SetActive(false);
		endEff.SetActive(false);
	}

	public override void UseSkill()
	{
		if (!isCooling)
		{
			BaseSingleton<PlayerController>.Instance.IsSkill = true;
			BaseSingleton<BattleUIHUD>.Instance.SkillMaskPreview(data, () =>
			 {
				 BaseSingleton<PlayerController>.Instance.IsSkill = false;
				 // The handle is kept so TimerCountdown or a missed raycast can stop this poller.
				 checkSkillCoroutine = StartCoroutine(CheckSkill());
				 LocalModel.Instance.ResetView();
			 }, true);
			skillMask.SetActive(true);
		}

	}

	IEnumerator CheckSkill()
	{
		while (true)
		{
			if (!LocalModel.Instance.isUseMapSkill)
			{
				// The flag is set before the raycast. A cast with no hit still plays its sound, and
				// clears the flag and stops this poller, so the skill can be cast again.
				LocalModel.Instance.isUseMapSkill = true;
				ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				if (Physics.Raycast(ray, out hit))
				{
					skillMask.SetActive(false);
					Vector3 pos = new Vector3(hit.point.x, hit.point.y, hit.point.z);
					transform.position = pos;
					startEff.SetActive(true);
					BaseSingleton<BattleUIHUD>.Instance.canvasMain.blocksRaycasts = true;
					StartCoroutine(Attack(pos));
				}
				else
				{
					LocalModel.Instance.isUseMapSkill = false;
					StopCoroutine(checkSkillCoroutine);
				}
				// The sound type comes from the upper-cased icon name; Enum.Parse throws if no
				// member matches.
				BaseSingleton<AudioManager>.Instance.PlayOneKeyShot((AudioManager.Type)System.Enum.Parse(typeof(AudioManager.Type), data.IconName.ToUpper()));

			}
			yield return null;
		}
	}
}
