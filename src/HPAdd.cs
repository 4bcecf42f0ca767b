/*
 * Heals the player at fixed intervals while the skill is open. InitData reads the heal amount and
 * interval from the linked skill's Values, and Start launches the AddHP loop. CloseSkill pauses
 * the healing through isClosed and hides the effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using gamedef;
public class HPAdd : BaseSkill {
    GameObject effect;
    GameObject recoveryHPEff;
    void Awake()
    {
        InitData();
        effect = transform.FindChild("Effect").gameObject;
        recoveryHPEff = BaseSingleton<PlayerController>.Instance.recoveryHPEff;


    }
    void Start () {
        base.Start();
        StartCoroutine(AddHP());
	}
    void InitData()
    {
        uint linkId = MechaConfigHelper.Instance.Get(LocalModel.Instance.EquipSupportMechaID).LinkSupportSkillID;
        SkillDefine sd = SkillConfigHelper.Instance.Get(linkId);
        // Values holds amount/interval: "5/2" heals 5 HP every 2 seconds.
        string[] strarr = sd.Values.Split('/');
        data.value =new float[] { float.Parse( strarr[0]),float.Parse(strarr[1]) };
    }

    IEnumerator AddHP()
    {
        while (true)
        {
            if (isClosed || BaseSingleton<PlayerController>.Instance.data.HP == BaseSingleton<PlayerController>.Instance.data.MaxHP)
            {
                recoveryHPEff.SetActive(false);
                // At full HP, or while the skill is closed, the check runs once per physics step,
                // and the effect stays hidden.
                yield return new WaitForFixedUpdate();
            }
            else
            {
                recoveryHPEff.SetActive(true);
                // Healing is capped at MaxHP: HP 95, MaxHP 100 and amount 10 give 100.
                BaseSingleton<PlayerController>.Instance.data.HP = Mathf.Min(BaseSingleton<PlayerController>.Instance.data.HP + data.value[0], BaseSingleton<PlayerController>.Instance.data.MaxHP);
                yield return new WaitForSeconds(data.value[1]);
            }
        }
    }
    public override void CloseSkill(bool isClose)
    {
       
        // The loop keeps running while closed, but it only waits and keeps the recovery effect
        // hidden.
        isClosed = isClose;
        effect.SetActive(!isClose);
    }
  
}
