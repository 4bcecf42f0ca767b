/*
 * Runs a damage aura around its object. Each frame a coroutine gathers colliders within
 * data.Radius and, unless the skill is closed, damages living creeps on the Creep or Creep_Flying
 * layers. The radius, damage and obstacle rule come from the config of the equipped support mecha.
 * Global mecha death and resurrection events close and reopen the aura, which also hides or shows
 * the Effect child.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TDTK;
using gamedef;

/// <summary>
/// AOE技能（射线检测）
/// </summary>
public class AOEAttackSkill : BaseSkill 
{
    private GameObject effect;
    private bool closeSkill = false;
    public bool _CloseSkill
    {
        get
        {
            return closeSkill;
        }
        // Setting the property also shows the Effect child when opening and hides it when closing,
        // so Awake must have found that child first.
        set
        {
            effect.SetActive(!value);
            closeSkill = value;
        } 
    }

    private void Awake()
    {
        // InitData runs in Awake so that data.Radius is already set when base.Start draws the
        // range.
        InitData();
        effect = transform.FindChild("Effect").gameObject;
    }

    private void InitData()
    {
        uint skillId = MechaConfigHelper.Instance.Get(LocalModel.Instance.EquipSupportMechaID).LinkSupportSkillID; //光环技能ID

        SkillDefine skillInfo = SkillConfigHelper.Instance.Get(skillId);
        data.IsAttackObstacle = skillInfo.IsAttackObstacle; //是否受障碍物影响
        data.Radius = skillInfo.Radius; //攻击范围
        data.ATK = skillInfo.ATK; //额外攻击力
        data.SkillTime = -1; //存在时间
    }

    void Start()
    {
        base.Start();
        StartCoroutine(CheckCreep());
    }

    void OnEnable()
    {
        GlobalEvent.MechaDie += MechaDie;
        GlobalEvent.MechaResurrection += MechaResurrection;
    }

    void OnDisable()
    {
        GlobalEvent.MechaDie -= MechaDie;
        GlobalEvent.MechaResurrection -= MechaResurrection;
    }

    /// <summary>
    /// 增加额外AOE技能
    /// </summary>
    IEnumerator CheckCreep()
    {
        while (true)
        {
            Collider[] cols = Physics.OverlapSphere(transform.position, data.Radius); //向周围发出一个射线，获取怪物信息

            // While the skill is closed, the sphere is still queried but nothing is hit, and the
            // loop tries again next frame.
            if (_CloseSkill)
            {
                yield return new WaitForEndOfFrame();
                continue;
            }

            foreach (var item in cols)
            {
                // A collider gathered before an earlier one-second wait may have been destroyed in
                // the meantime.
                if (item == null)
                {
                    continue;
                }
                if (LayerMask.LayerToName(item.gameObject.layer) == "Creep" || LayerMask.LayerToName(item.gameObject.layer) == "Creep_Flying")
                {
                    UnitCreep creep = item.GetComponent<UnitCreep>();

                    if (!data.IsAttackObstacle) //如果范围内的怪物在障碍物后面，不能攻击
                    {
                        // The creep is skipped when the layer of its Mode child is Obstacle.
                        if (LayerMask.LayerToName(item.transform.FindChild("Mode").gameObject.layer) != "Obstacle")
                        {
                            if (creep.HP > 0)
                            {
                                creep.ApplyDamage(data.ATK);
                            }
                            // The one-second wait follows each creep hit, so three creeps in range
                            // take hits at about 0, 1 and 2 seconds.
                            yield return new WaitForSeconds(1);
                        }

                    }
                    else
                    {
                        if (creep.HP > 0)
                        {
                            creep.ApplyDamage(data.ATK);
                        }
                        yield return new WaitForSeconds(1);
                    }
                }
            }

            yield return new WaitForEndOfFrame(); //下一帧执行，防止死循环卡住程序
           }           
    }

    /// <summary>
    /// 关闭技能
    /// </summary>
    /// <param name="mecha"></param>
    void MechaDie( PlayerController mecha)
    {
        _CloseSkill = true;
    }

    /// <summary>
    /// 机甲复活
    /// </summary>
    void MechaResurrection()
    {
        _CloseSkill = false;
    }

    public override void CloseSkill(bool isClose)
    {
        closeSkill = isClose;
        effect.SetActive(!isClose);
    }
}
