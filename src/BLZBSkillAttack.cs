/*
 * Damages creeps that enter this trigger, using the SkillData of the BaseSkill on the parent, read
 * once in Start. Each hit marks the creep as attacked by a mecha. When IsAttackObstacle is false,
 * creeps whose Mode child is on the Obstacle layer take no damage.
 */
using TDTK;
using UnityEngine;
using gamedef;

public class BLZBSkillAttack : MonoBehaviour
{
    BaseSkill.SkillData data;
    // Use this for initialization
    void Start()
    {
        // Needs a BaseSkill on the parent, or this throws before any trigger can fire.
        data = transform.parent.GetComponent<BaseSkill>().data;
    }

    void OnTriggerEnter(Collider other)
    {
        if (LayerMask.LayerToName(other.gameObject.layer) == "Creep" || LayerMask.LayerToName(other.gameObject.layer) == "Creep_Flying")
        {
            if (data.IsAttackObstacle)
            {
                UnitCreep creep = other.GetComponent<UnitCreep>();
                if (!creep.isBeAttackByMecha)
                    creep.isBeAttackByMecha = true;
                creep.ApplyDamage(data.ATK);
            }
            else if (LayerMask.LayerToName(other.gameObject.transform.FindChild("Mode").gameObject.layer) != "Obstacle")
            {
                UnitCreep creep = other.GetComponent<UnitCreep>();
                if (!creep.isBeAttackByMecha)
                    creep.isBeAttackByMecha = true;
                creep.ApplyDamage(data.ATK);
            }
        }
    }
}
