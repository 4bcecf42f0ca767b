/*
 * Gives the mission row with a given ID from an index built from the loaded config when Instance
 * is first read, so the config must be loaded before that.
 */
using gamedef;
using System.Collections.Generic;

public class MissionConfigHelper
{
    private static MissionConfigHelper instance;
    private Dictionary<uint, MissionDefine> dic = new Dictionary<uint, MissionDefine>();


    private MissionConfigHelper()
    {
    }

    public static MissionConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new MissionConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private void Init()
    {
        MissionFile missionFile = ConfigLoader.Config.Mission;
        for (int i = 0; i < missionFile.Property.Count; i++)
        {
            MissionDefine define = missionFile.Property[i];
            // A repeated ID is skipped, so the earliest row is the one kept.
            if (!dic.ContainsKey(define.ID))
            {
                dic.Add(define.ID, define);
            }
        }
    }

    /// <summary>
    /// Returns null when no row has the ID.
    /// </summary>
    public MissionDefine Get(uint id)
    {
        MissionDefine define;
        if (dic.TryGetValue(id, out define))
        {
            return define;
        }
        return null;
    }
}
