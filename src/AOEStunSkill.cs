/*
 * Gives creeps around this object a chance to be stunned, pulsing every 2 seconds. Awake reads the
 * values and radius from config. The CheckCreep loop started in Start scans only while isClosed is
 * false. CloseSkill sets that flag and hides or shows the effect.
 */
using System.Collections;
using System.Collections.Generic;
using TDTK;
using UnityEngine;
using gamedef;

public class AOEStunSkill : BaseSkill
{
    GameObject effect;

    void Awake()
    {
        InitData();
        effect = transform.FindChild("Effect").gameObject;
    }

    void Start()
    {
        base.Start();
        StartCoroutine(CheckCreep());
    }

    void InitData()
    {
        uint id = MechaConfigHelper.Instance.Get(LocalModel.Instance.EquipSupportMechaID).LinkSupportSkillID;
        SkillDefine skill = SkillConfigHelper.Instance.Get(id);
        string[] s = skill.Values.Split('/');
        // Same two-part "/" format as the slow aura; the first value feeds the stun chance and the
        // second the duration.
        data.value = new float[] {float.Parse(s[0]),float.Parse(s[1]) };
        data.Radius = skill.Radius;
    }

    IEnumerator CheckCreep()
    {
        while (true)
        {
            if (!isClosed)
            {
                Collider[] cols = Physics.OverlapSphere(transform.position, data.Radius);
                foreach (Collider item in cols)
                {
                    if (item == null) continue;
                    if (LayerMask.LayerToName(item.gameObject.layer) == "Creep" || LayerMask.LayerToName(item.gameObject.layer) == "Creep_Flying")
                    {
                        UnitCreep creep = item.GetComponent<UnitCreep>();
                        if (LayerMask.LayerToName(item.transform.FindChild("Mode").gameObject.layer) != "Obstacle")
                        {
                            // Each eligible creep rolls once per pulse and is stunned only when
                            // the roll falls below s.chance.
                            Stun s = new Stun(1 - data.value[0], data.value[1]);
                            if (Random.Range(0f,1f) < s.chance)
                            {
                                creep.loadEffect.PlayEffect(LoadEffect.Type.Stun);
                                creep.ApplyStun(s.duration);
                            }                                                       
                        }
                    }
                }
                // A creep that stays in range gets one roll every 2 s.
                yield return new WaitForSeconds(2);
            }
            else
            {
                // While the aura is closed, polls every physics step so it resumes as soon as isClosed
                // is cleared.
                yield return new WaitForFixedUpdate();
            }          
        }
    }

    public override void CloseSkill(bool isClose)
    {
        isClosed = isClose;
        effect.SetActive(!isClose);
    }
}
