using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TDTK;
using gamedef;

/// <summary>
/// 暴力之拳技能
/// </summary>
public class BLZBSkill : BaseSkill 
{
    /// <summary>
    /// 特效
    /// </summary>
    private ParticleSystem effect;
    /// <summary>
    /// 攻击动画
    /// </summary>
    private Animator anim;
    /// <summary>
    /// 技能遮罩
    /// </summary>
    private GameObject skillMask;
    /// <summary>
    /// 是否开启技能
    /// </summary>
    private bool isOpenSkill = false;

    /// <summary>
    /// 技能移动时间
    /// </summary>
    public float skillSpeed;

    /// <summary>
    /// 范围技能伤害距离
    /// </summary>
    public float moveDistance;

    private Transform attackBox;

    private PlayerController player;

    private Ray ray;
    private RaycastHit hit;


    private void Awake()
    {
        InitData();
        effect = transform.FindChild("Effect").GetChild(0).GetComponent<ParticleSystem>();
        attackBox = transform.FindChild("AttackBox");
        skillMask = transform.FindChild("SkillMask").gameObject;
    }

    void Start()
    {
        base.Start();
        // GetPlayerAnimator matches on data.IconName, which InitData filled in Awake, so this must
        // stay in Start.
        anim = LocalModel.Instance.MorePlayer ? GetPlayerAnimator() : PlayerController.Instance.anim;
        // This skill must sit directly under its PlayerController.
        player = transform.parent.GetComponent<PlayerController>();
        StartCoroutine(CheckSkill());
    }

    //初始化数据
    private void InitData()
    {
        uint skillId = MechaConfigHelper.Instance.Get(LocalModel.Instance.SelectMechaID).LinkSkillID;  //拿到技能ID       
        SkillDefine skillInfo = SkillConfigHelper.Instance.Get(skillId);

        data.CoolingTime = skillInfo.CoolingTime;
        data.ATK = skillInfo.ATK;
        data.IsAttackObstacle = skillInfo.IsAttackObstacle;
        data.IconName = skillInfo.IconName;
        data.NameIcon = skillInfo.NameIcon;
        // Radius holds the forward travel distance, so the range that BaseSkill.Start draws
        // matches the strike.
        data.Radius = moveDistance;
    }

    /// <summary>
    /// 使用技能 触发预览
    /// </summary>
    public override void UseSkill()
    {
        // Ignored while cooling or dead. Confirming the preview only raises isOpenSkill, and
        // CheckSkill acts on it on a later frame.
        if (!isCooling && !player.isDie)
        {
            player.IsSkill = true;
            BattleUIHUD.Instance.SkillMaskPreview(data, () =>  //触发技能预览，预览结束之后确认使用技能按钮
            {
                isOpenSkill = true;
            }, false);
            skillMask.SetActive(true);
        }
    }

    IEnumerator CheckSkill()
    {
        while (true)
        {
            if (isOpenSkill)
            {
                skillMask.SetActive(false);
                isOpenSkill = false;
                // The cooldown starts at confirmation, before the strike animation plays.
                coolingCoroutine = StartCoroutine(CoolingTime());
                //特殊技能单独写
                BattleUIHUD.Instance.PlaySkillPreview(data, () =>
                {                   
                    // Player control stays off for the whole strike, and BeginSkill turns it back
                    // on.
                    player.enabled = false;  //点击屏幕不升高
                    StartCoroutine(BeginSkill());
                }); //触发按下技能的效果
            }
            yield return null;
        }
    }

    /// <summary>
    /// 使用技能 触发效果
    /// </summary>
    IEnumerator BeginSkill()
    {
        anim.SetTrigger("Skill");
        yield return new WaitForSeconds(0.45f);
        // The clip name is "_" plus NameIcon in upper case; for example "ffcxj" gives _FFCXJ.
        // Enum.Parse throws if no member matches.
        BaseSingleton<AudioManager>.Instance.PlayOneKeyShot((AudioManager.Type)System.Enum.Parse(typeof(AudioManager.Type), "_" + data.NameIcon.ToUpper()));
        Attack();
        effect.Play();
        // After the hit, one more second passes before IsSkill clears and control returns.
        yield return new WaitForSeconds(1f);
        player.IsSkill = false;
        player.enabled = true;
    }
    
    private void Attack()
    {
        // Over skillSpeed seconds the box slides moveDistance forward and grows to (3,1,2). When
        // the move finishes, it is disabled, recentred and shrunk to zero for the next use. The
        // scale tween starts first, so it takes its last step before that reset.
        attackBox.DOScale(new Vector3(3, 1, 2), skillSpeed).SetEase(Ease.Linear);
        attackBox.DOLocalMove(Vector3.forward * moveDistance, skillSpeed,false).SetEase(Ease.Linear).OnComplete(() => 
        {
            attackBox.GetComponent<BoxCollider>().enabled = false;
            attackBox.localPosition = Vector3.zero;
            attackBox.localScale = Vector3.zero;
        });
        // Enabled in the same frame the tweens start.
        attackBox.GetComponent<BoxCollider>().enabled = true;
    }
}
