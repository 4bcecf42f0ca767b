/*
 * Holds the daily-task rows of the loaded config: an ID index built once on first access to
 * Instance, plus two queries that filter rows by mission type. The queries read the config table
 * on every call rather than the index, so they also return rows whose ID repeats.
 */
using System.Collections.Generic;
using gamedef;

public class DailyTaskConfigHelper
{
    private static DailyTaskConfigHelper instance;
    private Dictionary<uint, DailyTaskDefine> dic = new Dictionary<uint, DailyTaskDefine>();


    private DailyTaskConfigHelper()
    {
    }

    public static DailyTaskConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new DailyTaskConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private void Init()
    {
        DailyTaskFile dailyTaskFile = ConfigLoader.Config.DailyTask;
        for (int i = 0; i < dailyTaskFile.Property.Count; i++)
        {
            DailyTaskDefine define = dailyTaskFile.Property[i];
            // For a repeated ID only the first row is indexed.
            if (!dic.ContainsKey(define.ID))
            {
                dic.Add(define.ID, define);
            }
        }
    }

   /// <summary>
   /// 任务数量
   /// </summary>
    public List<DailyTaskDefine>GetDailyTaskList(int missionType)
    {
        // A new list of the matching rows in table order; it is empty when no row has this mission
        // type.
        List<DailyTaskDefine> dList = new List<DailyTaskDefine>();
        DailyTaskFile configFile = ConfigLoader.Config.DailyTask;
        for (int i = 0; i < configFile.Property.Count; i++)
        {
            if (configFile.Property[i].MissionType == missionType)
            {
                dList.Add(configFile.Property[i]);
            }
        }
        return dList;
    }
    /// <summary>
    /// 奖励
    /// </summary>
    public List<DailyTaskDefine>GetDailyRewardList(int missionType)
    {
        // Uses the same filter as GetDailyTaskList, so both methods return the same rows for a
        // given type.
        List<DailyTaskDefine> dList = new List<DailyTaskDefine>();
        DailyTaskFile configFile = ConfigLoader.Config.DailyTask;
        for (int i = 0; i < configFile.Property.Count; i++)
        {
            if (configFile.Property[i].MissionType == missionType)
            {
                dList.Add(configFile.Property[i]);
            }
        }
        return dList;
    }

    public DailyTaskDefine Get(uint id)
    {
        DailyTaskDefine define;
        if (dic.TryGetValue(id, out define))
        {
            return define;
        }
        return null;
    }
}
