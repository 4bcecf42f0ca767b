/*
 * Keeps an ID index of the prop rows from the loaded config, built once when Instance is first
 * read. It returns the row for an ID, or null when there is none.
 */
using gamedef;
using System.Collections.Generic;

public class PropConfigHelper
{
    private static PropConfigHelper instance;
    private Dictionary<uint, PropDefine> dic = new Dictionary<uint, PropDefine>();


    private PropConfigHelper()
    {
    }

    public static PropConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PropConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private void Init()
    {
        PropFile propFile = ConfigLoader.Config.Prop;
        for (int i = 0; i < propFile.Property.Count; i++)
        {
            PropDefine define = propFile.Property[i];
            // A repeated ID keeps its first row, and the rest are skipped.
            if (!dic.ContainsKey(define.ID))
            {
                dic.Add(define.ID, define);
            }
        }
    }

    public PropDefine Get(uint id)
    {
        PropDefine define;
        if (dic.TryGetValue(id, out define))
        {
            return define;
        }
        return null;
    }
}
