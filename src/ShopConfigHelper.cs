/*
 * Indexes the shop rows of the loaded config by ID on first access to Instance and answers lookups
 * from that index.
 */
using gamedef;
using System.Collections.Generic;

public class ShopConfigHelper
{
    private static ShopConfigHelper instance;
    private Dictionary<uint, ShopDefine> dic = new Dictionary<uint, ShopDefine>();


    private ShopConfigHelper()
    {
    }

    public static ShopConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ShopConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private void Init()
    {
        ShopFile shopFile = ConfigLoader.Config.Shop;
        for (int i = 0; i < shopFile.Property.Count; i++)
        {
            ShopDefine define = shopFile.Property[i];
            // The first row for an ID is kept and later duplicates are skipped.
            if (!dic.ContainsKey(define.ID))
            {
                dic.Add(define.ID, define);
            }
        }
    }

    /// <summary>
    /// An unknown ID gives null, which callers need to check.
    /// </summary>
    public ShopDefine Get(uint id)
    {
        ShopDefine define;
        if (dic.TryGetValue(id, out define))
        {
            return define;
        }
        return null;
    }
}
