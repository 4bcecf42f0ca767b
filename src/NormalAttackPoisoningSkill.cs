/*
 * Sets up a poison damage-over-time on the player from the equipped support mecha's linked skill.
 * Awake loads the skill config into data, so Start can copy its duration, tick interval and damage
 * into PlayerController's dot and switch isDot on.
 */
using UnityEngine;
using gamedef;

public class NormalAttackPoisoningSkill : BaseSkill
{
    GameObject effect;

    void Awake()
    {
        InitData();
        effect = transform.FindChild("Effect").gameObject;
    }
    void Start()
    {
        //播放中毒效果
        BaseSingleton<PlayerController>.Instance.isDot = true;
        BaseSingleton<PlayerController>.Instance.dot.duration = data.SkillTime;
        BaseSingleton<PlayerController>.Instance.dot.interval = data.value[0];
        BaseSingleton<PlayerController>.Instance.dot.value = data.ATK;
    }

    void InitData()
    {
        uint skillID = MechaConfigHelper.Instance.Get(LocalModel.Instance.EquipSupportMechaID).LinkSupportSkillID;

        SkillDefine skill = SkillConfigHelper.Instance.Get(skillID);
        // Values holds one number, which Start uses as the dot interval.
        data.value = new float[] { float.Parse(skill.Values) };
        data.SkillTime = skill.SkillTime;  
        data.ATK = skill.ATK;
    }

    public override void CloseSkill(bool isClose)
    {
        isClosed = isClose;
        effect.SetActive(!isClose);
    }
}
