/*
 * A static publish/subscribe hub. Gameplay and UI code add handlers to the public static events,
 * and other code raises each event through its matching Dispatch method. C# only lets the
 * declaring type invoke an event, so those methods are the sole way to raise one from outside.
 * Handlers run synchronously on the caller's thread, in the order they were added. The subscriber
 * lists are static and outlive any scene, so a subscriber stays registered until it removes itself
 * with -=.
 */
using System;
using TDTK;
using UnityEngine;

/// <summary>
/// Never instantiated: every member is static, and the subscriber lists are the only state.
/// </summary>
public class GlobalEvent
{
    #region [Event]
    //单位死亡事件
    public static event Action<Unit> CreepDie;
    //初始化角色技能完成
    public static event Action MechaSkillInitOver;
    //机甲死亡
    public static event Action<PlayerController> MechaDie;
    //机甲复活
    public static event Action MechaResurrection;
    //每波生成攻击单位到场景的时候触发
    public static event Action<Wave> OnSpawnCreep;
    //生成对象到达最终目的地后触发
    public static event Action<UnitCreep> OnCreepReachDestination;
    //监听获得宝箱事件
    public static event Action<ChestController.Type, Vector3> OnGetChest;
    //监听游戏是否结束
    public static event Action<bool> OnGameOver;
    //Buff效果消失
    public static event Action<int> OnBuffEffectOver;
    //刷新Log面板
    public static event Action<string> Log;
    //播放对应章节的Plot
    public static event Action<PlotController.Type> PlotPlay;
    //播放Plot结束
    public static event Action PlotOver;
    //更新玩家托管界面信息
    public static event Action UpdatePlayerInfoUI;
    //更新玩家宝箱界面时间剩余时间
    public static event Action UpdateBoxOpenTimeUI;
    //显示ToolTips
    public static event Action<bool, ToolTipsPannel.ViewType,int> ShowToolTips;
    //关闭UI
    public static event Action<string> CloseUI;

    public static event Action PackageBuySuccess;
    /// <summary>
    /// 清理所有怪物
    /// </summary>
    public static event Action ClearWave;
    /// <summary>
    /// 显示怪物图鉴
    /// </summary>
    public static event Action ShowMonsterView;

    public static event Action MechaLevelStartGame;

    public static event Action GoldLevelStartGame;

    public static event Action RefreshSkill;

    /// <summary>
    /// The bool reaches handlers unchanged; DispatchOperateTime names it isPause, and each handler
    /// decides what true means.
    /// </summary>
    public static event Action<bool> OperateTime;

    public static event Action MechaLevelPropTwo;
    #endregion

    #region [Dispatch]
    /// <summary>
    /// Every Dispatch method tests for null first. An event with no subscribers is null, and
    /// invoking it would throw NullReferenceException, so raising an event nobody listens to does
    /// nothing.
    /// </summary>
    public static void DispatchCreepDie(Unit unit)
    {
        if (CreepDie != null)
        {
            // If a handler throws, the exception reaches the dispatcher's caller and the handlers
            // after it in the list are skipped.
            CreepDie(unit);
        }
    }
    public static void DispatchMechaSkillInitOver()
    {
        if (MechaSkillInitOver != null)
        {
            MechaSkillInitOver();
        }
    }

    /// <summary>
    /// The error-level log happens only when someone is subscribed. It reads mecha.data.def.Name,
    /// so a null mecha or missing data throws before any handler runs.
    /// </summary>
    public static void DispatchMechaDie(PlayerController mecha)
    {
        if (MechaDie != null)
        {
            Debug.LogError(mecha.data.def.Name + "机甲死亡");
            MechaDie(mecha);
        }
    }

    /// <summary>
    /// Like DispatchMechaDie, this logs only when there are subscribers; with none, nothing is
    /// logged.
    /// </summary>
    public static void DispatchMechaResurrection()
    {
        if (MechaResurrection != null)
        {
            Debug.LogError("机甲复活");
            MechaResurrection();
        }
    }

    public static void DispatchOnSpawnCreep(Wave wave)
    {
        if (OnSpawnCreep != null)
        {
            OnSpawnCreep(wave);
        }
    }
    public static void DispatchOnCreepReachDestination(UnitCreep creep)
    {
        if (OnCreepReachDestination != null)
        {
            OnCreepReachDestination(creep);
        }
    }
    /// <summary>
    /// Handlers receive the chest type and world position exactly as passed in.
    /// </summary>
    public static void DispatchOnGetChest(ChestController.Type type , Vector3 pos)
    {
        if (OnGetChest != null)
        {
            OnGetChest(type,pos);
        }
    }
    public static void DispatchOnGameOver(bool result)
    {
        if (OnGameOver != null)
        {
            OnGameOver(result);
        }
    }
    public static void DispatchOnBuffEffectOver(int id)
    {
        if (OnBuffEffectOver != null)
        {
            OnBuffEffectOver(id);
        }
    }
    public static void DispatchLog(string content)
    {
        if (Log != null)
        {
            Log(content);
        }
    }
    public static void DispatchPlotPlay(PlotController.Type t)
    {
        if (PlotPlay != null)
        {
            PlotPlay(t);
        }
    }   
    public static void DispatchPlotOver()
    {
        if (PlotOver != null)
        {
            PlotOver();
        }
    }
    public static void DispatchUpdatePlayerInfoUI()
    {
        if (UpdatePlayerInfoUI != null)
        {
            UpdatePlayerInfoUI();
        }
    }
    public static void DispatchUpdateBoxOpenTimeUI()
    {
        if (UpdateBoxOpenTimeUI != null)
        {
            UpdateBoxOpenTimeUI();
        }
    }
    /// <summary>
    /// index defaults to 0, so callers whose tooltip type needs no index can leave it out; handlers
    /// always get all three arguments.
    /// </summary>
    public static void DispatchShowToolTips(bool isShow, ToolTipsPannel.ViewType type, int index = 0)
    {
        if (ShowToolTips != null)
        {
            ShowToolTips(isShow, type, index);
        }
    }
    public static void DispatchCloseUI(string uiName)
    {
        if (CloseUI != null)
        {
            CloseUI(uiName);
        }
    }
    public static void DispatchPackageBuySuccess()
    {
        if (PackageBuySuccess != null)
        {
            PackageBuySuccess();
        }
    }
    public static void DispatchClearWave()
    {
        if (ClearWave != null)
        {
            ClearWave();
        }
    }
    public static void DispatchShowMonsterView()
    {
        if (ShowMonsterView != null)
        {
            ShowMonsterView();
        }
    }

    public static void DispatchMechaLevelStartGame()
    {
        if (MechaLevelStartGame != null)
        {
            MechaLevelStartGame();
        }
    }

    public static void DispatchGoldLevelStartGame()
    {
        if (GoldLevelStartGame != null)
        {
            GoldLevelStartGame();
        }
    }

    public static void DispatchRefreshSkill()
    {
        if (RefreshSkill != null)
        {
            RefreshSkill();
        }
    }
    public static void DispatchOperateTime(bool isPause)
    {
        if (OperateTime != null)
        {
            OperateTime(isPause);
        }
    }

    public static void DispatchMechaLevelPropTwo()
    {
        if (MechaLevelPropTwo != null)
        {
            MechaLevelPropTwo();
        }
    }
    #endregion
}
