/*
 * Slows creeps around this object as a continuous support aura. Awake reads the slow values and
 * radius from config. Start runs the base start and then a loop that scans the sphere once per
 * frame. CloseSkill toggles isClosed and the visible effect.
 */
using System.Collections;
using System.Collections.Generic;
using TDTK;
using UnityEngine;
using gamedef;

public class AOESlowSkill : BaseSkill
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
        // Values must hold two numbers split by "/": the first feeds the slow amount and the
        // second the duration; fewer parts make the indexing throw.
        data.value = new float[] {float.Parse(s[0]),float.Parse(s[1]) };
        data.Radius = skill.Radius;
    }

    IEnumerator CheckCreep()
    {
        while (true)
        {
            Collider[] cols = Physics.OverlapSphere(transform.position, data.Radius);
            foreach (Collider item in cols)
            {
                if (item == null) continue;
                if (LayerMask.LayerToName(item.gameObject.layer) == "Creep" || LayerMask.LayerToName(item.gameObject.layer) == "Creep_Flying")
                {
                    UnitCreep creep = item.GetComponent<UnitCreep>();
                    // A closed aura still scans but applies nothing; creeps whose Mode child is on
                    // the Obstacle layer are always skipped.
                    if (!isClosed && LayerMask.LayerToName(item.transform.FindChild("Mode").gameObject.layer) != "Obstacle")
                    {
                        // The Slow receives 1 minus the first value, so a config value of 0.3
                        // passes 0.7; the slow is reapplied every frame while the creep stays in
                        // range.
                        Slow s = new Slow(1 - data.value[0], data.value[1]);
                        creep.loadEffect.PlayEffect(LoadEffect.Type.Slow);
                        creep.ApplySlow(s);
                    }
                }
            }
            yield return new WaitForEndOfFrame();
        }
    }

    public override void CloseSkill(bool isClose)
    {
        isClosed = isClose;
        effect.SetActive(!isClose);
    }
}
