/*
 * Keeps one shared index of the level rows from the loaded config, keyed by ID and filled when
 * Instance is first read.
 */
using gamedef;
using System.Collections.Generic;

public class LevelConfigHelper
{
    private static LevelConfigHelper instance;
    private Dictionary<uint, LevelDefine> dic = new Dictionary<uint, LevelDefine>();


    private LevelConfigHelper()
    {
    }

    public static LevelConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LevelConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private void Init()
    {
        LevelFile levelFile = ConfigLoader.Config.Level;
        for (int i = 0; i < levelFile.Property.Count; i++)
        {
            LevelDefine define = levelFile.Property[i];
            // Skipping IDs already present keeps Add from throwing on a repeated ID; the first row
            // stays.
            if (!dic.ContainsKey(define.ID))
            {
                dic.Add(define.ID, define);
            }
        }
    }

    /// <summary>
    /// An unknown ID gives null, so callers must check before reading fields.
    /// </summary>
    public LevelDefine Get(uint id)
    {
        LevelDefine define;
        if (dic.TryGetValue(id, out define))
        {
            return define;
        }
        return null;
    }
}
