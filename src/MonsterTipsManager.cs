/*
 * Tracks newly gained monster cards and drives the card tips UI. The static SaveUnitName event,
 * raised through DispatchSaveUnitName, feeds SaveUnit, which adds each non-empty name to the tips
 * component's list and its numeric id to newMonster. The ShowMonsterView event then runs the tips
 * coroutine. The tips button is hidden on pause and on game over, and once the game is over it
 * stays hidden on resume. Start adds the subscriptions and OnDestroy removes them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 怪物卡片提示
/// </summary>
public class MonsterTipsManager : BaseSingleton<MonsterTipsManager>
{
    private Transform grid;

    //提示
    private MonsterAddTips tips;
    private GameObject btn;
    public List<uint> newMonster = new List<uint>();
    /// <summary>
    /// Set by GameOver and not reset here, so IsScenePause stops showing the button again for the
    /// rest of this object's life.
    /// </summary>
    private bool isOver;//是否通关

    void Awake()
    {
        base.Awake();
        grid = UITools.RecursiveSearch(transform, "MonsterTipsBtn");
        tips = UITools.RecursiveSearch(transform, "MonsterTips").GetComponent<MonsterAddTips>();
        btn = UITools.RecursiveSearch(transform, "MonsterTipsBtn").gameObject;
    }
    void Start()
    {
        if (tips.gameObject.activeSelf)
            tips.gameObject.SetActive(false);

        // SaveUnitName is static, so removing the handler in OnDestroy keeps a destroyed manager
        // from still receiving dispatches.
        SaveUnitName += SaveUnit;
        GlobalEvent.ShowMonsterView += ShowNewMonster;//显示新卡
        GlobalEvent.OnGameOver += GameOver;//通关
        GlobalEvent.OperateTime += IsScenePause; //暂停
    }
    void OnDestroy()
    {
        SaveUnitName -= SaveUnit;
        GlobalEvent.ShowMonsterView -= ShowNewMonster;
        GlobalEvent.OnGameOver -= GameOver;
        GlobalEvent.OperateTime -= IsScenePause;
    }

    #region 游戏玩法
    //是否有新怪物
    public bool HasNewMonster
    {
        // True while the tips list holds any name; ClearList empties it.
        get { return tips.monsterList.Count > 0; }
    }

    //场景暂停
    void IsScenePause(bool isPause)
    {
        if (isPause)
        {
            btn.SetActive(false);
        }
        else
        {
            if (!isOver)
                btn.SetActive(true);
        }
    }

    //通关或游戏结束
    void GameOver(bool result)
    {
        isOver = true;
        btn.SetActive(false);
    }


    public void ClearList()
    {
        tips.monsterList.Clear();
    }

    void SaveUnit(string monsterName)
    {
        if (!string.IsNullOrEmpty(monsterName))
        {
            tips.monsterList.Add(monsterName);
            // The name must parse as an unsigned integer, e.g. "1024" adds 1024.
            newMonster.Add(uint.Parse(monsterName));
        }
    }

    void ShowNewMonster()
    {
        StartCoroutine(tips.ShowMonsterTips());
    }

    //添加新卡保存事件
    static public event Action<string> SaveUnitName;
    static public void DispatchSaveUnitName(string monsterName)
    {
        if (SaveUnitName != null)
            SaveUnitName(monsterName);
    }

    #endregion
}
