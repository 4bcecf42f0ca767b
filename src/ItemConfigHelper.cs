/*
 * Looks up item rows by ID from an index built from the loaded config the first time Instance is
 * read.
 */
using gamedef;
using System.Collections.Generic;

public class ItemConfigHelper
{
    private static ItemConfigHelper instance;
    private Dictionary<uint, ItemDefine> dic = new Dictionary<uint, ItemDefine>();


    private ItemConfigHelper()
    {
    }

    public static ItemConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ItemConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private void Init()
    {
        ItemFile itemFile = ConfigLoader.Config.Item;
        for (int i = 0; i < itemFile.Property.Count; i++)
        {
            ItemDefine define = itemFile.Property[i];
            // A duplicate ID keeps its first row; later rows with that ID are skipped.
            if (!dic.ContainsKey(define.ID))
            {
                dic.Add(define.ID, define);
            }
        }
    }

    /// <summary>
    /// Returns null rather than throwing for an ID with no row in the table, so callers must check
    /// before reading fields.
    /// </summary>
    public ItemDefine Get(uint id)
    {
        ItemDefine define;
        if (dic.TryGetValue(id, out define))
        {
            return define;
        }
        return null;
    }
}
