/*
 * Charges forward: after the cast preview, an AttackBox child slides forward by moveDistance over
 * skillSpeed seconds with its collider on, then snaps back. UseSkill shows the mask preview, and
 * its callback sets isOpenSkill. The CheckSkill poller started in Start then starts the cooldown
 * and the cast preview, whose callback disables the player controller and runs BeginSkill. The
 * tween's completion clears IsSkill and turns the box off again.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TDTK;
using UnityEngine;
using gamedef;

public class CMZBSkill : BaseSkill
{
    GameObject effect;
    Animator anim;
    GameObject skillMask;
    bool isOpenSkill;
    /// <summary>
    /// 模型的移动速度
    /// </summary>
    public float skillSpeed;
    /// <summary>
    /// 模型的移动距离
    /// </summary>
    public float moveDistance;
    Transform attackBox;
    PlayerController player;

    Ray ray;
    RaycastHit hit;

    void Awake()
    {
        InitData();
        effect = transform.FindChild("Effect").gameObject;
        skillMask = transform.FindChild("SkillMask").gameObject;
        attackBox = transform.FindChild("AttackBox");
    }

    void Start()
    {
        player = transform.parent.GetComponent<PlayerController>();
        anim = LocalModel.Instance.MorePlayer ? GetPlayerAnimator() : PlayerController.Instance.anim;
        StartCoroutine(CheckSkill());
    }

    void InitData()
    {
        uint id = MechaConfigHelper.Instance.Get(LocalModel.Instance.SelectMechaID).LinkSkillID;
        SkillDefine skill = SkillConfigHelper.Instance.Get(id);
        data.CoolingTime = skill.CoolingTime;
        data.ATK = skill.ATK;
        data.IsAttackObstacle = skill.IsAttackObstacle;
        data.IconName = skill.IconName;
        data.NameIcon = skill.NameIcon;
        // Radius carries moveDistance rather than a config value.
        data.Radius = moveDistance;
    }

    public override void UseSkill()
    {
        if (!isCooling && !player.isDie)
        {
            player.IsSkill = true;
            BattleUIHUD.Instance.SkillMaskPreview(data, () => isOpenSkill = true, false);
            skillMask.SetActive(true);
        }
    }

    IEnumerator CheckSkill()
    {
        while (true)
        {
            // No target raycast here: the cast proceeds as soon as the mask preview callback sets
            // the flag.
            if (isOpenSkill)
            {
                isOpenSkill = false;
                coolingCoroutine = StartCoroutine(CoolingTime());
                BattleUIHUD.Instance.PlaySkillPreview(data, () =>
                {
                    BattleUIHUD.Instance.canvasMain.blocksRaycasts = true;
                    skillMask.SetActive(false);
                    player.enabled = false;
                    StartCoroutine(BeginSkill());
                });
            }
            yield return null;
        }
    }

    IEnumerator BeginSkill()
    {
        anim.SetTrigger("Skill");
        effect.SetActive(true);
        // Sound and attack come 0.5 s after the trigger; control returns 0.5 s later, while
        // IsSkill stays set until the tween completes.
        yield return new WaitForSeconds(.5f);
        AudioManager.Instance.PlayOneKeyShot((AudioManager.Type)System.Enum.Parse(typeof(AudioManager.Type), "_" + data.NameIcon.ToUpper()));
        Attack();
        yield return new WaitForSeconds(.5f);
        player.enabled = true;
    }

    void Attack()
    {
        // skillSpeed is the tween duration in seconds, not a speed: moveDistance 5 with skillSpeed
        // 0.5 moves the box 10 units per second.
        attackBox.DOLocalMove(Vector3.forward * moveDistance, skillSpeed).SetEase(Ease.Linear).OnComplete(() =>
        {
            player.IsSkill = false;
            attackBox.GetComponent<BoxCollider>().enabled = false;
            attackBox.localPosition = Vector3.zero;
            effect.SetActive(false);
        });
        // The collider is switched on just after the tween starts and off again in its completion
        // callback.
        attackBox.GetComponent<BoxCollider>().enabled = true;
    }
}
