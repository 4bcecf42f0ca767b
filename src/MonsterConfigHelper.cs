/*
 * Builds, once and on first access to Instance, a map from monster ID to its config row, and
 * serves every lookup from that map.
 */
using System.Collections.Generic;
using gamedef;

public class MonsterConfigHelper
{
    private static MonsterConfigHelper instance;
    private Dictionary<uint, MonsterDefine> dic = new Dictionary<uint, MonsterDefine>();


    private MonsterConfigHelper()
    {
    }

    public static MonsterConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new MonsterConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private void Init()
    {
        MonsterFile monsterFile = ConfigLoader.Config.Monster;
        for (int i = 0; i < monsterFile.Property.Count; i++)
        {
            MonsterDefine define = monsterFile.Property[i];
            // Only the first row for an ID is stored; later rows with the same ID are ignored.
            if (!dic.ContainsKey(define.ID))
            {
                dic.Add(define.ID, define);
            }
        }
    }

    /// <summary>
    /// Gives null for an unknown ID instead of throwing.
    /// </summary>
    public MonsterDefine Get(uint id)
    {
        MonsterDefine define;
        if (dic.TryGetValue(id, out define))
        {
            return define;
        }
        return null;
    }
}
