/*
 * Serves obstacle config rows by ID from a shared index that is filled from the loaded config the
 * first time Instance is read.
 */
using System.Collections.Generic;
using gamedef;

public class ObstacleConfigHelper
{
    private static ObstacleConfigHelper instance;
    private Dictionary<uint, ObstacleDefine> dic = new Dictionary<uint, ObstacleDefine>();


    private ObstacleConfigHelper()
    {
    }

    public static ObstacleConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ObstacleConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private void Init()
    {
        ObstacleFile obstacleFile = ConfigLoader.Config.Obstacle;
        for (int i = 0; i < obstacleFile.Property.Count; i++)
        {
            ObstacleDefine define = obstacleFile.Property[i];
            // The ContainsKey check keeps Dictionary.Add from throwing on repeated IDs; the first
            // row wins.
            if (!dic.ContainsKey(define.ID))
            {
                dic.Add(define.ID, define);
            }
        }
    }

    /// <summary>
    /// Returns null when the ID is not in the table.
    /// </summary>
    public ObstacleDefine Get(uint id)
    {
        ObstacleDefine define;
        if (dic.TryGetValue(id, out define))
        {
            return define;
        }
        return null;
    }
}
