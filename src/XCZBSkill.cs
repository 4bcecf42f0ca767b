/*
 * Implements a taunt skill for the selected mecha. UseSkill marks the player as using the skill
 * and shows a mask preview, whose callback sets a flag. CheckSkill polls that flag each frame,
 * starts cooling and, after a skill preview, starts the effects, the animation and a duration
 * timer. While the animator loops the skill, Update pulls each creep in range to a slot on a ring
 * round the mecha, and there it attacks the mecha every cooldown. CloseSkill undoes this, and
 * death and resurrection stop and restart the flow.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class XCZBSkill : BaseSkill
{
    private Animator anim;
    private AnimatorStateInfo info;
    private Transform container;
    /// <summary>
    /// Number of creeps pulled during this cast; it picks each new creep's slot on the ring and is
    /// reset by CloseSkill.
    /// </summary>
    private float creepCount;
    /// <summary>
    /// Creeps pulled during this cast, keyed by instanceID so each is pulled only once; CloseSkill
    /// clears it.
    /// </summary>
    private Dictionary<int, Transform> creepDic = new Dictionary<int, Transform>();
 
    public bool isShowBeAttackRange;
    private GameObject startEffect;
    private GameObject loopEffect;
   
    /// <summary>
    /// Set by the mask-preview callback in UseSkill and cleared by CheckSkill, which acts on it the
    /// next frame.
    /// </summary>
    private bool isOpenSkill = false;
    private GameObject skillMask;
    [HideInInspector]
    private GameObject attack;
    private PlayerController player;
    private Ray ray;
    private RaycastHit hit;
   

    void Awake()
    {
        InitData();
        skillMask = transform.FindChild("SkillMask").gameObject;
        container = transform.FindChild("SkillContainer");
        startEffect = transform.FindChild("Effect/start").gameObject;
        loopEffect = transform.FindChild("Effect/loop").gameObject;
        attack = transform.FindChild("AttackEffect").gameObject;
    }

    private void InitData()
    {
        uint skillID = MechaConfigHelper.Instance.Get(LocalModel.Instance.SelectMechaID).LinkSkillID;
        gamedef.SkillDefine define = SkillConfigHelper.Instance.Get(skillID);
        // Radius of the ring that pulled creeps are led to; it is fixed here and not read from
        // config.
        data.BeAttackRadius = 0.6f;
        data.SkillTime = define.SkillTime;
        data.CoolingTime = define.CoolingTime;
        data.IconName = define.IconName;
        data.NameIcon = define.NameIcon;
        // Values must hold at least two numbers separated by '/', such as "1.5/2", or the indexing
        // or float.Parse throws.
        string[] values = define.Values.Split('/');
        data.value = new float[] { float.Parse(values[0]), float.Parse(values[1]) };
        data.Radius = define.Radius;
        data.ATK = define.ATK;
        data.IsAttackObstacle = define.IsAttackObstacle;
    }
    void Start()
    {
        base.Start();
        anim = LocalModel.Instance.MorePlayer ? GetPlayerAnimator() : BaseSingleton<PlayerController>.Instance.anim; ;
       
        player = transform.parent.GetComponent<PlayerController>();
        StartCoroutine(CheckSkill());
    }


    IEnumerator CheckSkill()
    {
        while (true)
        {
            if (isOpenSkill)
            {
                isOpenSkill = false;
                skillMask.SetActive(false);
                coolingCoroutine = StartCoroutine(CoolingTime());
                BaseSingleton<BattleUIHUD>.Instance.PlaySkillPreview(data, delegate()
                {

                    startEffect.SetActive(true);
                    anim.SetTrigger("SkillStart");
                       // The sound type is found by name: NameIcon "taunt" becomes "_TAUNT", and
                       // Enum.Parse throws if AudioManager.Type has no such member.
                       BaseSingleton<AudioManager>.Instance.PlayOneKeyShot((AudioManager.Type)System.Enum.Parse(typeof(AudioManager.Type), "_" + data.NameIcon.ToUpper()));//   创建相关音效
                    Debug.LogError("嘲讽功能开启");
                    attack.SetActive(true);
                    StartCoroutine(UseSkillTimer());
                    if (!loopEffect.activeSelf)
                    {
                        loopEffect.SetActive(true);
                    }
                });
            }
            yield return null;
        }
    }
    void OnEnable() {
        GlobalEvent.MechaDie += MechaDie;
        GlobalEvent.MechaResurrection += MechaResurrection;
    }

    void OnDisable() {
        GlobalEvent.MechaDie -= MechaDie;
        GlobalEvent.MechaResurrection -= MechaResurrection;
    }
    
    void Update()
    {
        base.Update();
        // Reads animator layer 3; creeps are pulled only while that layer is in Skill.Skill_Loop
        // and the player is still using the skill.
        info = anim.GetCurrentAnimatorStateInfo(3);
        if (info.IsName("Skill.Skill_Loop")&&player.IsSkill==true)
        {
            Collider[] cols = Physics.OverlapSphere(transform.position, data.Radius);
            foreach (Collider col in cols)
            {
                // Colliders without a Mode child, or whose Mode is on the Obstacle layer, are
                // never pulled.
                if (col.transform.FindChild("Mode") == null)
                {
                    continue;
                }
                if (LayerMask.LayerToName(col.transform.FindChild("Mode").gameObject.layer) == "Obstacle")
                {
                    continue;
                }

                if (LayerMask.LayerToName(col.gameObject.layer) == "Creep" || LayerMask.LayerToName(col.gameObject.layer) == "Creep_Flying")
                {
                    TDTK.UnitCreep creep = col.GetComponent<TDTK.UnitCreep>();
                    // The instanceID check stops a creep that stays in range from being pulled
                    // again every frame.
                    if (!creepDic.ContainsKey(creep.instanceID))
                    {

                        creepDic.Add(creep.instanceID, creep.transform);
                        creep.IsStop = true;
                        StartCoroutine(MovePoint(creep));
                    }
                }
            }
        }
       
    }
    /// <summary>
    /// 计算方向 和 怪物攻击疲劳
    /// </summary>
    IEnumerator MovePoint(TDTK.UnitCreep creep)
    {
        // Each creep gets the next slot, 24° further round. The first is at 360°, which is (0.6,
        // 0, 0) from the container, and the second is at 336°. The sixteenth comes back to the
        // first slot.
        float angle =360-24 * creepCount;
        float x = Mathf.Cos(Mathf.Deg2Rad * angle) * data.BeAttackRadius;
        float y = Mathf.Sin(Mathf.Deg2Rad * angle) * data.BeAttackRadius;
        GameObject go = new GameObject("Point");
        go.transform.SetParent(container);
        go.transform.localPosition = new Vector3(x, 0.0f, y);
        go.transform.localScale = Vector3.one;
        go.transform.localRotation = Quaternion.identity;

        // The direction is fixed once here, so the creep moves in a straight line toward where the
        // point was at the start.
        Vector3 dir = (go.transform.position - creep.transform.position).normalized;
        creepCount++;
        while (true)
        {
            if (go == null || creep == null)
            {
                break;
            }
            float dist = Vector3.Distance(go.transform.position, creep.transform.position);
            if (dist <= 0.01f)
            {
                creep.transform.DOLookAt(transform.position, 0.4f);
                break;
            } 
            creep.transform.DOLookAt(go.transform.position, 0.4f);
                
            creep.transform.Translate(dir * Mathf.Min(dist, creep.moveSpeed * creep.slowMultiplier * Time.fixedDeltaTime), Space.World);
            yield return new WaitForFixedUpdate();
        }

        // Once at its slot, the creep attacks every cooldown until IsSkill turns false, the creep
        // is gone or its type is the enum default.
        while (player.IsSkill)
        {
            if (creep == null)
            {
                break;
            }
            creep.transform.DOLookAt(transform.position, 0.4f);
            
            if (creep.type == default(TDTK.UnitCreepBase.TYPE))
            {
                break;
            }
            creep.PlayAnimAttack();
            StartCoroutine(player.PlayAttackEffect(creep));
            // Each attack takes the creep's maximum damage from the mecha; reaching 0 HP calls
            // MechaDie and ends this loop.
            player.data.HP -= creep.GetDamageMax();
            if (player.data.HP <= 0)
            {
                player.MechaDie();
                break;
            }
           
            yield return new WaitForSeconds(creep.GetCooldown());
        }
    }


    IEnumerator UseSkillTimer()
    {
        yield return new WaitForSeconds(data.SkillTime);
        CloseSkill();
    }
    void MechaDie(PlayerController mecha)
    {
        CloseSkill();
        // Stopping all coroutines also ends CheckSkill and any pull loops, which is why
        // MechaResurrection starts CheckSkill again.
        StopAllCoroutines();
    }
    public void CloseSkill()
    {
        startEffect.SetActive(false);
        loopEffect.SetActive(false);
        anim.SetTrigger("SkillEnd");
        // Clearing IsSkill ends the attack loops in MovePoint and stops Update from pulling more
        // creeps.
        player.IsSkill = false;
        foreach(KeyValuePair<int,Transform> entry in creepDic)
        {
            if (entry.Value == null)
            {
                continue;
            }
            entry.Value.GetComponent<TDTK.UnitCreep>().IsStop = false;
        }
        creepCount = 0;
            foreach (Transform point in container)
            {
                // Once the points are destroyed, go is null in MovePoint, which ends the walk of
                // any creep still on its way.
                Destroy(point.gameObject);
            }
        creepDic.Clear();


        
    }

    public override void UseSkill()
    {
        if (!isCooling &&!player.isDie)
        {
            player.IsSkill = true;
            BaseSingleton<BattleUIHUD>.Instance.SkillMaskPreview(data, delegate()
            {
                isOpenSkill = true;
            }, false);
            skillMask.SetActive(true);
        }
    }

    private void MechaResurrection()
    {
        anim.ResetTrigger("SkillEnd");
        // Clearing isCooling lets UseSkill act again right after resurrection.
        isCooling = false;
        player.IsSkill = false;
        StartCoroutine(CheckSkill());
    }
}
