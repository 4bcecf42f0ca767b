/*
 * A map skill that strikes an area chosen with the mouse. Its stats come from the skill definition
 * for MapSkillID. UseSkill shows the preview and the targeting mask, and its callback raises the
 * shared isUseMapSkill flag. The next Update consumes that flag to raycast the click, play the
 * effect there and, after a short delay, damage creeps in range.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using gamedef;
using UnityEngine;

public class LTSDSkill : BaseSkill {
	
	private ParticleSystem effect;

	private Ray ray;
	private RaycastHit hit;

	private GameObject skillMask;

	void Awake() {
		effect = transform.FindChild("Effect").GetComponent<ParticleSystem>();
		skillMask = transform.parent.FindChild("SkillMask").gameObject;

		Vector3 pos = skillMask.transform.position;
		pos.y = BaseSingleton<PlayerController>.Instance.transform.position.y + 0.1f;
		skillMask.transform.position = pos;

		// Shrinks the mask's box to a 1 by 0.1 by 1 slab, placed just above the player's height.
		skillMask.GetComponent<BoxCollider>().size = Vector3.one - Vector3.up * 0.9F;
	}

	void InitData() {
		uint skillID = LocalModel.Instance.MapSkillID;
		SkillDefine skillDefine = SkillConfigHelper.Instance.Get(skillID);

		data.IsAttackObstacle = skillDefine.IsAttackObstacle;
		data.Radius = skillDefine.Radius;
		data.ATK = skillDefine.ATK;
		data.IconName = skillDefine.IconName;
		data.CoolingTime = skillDefine.CoolingTime;
	}
	
	void Start () {
		
		// InitData runs before base.Start, so data already holds the configured stats by then.
		InitData();
		
		base.Start();
	}
	
	// Update is called once per frame
	void Update () {
		base.Update();
		if (LocalModel.Instance.isUseMapSkill) {
			LocalModel.Instance.isUseMapSkill = false;
			ray = Camera.main.ScreenPointToRay(Input.mousePosition);

			if (Physics.Raycast(ray, out hit)) {
				skillMask.SetActive(false);
				
				Vector3 pos = new Vector3(hit.point.x, hit.point.y, hit.point.z);
				transform.position = pos;
				effect.Play();

				BaseSingleton<BattleUIHUD>.Instance.canvasMain.blocksRaycasts = true;

				StartCoroutine(Attack(pos));
			}
			// The sound plays even when the ray hits nothing. Its type is the icon name in upper
			// case, and Enum.Parse throws if no AudioManager.Type member matches.
			BaseSingleton<AudioManager>.Instance.PlayOneKeyShot((AudioManager.Type)Enum.Parse(typeof(AudioManager.Type), data.IconName.ToUpper()));
		}
	}

	IEnumerator Attack(Vector3 pos) {
		yield return new WaitForSeconds(0.2F);
		Collider[] cols = Physics.OverlapSphere(pos, data.Radius); //检测在碰撞体的范围内的怪物,如果用2d物理引擎则使用Physics2d.OverlapCircleAll
		foreach (Collider item  in cols) {
			
			if (item == null)
				continue;
			
			if (LayerMask.LayerToName(item.gameObject.layer) == "Creep" || LayerMask.LayerToName(item.gameObject.layer) == "Creep_Flying") {
				
				TDTK.UnitCreep creep = item.GetComponent<TDTK.UnitCreep>();
				// Without IsAttackObstacle, creeps whose Mode child is on the Obstacle layer take
				// no damage; with it, every creep in the sphere is hit.
				if (!data.IsAttackObstacle) {
					if (LayerMask.LayerToName(item.transform.FindChild("Mode").gameObject.layer) != "Obstacle") {
						creep.ApplyDamage(data.ATK);
					}
				}
				else {
					creep.ApplyDamage(data.ATK);
				}
			}
		}
		yield return new WaitForSeconds(1.5F);
		// The skill object returns to its parent's origin 1.7 s after the strike began.
		transform.localPosition = Vector3.zero;
	}

	//使用技能
	public override void UseSkill() {
		BaseSingleton<PlayerController>.Instance.IsSkill = true;
		BaseSingleton<BattleUIHUD>.Instance.SkillMaskPreview(data, () => {
			LocalModel.Instance.isUseMapSkill = true;
			BaseSingleton<PlayerController>.Instance.IsSkill = false;
			LocalModel.Instance.ResetView();
		}, true);
		skillMask.SetActive(true);
	}
}
