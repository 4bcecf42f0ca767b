/*
 * Runs the timed mecha challenge. When the level type is MechaLevel, it swaps the battle UI to the
 * challenge layout. When the MechaLevelStartGame event fires, it spawns after one second and
 * starts a countdown coroutine. The countdown grants 10 gold per second of play, shows the
 * remaining time and dispatches a won game-over once the configured time is used up. The
 * MechaLevelPropTwo event freezes that countdown through StopTime, which stops the coroutine by
 * name and restarts it later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TDTK;
 
using System;

public class BossGame : MonoBehaviour
{
   
    private Text timeText;  //计时器
    // Kept across a freeze, so the countdown resumes where it stopped.
    private double indexTime;
    /// <summary>
    /// Seconds of game time counted so far; because it is a field, a restarted countdown goes on
    /// from it.
    /// </summary>
    private double totalTime;
    
   
    void Awake()
    {
        if (LocalModel.Instance.levelType == LocalModel.LevelType.MechaLevel)
        {
            Debug.Log("机甲挑战模式");
        }
        timeText = UITools.RecursiveSearch(transform, "BossTimer").GetComponent<Text>();
    }

    void Start()
    {
        if (LocalModel.Instance.levelType == LocalModel.LevelType.MechaLevel)
        {
            InitUI();
        }
    }

    void OnEnable()
    {
        GlobalEvent.MechaLevelStartGame += MechaLevelStartGame;
        GlobalEvent.MechaLevelPropTwo += StopTime;
        
    }

    void OnDisable()
    {
        GlobalEvent.MechaLevelStartGame -= MechaLevelStartGame;
        GlobalEvent.MechaLevelPropTwo -= StopTime;
    }

    void InitUI()
    {
        UITools.RecursiveSearch(transform, "CanvasMain").FindChild("AllUI").gameObject.SetActive(false);
        UITools.RecursiveSearch(transform, "CanvasMain").FindChild("FunctionUI").gameObject.SetActive(true);
        UITools.RecursiveSearch(transform,"GoldTimer").gameObject.SetActive(true);
        BaseSingleton<BattleUIHUD>.Instance.transform.FindChild("MechaHeadGrid").gameObject.SetActive(false);
        BaseSingleton<BattleUIHUD>.Instance.transform.FindChild("NextWaveTag").gameObject.SetActive(false);
        BaseSingleton<PlayerController>.Instance.transform.FindChild("Mode").gameObject.SetActive(false);
        BaseSingleton<PlayerController>.Instance.transform.FindChild("shadow").gameObject.SetActive(false);
        
    }
    
    void MechaLevelStartGame()
    {
        UITools.RecursiveSearch(transform, "CanvasMain").FindChild("AllUI").gameObject.SetActive(true);
        StartCoroutine(PlayGame());
    }
    IEnumerator PlayGame()
    {
        yield return new WaitForSeconds(1.0f);
        SpawnManager.Spawn();
        // Started by name so that StopCoroutine("StartTime") in StopTime can stop it.
        StartCoroutine("StartTime");
    }
    

    IEnumerator StartTime()
    {
        // lastTime is reset each time the coroutine starts, so the seconds spent frozen are never
        // added.
        float lastTime = Time.realtimeSinceStartup;
        float time = ConfigLoader.Config.GameConfig.Property[0].MechaLevelTime;
        TimeSpan nowTime = new TimeSpan(0, 0, 0, 0, 0);
        TimeSpan allTime = new TimeSpan(0, 0, 0, 0, 0);
        TimeSpan tempTime = new TimeSpan(0, 0, 0, 0, 0);

        while (true)
        {
            // Real time scaled by Time.timeScale, so the clock stands still while timeScale is 0.
            float deltaTime = (Time.realtimeSinceStartup - lastTime) * Time.timeScale;
             lastTime = Time.realtimeSinceStartup;
             totalTime += deltaTime;
             indexTime += deltaTime;
             // Once more than one second has built up, 10 gold is granted and the counter goes
             // back to zero, dropping whatever exceeded one second.
             if (indexTime > 1.0f)
             {
                List<int> gRewardValue = new List<int>();
                gRewardValue.Add(10);
                ResourceManager.GainResource(gRewardValue, null, true);
                indexTime = 0.0f;
            }
            nowTime = new TimeSpan(0, 0, 0, 0, (int)(totalTime* 1000));
            allTime = new TimeSpan(0, 0, 0, 0, (int)(time*1000));
            // Remaining time as an absolute difference: with a 120 s limit and 30.5 s run it is
            // 89.5 s, and the text reads 01/29/50.
            tempTime = nowTime.Subtract(allTime).Duration();

            string hours = tempTime.Hours.ToString().PadLeft(2, '0');
            string min = tempTime.Minutes.ToString().PadLeft(2, '0');
            string sec = tempTime.Seconds.ToString().PadLeft(2, '0');
            string milsec = (tempTime.Milliseconds/10).ToString().PadLeft(2, '0');
            timeText.text = min + "/" + sec + "/" + milsec;//设置剩余时间
            if (totalTime>= time)
            {
                 GlobalEvent.DispatchOnGameOver(true);  
                break;
            }
            yield return null;
        }
        
    }

    /// <summary>
    /// Pauses the countdown and the gold for 3.5 s; the restart goes on from the time already
    /// run. A freeze during the pause moves the restart on instead of queueing a second one, and
    /// before the countdown has started there is nothing to pause.
    /// </summary>
    void StopTime()
    {
        if (!GameControl.IsGameStarted())
        {
            return;
        }
        StopCoroutine("StartTime");
        CancelInvoke("RestartTime");
        Invoke("RestartTime", 3.5f); 
    }

    void RestartTime()
    {
        StartCoroutine("StartTime");
    }
}
