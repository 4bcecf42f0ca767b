/*
 * Measures elapsed real time against stored timestamps to decide whether timed features have come
 * due. CheckTime dispatches by TimeType: box timers compare the seconds since a saved key with
 * config limits and reset the key once the limit is passed, mode timers compare against per-mode
 * config values, and task time checks for a new calendar day, clearing daily task data and
 * granting the free box counts again. Checks that find their data report through the refresh or
 * unRefresh callback. LogonTime only reports the isTomorrow flag left by the last TaskTime check,
 * and sign-in state is computed separately through CheckSignTime.
 */
using UnityEngine;
using System;
using gamedef;
using System.Collections.Generic;
/// <summary>
/// 时间控制系统
/// </summary>
public class TimeController : BaseSingleton<TimeController>
{

    /// <summary>
    /// Starts false and is changed only by InitTaskTime, so LogonTime reports false until a
    /// TaskTime check has run.
    /// </summary>
    private bool isTomorrow=false;



    /// <summary>
    /// 时间数据类
    /// </summary>
    public class TimeData
    {
        //时间
        public System.TimeSpan timeDur;

        //是否出界
        public bool isOutTime;

        /// <summary>
        /// isOutTime true means timeDur has passed the limit that applies to the check.
        /// </summary>
        public TimeData(System.TimeSpan timeDur, bool isOutTime)
        {
            this.timeDur = timeDur;
            this.isOutTime = isOutTime;
        }
    }

    /// <summary>
    /// 时间类型
    /// </summary>
    /// 
    public enum TimeType
    {
        /// <summary>
        /// 宝箱类型
        /// </summary>
        BoxTime,
        /// <summary>
        /// 机甲宝箱类型
        /// </summary>
        MechaBoxTime,
        /// <summary>
        /// 签到类型
        /// </summary>
        SignTime,

        /// <summary>
        /// play mode time
        /// </summary>
        ModeTime,

        /// <summary>
        /// 每日登陆类型
        /// </summary>
        LogonTime,

        /// <summary>
        /// 任务时间类型
        /// </summary>
        TaskTime
    }

    /// <summary>
    /// 刷新
    /// </summary>
    /// <param name="time">时间</param>
    public delegate void Refresh(TimeData timer = null);

    /// <summary>
    /// 未刷新
    /// </summary>
    /// <param name="timer">时间</param>
    public delegate void UnRefresh(TimeData timer = null);

    /// <summary>
    /// Runs the daily key check once when the component starts.
    /// </summary>
    void Start()
    {
        RefreshTime();
    }
    /// <summary>
    /// 刷新时间
    /// </summary>
    public void RefreshTime()
    {

        // The first run only records today's date, so no item is granted until a later day.
        if (!PlayerPrefs.HasKey("LastSignData"))
            PlayerPrefs.SetString("LastSignData", DateTime.Today.ToString("yyyy-MM-dd HH:mm:ss"));
        else
        {
            var time = Convert.ToDateTime(PlayerPrefs.GetString("LastSignData"));
            // Compares calendar days only, because the saved value is DateTime.Today at midnight.
            if (time.Date != DateTime.Today)
            {
                // On a new day, item 30001 is set to count 1 if the Freekey preference is absent
                // or the saved count is zero, and otherwise the existing count is kept.
                if (!PlayerPrefs.HasKey("Freekey"))
                {
                    SaveDataManager.Instance.SaveItemData(new SaveDataManager.ItemData(30001, 1)); ;
                }
                else if (SaveDataManager.Instance.GetItemData(30001).itemCount == 0)
                {
                    SaveDataManager.Instance.SaveItemData(new SaveDataManager.ItemData(30001, 1));
                }
                // Stamps today's date so later calls on the same day skip the grant.
                PlayerPrefs.SetString("LastSignData", DateTime.Today.ToString("yyyy-MM-dd HH:mm:ss"));
            }
        }

    }

    /// <summary>
    /// 获取时间
    /// </summary>
    /// <returns></returns>
    public System.DateTime GetTime()
    {
        return System.DateTime.Now;
    }

    /// <summary>
    /// 验证时间
    /// </summary>
    /// <param name="call">时间出界调用函数</param>
    public void CheckTime(TimeType timeType, Refresh refresh, UnRefresh unRefresh, string playerData =null)
    {
        // A box check with no saved timestamp key invokes neither callback.
        switch (timeType)
        {
            case TimeType.BoxTime:
              
                if (PlayerPrefs.HasKey("BuykeyTime"))
                {
                    var timerDur = SubTime("BuykeyTime");

                    // BoxTimeCalculate also rewrites BuykeyTime once the limit is passed, so the
                    // next check measures from that moment.
                    var timeData = BoxTimeCalculate(timerDur);
                    if (timeData.isOutTime)
                    {
                        if (refresh != null) refresh(timeData);
                    }
                    else
                    {
                        if (unRefresh != null) unRefresh(timeData);
                    }
                }

                break;
            case TimeType.MechaBoxTime:
                if (PlayerPrefs.HasKey("MechaKeyTime"))
                {
                    var timerDur = SubTime("MechaKeyTime");
                    var timeData = MechaBoxTimeCalculate(timerDur);
                    if (timeData.isOutTime)
                    {
                        if (refresh != null) refresh(timeData);
                    }
                    else
                    {
                        if (unRefresh != null) unRefresh(timeData);
                    }
                }
                break;
            case TimeType.LogonTime:
                // Reports the flag left by the last TaskTime check and passes no TimeData.
                if (isTomorrow)
                {
                    if (refresh != null) refresh();
                }
                else
                {
                    if (unRefresh != null) unRefresh();
                }
                
                break;

            case TimeType.ModeTime:
                // SubTime creates the key with the current time when it is missing, so the first
                // check for a mode measures roughly zero.
                var timer = SubTime(playerData);
                var data = new TimeData(timer, false);
                // Any key other than these three keeps the default data with isOutTime false,
                // which leads to unRefresh.
                switch (playerData)
                {
                    case "WujingModeTime":
                         data = ModeTimeCalculate(timer, playerData, ConfigLoader.Config.GameConfig.Property[0].WuJingModeTime);
                        break;
                    case "MechaModeTime":
                        data = ModeTimeCalculate(timer, playerData, ConfigLoader.Config.GameConfig.Property[0].MechaModeTime);
                        break;
                    case "JinbiModeTime":
                        data = ModeTimeCalculate(timer, playerData, ConfigLoader.Config.GameConfig.Property[0].JinBiModeTime);
                        break;
                }
                if (data.isOutTime)
                {
                    if (refresh != null) refresh(data);
                }
                else
                {
                    if (unRefresh != null) unRefresh(data);
                }
                break;
            case TimeType.SignTime:
                break;
            case TimeType.TaskTime:
                // Wraps the callbacks so InitTaskTime can call them without TimeData.
                InitTaskTime(() => {
                    if (refresh != null) refresh();
                }, () => {
                    if (unRefresh != null) unRefresh();
                });
                break;
        }
    }

    /// <summary>
    /// 验证签到时间
    /// </summary>
    /// <param name="day"></param>
    public void CheckSignTime(int day, System.Action<SignController.SignType> refresh)
    {
     // Passes the computed SignType straight to the caller's callback.
     var type=   CheckSignDay(day);
     if (refresh != null) refresh(type);
    }

    /// <summary>
    /// 时间差
    /// </summary>
    private System.TimeSpan SubTime(string lastTime)
    {
        System.TimeSpan timer = new System.TimeSpan();
        System.DateTime lastDateTime = new System.DateTime();
        if (PlayerPrefs.HasKey(lastTime))
            lastDateTime = System.Convert.ToDateTime(SaveDataManager.Instance.Get<string>(lastTime));
        else
        {
            // A missing key is stored as the current time and read back, so the first call returns
            // a span near zero.
            SaveDataManager.Instance.Save<string>(System.DateTime.Now.ToString(), lastTime);
            lastDateTime = System.Convert.ToDateTime(SaveDataManager.Instance.Get<string>(lastTime));
        }

        System.DateTime nowDate = System.DateTime.Now;
        System.TimeSpan lastTimes = new System.TimeSpan(lastDateTime.Ticks);
        System.TimeSpan nowTimes = new System.TimeSpan(nowDate.Ticks);
        // Duration makes the span non-negative, so a stored time 10 minutes ahead and one 10
        // minutes behind both give 10 minutes.
        timer = lastTimes.Subtract(nowTimes).Duration();
        return timer;
    }

    /// <summary>
    /// 宝箱时间处理
    /// </summary>
    /// <param name="timer"></param>
    private TimeData BoxTimeCalculate(System.TimeSpan timer)
    {
        TimeData data = new TimeData(timer, false);
        // The comparison is strict: with FreeBoxTime 3600, 3600 seconds elapsed is still not out
        // of time, while 3601 is.
        if (timer.TotalSeconds > ConfigLoader.Config.GameConfig.Property[0].FreeBoxTime)
        {
            // Resetting the stamp here restarts the cooldown at the moment it is found expired.
            SaveDataManager.Instance.Save<string>(System.DateTime.Now.ToString(), "BuykeyTime");
            data.isOutTime = true;
        }

        return data;
    }


    private TimeData MechaBoxTimeCalculate(TimeSpan timer)
    {
        TimeData data = new TimeData(timer, false);
        // Same rule as BoxTimeCalculate, using the MechaBoxTime limit and the MechaKeyTime key.
        if (timer.TotalSeconds > ConfigLoader.Config.GameConfig.Property[0].MechaBoxTime)
        {
            SaveDataManager.Instance.Save<string>(System.DateTime.Now.ToString(), "MechaKeyTime");
            data.isOutTime = true;
        }

        return data;
    }

    /// <summary>
    /// modelTime
    /// </summary>
    /// <param name="timer"></param>
    private TimeData ModeTimeCalculate(TimeSpan timer, string ID, float time)
    {
        TimeData data = new TimeData(timer, false);
        // Nothing is saved here, so the mode's key keeps its old time, and the ID argument is not
        // read.
        if (timer.TotalSeconds > time)
        {
            data.isOutTime = true;
        }
        return data;
    }


    /// <summary>
    /// 验证限时礼包时间
    /// </summary>
    /// <param name="refresh"></param>
    public void CheckShopLimitPackage(out double durTime,System.DateTime lastTime,float remainTime,Action refresh,Action unrefresh=null)
    {
        // The elapsed seconds from lastTime to now go out through durTime even when neither
        // callback is given.
        TimeSpan lastSpan = new System.TimeSpan(lastTime.Ticks);

        TimeSpan nowSpan = new System.TimeSpan(System.DateTime.Now.Ticks);

        TimeSpan timer = nowSpan.Subtract(lastSpan).Duration();
        durTime= timer.TotalSeconds;
        // refresh fires once elapsed reaches remainTime: with remainTime 600, 600.4 seconds
        // elapsed calls refresh and 599 calls unrefresh.
        if (durTime - remainTime >= 0)
        {
            if (refresh != null) refresh();
        }
        else
        {
            if (unrefresh != null) unrefresh();
        }
    }

    /// <summary>
    /// 清除任务数据 每日任务和通用任务
    /// </summary>
    private void ClearTaskData()
    {
        // Drops the DailyActivity key, then resets every DailyTask entry with MissionType 0 or 2
        // to 0 before the daily mission init save.
        SaveDataManager.Instance.DeleteKey("DailyActivity");
       
        foreach (var item in ConfigLoader.Config.DailyTask.Property)
        {
            if (item.MissionType == 0 || item.MissionType == 2)
                SaveDataManager.Instance.ResetDailyData(new SaveDataManager.DailyData(item.ID, 0));
        }
        SaveDataManager.Instance.SaveDailyMissionInit();
    }
    /// <summary>
    /// 初始化每日任务时间
    /// </summary>
    /// <param name="refresh"></param>
    private void InitTaskTime(Action call, Action noCall=null)
    {
        var date = SaveDataManager.Instance.Get<string>("LastDate");

        // No saved LastDate is treated as a first visit and handled as a new day.
        if (string.IsNullOrEmpty(date))
        {
            SaveDataManager.Instance.Save<string>(System.DateTime.Now.ToString(), "LastDate");
            ClearTaskData();
            isTomorrow = true;
            if (call != null) call();
            Debug.Log("第一次来到游戏,任务已经初始化");
            //赠送每日的免费购物券
            SaveDataManager.Instance.Save<int>(ConfigLoader.Config.GameConfig.Property[0].FreeBoxOpenCount, "FreeBoxOpenCount");
            SaveDataManager.Instance.Save<int>(ConfigLoader.Config.GameConfig.Property[0].MechaBoxOpenCount, "MechaBoxOpenCount");
            return;
        }

        var lastDate =Convert.ToDateTime(date);
        var nowDate = GetTime();

        // When the clock is at or before LastDate, neither callback runs and isTomorrow is left
        // unchanged.
        if (nowDate > lastDate)
        {
            // Any larger date field counts as a new day, so last on the 31st and now on the 1st of
            // the next month passes through Month. Since nowDate is already later, any later
            // calendar day makes one of these true.
            if (nowDate.Year > lastDate.Year || nowDate.Month > lastDate.Month || nowDate.Day > lastDate.Day)
            {
                // LastDate becomes the current time rather than midnight, which works because only
                // the date parts are compared.
                SaveDataManager.Instance.Save<string>(System.DateTime.Now.ToString(), "LastDate");
                ClearTaskData();
                isTomorrow = true;
                if (call != null) call();
                Debug.Log("任务刷新时间已经到了,已刷新");
                //每天赠送每日的免费购物券
                SaveDataManager.Instance.Save<int>(ConfigLoader.Config.GameConfig.Property[0].FreeBoxOpenCount, "FreeBoxOpenCount");
                SaveDataManager.Instance.Save<int>(ConfigLoader.Config.GameConfig.Property[0].MechaBoxOpenCount, "MechaBoxOpenCount");
            }
            else
            {
                isTomorrow = false;
                if (noCall != null) noCall();
                Debug.Log("任务没到时间刷新");
            }

        }
    }

    /// <summary>
    /// 检查签到
    /// </summary>
    /// <param name="day"></param>
    /// <returns></returns>
    private SignController.SignType CheckSignDay(int dayCount )
    {
        // With no SignDate saved, only day index 0 can be signed, and every other index is NoSign.
        var type = SignController.SignType.None;
        var day = SaveDataManager.Instance.Get<int>("SignDay");

        var date = SaveDataManager.Instance.Get<string>("SignDate");

        if (string.IsNullOrEmpty(date))
        {
            //这是第一次签到
            if (dayCount == 0)
            {
                type = SignController.SignType.CanSign;
                return type;
            }
            else
            {
                type = SignController.SignType.NoSign;
                return type;
            }
           
        }
        else
        {
            // With a saved date, the decision goes to SignDateCheck.
            type= SignDateCheck(dayCount);
        }

        return type;
    }

    private SignController.SignType SignDateCheck(int dayCount )
    {
        var type = SignController.SignType.None;
        var day = SaveDataManager.Instance.Get<int>("SignDay");

        var date = SaveDataManager.Instance.Get<string>("SignDate");

        if (string.IsNullOrEmpty(date))
        {
            type= SignController.SignType.NoSign;
            return type;
        }

        var LastDate = Convert.ToDateTime(date);
        var nowDate = GetTime();


        // With SignDay 3, index 5 is NoSign, index 1 is HasSign, and index 3 is CanSign only on a
        // later calendar day.
        if (day < dayCount)
        {
            type = SignController.SignType.NoSign;
        }

        else if( day == dayCount)
        {
            // If the clock is not later than SignDate, the result stays None.
            if(nowDate>LastDate)
            {
                if (nowDate.Year > LastDate.Year || nowDate.Month > LastDate.Month || nowDate.Day > LastDate.Day)
                {
                    type = SignController.SignType.CanSign;
                }
                else
                {
                    type = SignController.SignType.NoSign;
                }

            }

         
        }
        else
        {
            type=SignController.SignType.HasSign;
        }
        return type;
    }

    private static Dictionary<string, int> md;

}
