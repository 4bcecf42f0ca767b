/*
 * Runs a timed area-damage skill for a player. Start copies radius, cooldown, duration, damage and
 * the obstacle flag from the skill linked to the selected mecha, and picks an animator. UseSkill
 * works only when the skill is not cooling down and the player is alive. After a 0.6-second delay
 * it starts the animation, sound and effect, and damages creeps in range until SkillTime runs out;
 * then CloseSkill undoes the effect, the animation and the player's skill flag.
 */
using UnityEngine;
using System.Collections;
using TDTK;

public class MTZBSkill : BaseSkill {

	Animator anim;
	GameObject effect;
	PlayerController player;
	void Awake()
	{
		effect = transform.FindChild("Effect").GetChild(0).gameObject;
	}
	// Use this for initialization
	void Start () {
		InitData();
		if (LocalModel.Instance.MorePlayer)
		{
			anim = GetPlayerAnimator();
		}
		else
		{
			anim = BaseSingleton<PlayerController>.Instance.anim;
		}
		// UseSkill reads player, so Start must run before the skill is used.
		player= transform.parent.GetComponent<PlayerController>();
	}
	/// <summary>
	/// 初始化技能数据
	/// </summary>
	void InitData()
	{
		uint skillID=MechaConfigHelper.Instance.Get(LocalModel.Instance.SelectMechaID).LinkSkillID;
		gamedef.SkillDefine define = SkillConfigHelper.Instance.Get( skillID);
		data.Radius = define.Radius;
		data.CoolingTime = define.CoolingTime;
		data.SkillTime = define.SkillTime;
		data.ATK = define.ATK;
		data.IconName = define.IconName;
		data.NameIcon = define.NameIcon;
		data.IsAttackObstacle = define.IsAttackObstacle;
	}
	public override void UseSkill()
	{
		if (!isCooling&&!player.isDie)
		{
			coolingCoroutine = StartCoroutine(CoolingTime());
			BaseSingleton<BattleUIHUD>.Instance.PlaySkillPreview(data,()=>{
				effect.SetActive(true);
			});
			player.IsSkill = true;
			StartCoroutine(UseSkillTimer());
		}
	}
	IEnumerator UseSkillTimer()
	{
		yield return new WaitForSeconds(0.6f);
		anim.SetBool("Skill", true);
		// The sound is looked up by name as "_" plus NameIcon in upper case, so "abc" becomes
		// "_ABC"; Enum.Parse throws if no such member exists.
		BaseSingleton<AudioManager>.Instance.PlayOneKeyShot((AudioManager.Type)System.Enum.Parse(typeof(AudioManager.Type), "_" + data.NameIcon.ToUpper()));
		effect.SetActive(true);
		Coroutine checkEnemy=StartCoroutine(CheckEnemy());
		yield return new WaitForSeconds(data.SkillTime);
		StopCoroutine(checkEnemy);
		CloseSkill();
	}
	/// <summary>
	/// 检测敌人
	/// </summary>
	/// <returns></returns>
	IEnumerator CheckEnemy()
	{
		float timer = 0;
		// Each pass adds only one frame's deltaTime but then waits a full second, so this
		// coroutine is ended by UseSkillTimer after SkillTime. Damage lands roughly once per
		// second until then.
		while (timer < data.SkillTime)
		{
			timer += Time.deltaTime;
			Collider[] cols = Physics.OverlapSphere(transform.position, data.Radius, 1 << LayerMask.NameToLayer("Creep"));
			foreach (Collider item in cols)
			{
				if (data.IsAttackObstacle)
				{
					UnitCreep c = item.GetComponent<UnitCreep>();
					c.ApplyDamage(data.ATK);
				}
				else
				{
					// When obstacles are excluded, a creep is skipped if its "Mode" child is on
					// the Obstacle layer.
					if (LayerMask.LayerToName(item.transform.FindChild("Mode").gameObject.layer) != "Obstacle")
					{
						UnitCreep c = item.GetComponent<UnitCreep>();
						c.ApplyDamage(data.ATK);
					}
				}
			}
			yield return new WaitForSeconds(1);
		}
	}
	public void CloseSkill()
	{
		effect.SetActive(false);
		anim.SetBool("Skill", false);
		player.IsSkill = false;
	}
}
