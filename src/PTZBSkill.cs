/*
 * Runs the selected mecha's active area skill. UseSkill, when not cooling and the player is alive,
 * shows the skill mask preview. Its callback starts the cooldown, shows the first effect, plays
 * the skill preview and sound, then runs UseSkillTimer. That coroutine drives the animator and
 * both effects, starts the damage window and ends with CloseSkill. CheckEnemy pulses the
 * BoxCollider so that OnTriggerEnter damages creeps during each pulse.
 */
using gamedef;
using TDTK;
using UnityEngine;
using System.Collections;

//荡灵阵
public class PTZBSkill : BaseSkill
{
    Animator anim;//装甲动作
    Transform effect;//伤害范围
    GameObject skillMask;
    PlayerController player;
    void Awake()
    {
        skillMask = transform.FindChild("SkillMask").gameObject;
        effect = transform.FindChild("Effect");
    }
    void Start()
    {
        InitData();
        // With several players the animator comes from GetPlayerAnimator, otherwise from the
        // singleton player.
        anim = LocalModel.Instance.MorePlayer ? GetPlayerAnimator() : BaseSingleton<PlayerController>.Instance.anim;
        player = transform.parent.GetComponent<PlayerController>();
    }
    void InitData()
    {
        uint skillID = MechaConfigHelper.Instance.Get(LocalModel.Instance.SelectMechaID).LinkSkillID;

        SkillDefine skill = SkillConfigHelper.Instance.Get(skillID);
        data.CoolingTime = skill.CoolingTime;
        data.SkillTime = skill.SkillTime;
        data.ATK = skill.ATK;
        data.IconName = skill.IconName;
        data.NameIcon = skill.NameIcon;
        data.IsAttackObstacle = skill.IsAttackObstacle;
    }

    public override void UseSkill()
    {
        if (!isCooling && !player.isDie)
        {
            player.IsSkill = true;
            BaseSingleton<BattleUIHUD>.Instance.SkillMaskPreview(data, () =>
            {
                skillMask.SetActive(false);
                //冷却时间
                coolingCoroutine = StartCoroutine(CoolingTime());
                effect.GetChild(0).gameObject.SetActive(true);
                BaseSingleton<BattleUIHUD>.Instance.PlaySkillPreview(data, () =>
                //播放主动技能声音
                {
                    // The sound type name is "_" plus the upper-cased NameIcon, e.g. "ab" becomes
                    // "_AB"; Enum.Parse throws if the type has no such member.
                    AudioManager.Type name = (AudioManager.Type)System.Enum.Parse(typeof(AudioManager.Type), "_" + data.NameIcon.ToUpper());
                    BaseSingleton<AudioManager>.Instance.PlayOneKeyShot(name);

                    StartCoroutine(UseSkillTimer());
                });

            }, false);
            skillMask.SetActive(true);
        }
    }
    #region 释放技能
    IEnumerator UseSkillTimer()
    {
        anim.SetBool("SkillStart", true);
        yield return new WaitForSeconds(0.1f);
        effect.GetChild(1).gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        // Damage pulses start 0.6 s into the skill and run alongside this coroutine while it waits
        // SkillTime.
        StartCoroutine(CheckEnemy());
        yield return new WaitForSeconds(data.SkillTime);
        anim.SetTrigger("SkillEnd");
        effect.GetChild(0).GetComponent<ParticleSystem>().Stop();
        effect.GetChild(1).GetComponent<ParticleSystem>().Stop();
        yield return new WaitForSeconds(.5f);

        CloseSkill();
    }
    public void CloseSkill()
    {
        effect.GetChild(0).gameObject.SetActive(false);
        effect.GetChild(1).gameObject.SetActive(false);
        player.IsSkill = false;
    }
    IEnumerator CheckEnemy()
    {
        float rate = 0.35f;
        float timer = 0;
        // Pulses every 0.35 s until the summed time reaches SkillTime; with SkillTime 1, timer
        // goes 0.35, 0.7, 1.05, giving three pulses.
        while (timer < data.SkillTime)
        {
            timer += rate;
            // Switching the collider off between pulses lets creeps still inside it register a
            // fresh enter on the next pulse.
            GetComponent<BoxCollider>().enabled = true;
            yield return new WaitForSeconds(rate);
            GetComponent<BoxCollider>().enabled = false;
        }
    }
    void OnTriggerEnter(Collider other)
    {
        if (LayerMask.LayerToName(other.gameObject.layer) == "Creep" ||
            LayerMask.LayerToName(other.gameObject.layer) == "Creep_Flying")
        {
            UnitCreep monster = other.GetComponent<UnitCreep>();
            // When IsAttackObstacle is off, a creep whose "Mode" child is on the Obstacle layer
            // takes no damage.
            if (data.IsAttackObstacle)
            {
                monster.ApplyDamage(data.ATK);
            }
            else
            {
                if (LayerMask.LayerToName(other.transform.FindChild("Mode").gameObject.layer) != "Obstacle")
                {
                    monster.ApplyDamage(data.ATK);
                }
            }
        }
    }
    #endregion
}
