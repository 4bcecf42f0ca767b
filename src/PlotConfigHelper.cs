/*
 * Looks up plot rows by ID through an index filled from the loaded config the first time Instance
 * is read.
 */
using gamedef;
using System.Collections.Generic;

public class PlotConfigHelper
{
    private static PlotConfigHelper instance;
    private Dictionary<uint, PlotDefine> dic = new Dictionary<uint, PlotDefine>();


    private PlotConfigHelper()
    {
    }

    public static PlotConfigHelper Instance
    {
        get
        {
            // The null check makes the index load only once; every later read returns the same
            // instance.
            if (instance == null)
            {
                instance = new PlotConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private void Init()
    {
        PlotFile plotFile = ConfigLoader.Config.Plot;
        for (int i = 0; i < plotFile.Property.Count; i++)
        {
            PlotDefine define = plotFile.Property[i];
            // The first row with a given ID wins over later duplicates.
            if (!dic.ContainsKey(define.ID))
            {
                dic.Add(define.ID, define);
            }
        }
    }

    /// <summary>
    /// A missing ID gives null, which the caller must handle.
    /// </summary>
    public PlotDefine Get(uint id)
    {
        PlotDefine define;
        if (dic.TryGetValue(id, out define))
        {
            return define;
        }
        return null;
    }
}
