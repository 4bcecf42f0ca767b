/*
 * Grants a fixed resource amount for each qualifying creep death while the skill is open. Awake
 * reads the amount from the equipped support mecha's skill Values, which must be a single number.
 * CreepDie adds it only for units that are not on the Obstacle layer and that a mecha hit.
 */
using System.Collections.Generic;
using UnityEngine;
using TDTK;

public class PowerAddSkill : BaseSkill {
    private GameObject effect;

    private void Awake() {
        InitData();
        effect = transform.FindChild("Effect").gameObject;
    }

    private void Start() {

    }

    void InitData() {
        uint LinkSupportSkillID = MechaConfigHelper.Instance.Get(LocalModel.Instance.EquipSupportMechaID).LinkSupportSkillID;
        gamedef.SkillDefine def = SkillConfigHelper.Instance.Get(LinkSupportSkillID);
        data.value = new float[] { float.Parse(def.Values) };
    }

    private void OnEnable() {
        GlobalEvent.CreepDie += CreepDie;
    }

    private void OnDisable() {
        GlobalEvent.CreepDie -= CreepDie;
    }

    private void CreepDie(Unit obj) {
        if (LayerMask.LayerToName(obj.transform.FindChild("Mode").gameObject.layer) != "Obstacle") {
            if (obj.isBeAttackByMecha == true && !isClosed) {
                List<int> tmp = new List<int>();
                // The amount is truncated to an int, so "10.7" gives 10.
                tmp.Add((int)data.value[0]);
                ResourceManager.GainResource(tmp);
            }
        }
    }

    public override void CloseSkill(bool isClose) {
        isClosed = isClose;
        effect.SetActive(!isClose);
    }
}
