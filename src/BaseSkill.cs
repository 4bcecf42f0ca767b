/*
 * Base component for skills. It holds a SkillData that subclasses fill in, draws the skill range
 * from data.Radius on Start, and shows that range only while isShowSkillRange is set. Subclasses
 * start CoolingTime and keep its handle in coolingCoroutine so that ResetSkill can stop it, while
 * UseSkill and CloseSkill are empty hooks to override. GetPlayerAnimator finds the animator of the
 * player whose mecha's linked skill has the same icon as this skill.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using gamedef;
public class BaseSkill : MonoBehaviour
{

    /// <summary>
    /// 技能数据
    /// </summary>
    public class SkillData
    {
        /// <summary>
        /// 影响范围
        /// </summary>
        public float Radius;
        /// <summary>
        /// 攻击力
        /// </summary>
        public float ATK;
        /// <summary>
        /// 受到伤害的半径
        /// </summary>
        public float BeAttackRadius;
        /// <summary>
        /// 运行时间
        /// </summary>
        public float SkillTime;
        /// <summary>
        /// 冷却时间
        /// </summary>
        public float CoolingTime;
        /// <summary>
        /// 技能图标
        /// </summary>
        public string IconName;
        /// <summary>
        /// 其它效果数据
        /// </summary>
        public float[] value;
        /// <summary>
        /// 技能是否受障碍物影响
        /// </summary>
        public bool IsAttackObstacle;
        /// <summary>
        /// BLZBSkill upper-cases this value and prefixes an underscore to pick an
        /// AudioManager.Type.
        /// </summary>
        public string NameIcon;
    }

    /// <summary>
    /// 是否显示技能攻击范围
    /// </summary>
    public bool isShowSkillRange = false;

    /// <summary>
    /// 技能数据
    /// </summary>
    public SkillData data = new SkillData();

    /// <summary>
    /// 技能是否在冷却期,false代表没有处于冷却期，技能已经冷却
    /// </summary>
    protected bool isCooling = false;
    /// <summary>
    /// 是否影响物体
    /// </summary>
    protected bool isClosed = false;

    /// <summary>
    /// 协程判断技能冷却
    /// </summary>
    protected Coroutine coolingCoroutine;
    /// <summary>
    /// 是否刷新或减少cd
    /// </summary>
    [HideInInspector]
    public bool canShowCooling = false;

    protected void Start()
    {
        // Subclasses must fill data.Radius in Awake, because this runs at Start.
        UITools.DebugRangeDraw(data.Radius, this.gameObject, Color.blue); //技能范围
    }

    protected void Update()
    {
        if (GetComponent<LineRenderer>() == null)
        {
            return;
        }
        // This is applied again every frame, so changing isShowSkillRange shows or hides the range
        // line at once.
        GetComponent<LineRenderer>().enabled = isShowSkillRange;
    }

    /// <summary>
    /// 使用技能 
    /// </summary>
    public virtual void UseSkill()
    {

    }

    /// <summary>
    /// 是否关闭技能
    /// </summary>
    /// <param name="isClose">true:关闭 false：打开</param>
    public virtual void CloseSkill(bool isClose) { }

    /// <summary>
    /// 重置技能冷却
    /// </summary>
    public virtual void ResetSkill()
    {
        // If no cooling has been started yet, nothing is stopped and isCooling is left as it is.
        if (coolingCoroutine != null)
        {
            StopCoroutine(coolingCoroutine);
            isCooling = false;
        }
    }

    /// <summary>
    /// 技能冷却时间 存在问题，如果在技能冷却期死亡，技能冷却会停止，重生之后技能依然停止，unity没有场景销毁的回调
    /// </summary>
    protected IEnumerator CoolingTime()
    {
        isCooling = true; //先进技能冷却
        float timer = 0;

        // The struct is never created with new, so both fields must be assigned before it is
        // passed on.
        BattleUIHUD.SkillCoolingData skillData;
        skillData.totalTime = data.CoolingTime;
        while (timer < data.CoolingTime)
        {
            // Time advances by 0.01 per physics step rather than by elapsed time. A CoolingTime of
            // 5 ends after 500 steps, and their real length depends on the fixed timestep.
            timer += 0.01f; //10毫秒累加一次
            skillData.currentTime = timer;
            // Setting canShowCooling stops the HUD updates but not the countdown.
            if (!canShowCooling)
            {
                BattleUIHUD.Instance.DispatchCoolingSkillEvent(skillData);
            }
            yield return new WaitForFixedUpdate(); //和update差不多
        }
        isCooling = false;
    }

    /// <summary>
    /// 获取支援机甲的animator
    /// </summary>
    /// <returns></returns>
    protected Animator GetPlayerAnimator()
    {
        int currentIndex = 0;
        foreach (var id in LocalModel.Instance.MechaArray)
        {
            MechaDefine mechaInfo = MechaConfigHelper.Instance.Get(id);
            if (mechaInfo == null)
            {
                // Entries without config still advance the index, which keeps it aligned with
                // PlayerList.
                currentIndex++;
            }
            else
            {
                SkillDefine skillInfo = SkillConfigHelper.Instance.Get(mechaInfo.LinkSkillID);
                if (skillInfo.IconName == data.IconName)
                {
                    return LocalModel.Instance.PlayerList[currentIndex].anim;
                }
                currentIndex++;
            }
        }
        // Returns null when no player's skill icon matches.
        return null;
    }
}
