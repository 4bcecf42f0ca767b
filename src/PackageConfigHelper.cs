using gamedef;
using System.Collections.Generic;

/// <summary>
/// Lazy singleton mapping package ids to their config rows; duplicate ids keep the first row.
/// </summary>
public class PackageConfigHelper
{
    private static PackageConfigHelper instance;
    private Dictionary<uint, PackageDefine> testDic = new Dictionary<uint, PackageDefine>();


    private PackageConfigHelper()
    {
    }

    public static PackageConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PackageConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private void Init()
    {
        PackageFile itemFile = ConfigLoader.Config.Package;
        for (int i = 0; i < itemFile.Property.Count; i++)
        {
            PackageDefine define = itemFile.Property[i];
            if (!testDic.ContainsKey(define.ID))
            {
                testDic.Add(define.ID, define);
            }
        }
    }

    /// <summary>
    /// Returns null for an unknown id.
    /// </summary>
    public PackageDefine Get(uint id)
    {
        PackageDefine define;
        if (testDic.TryGetValue(id, out define))
        {
            return define;
        }
        return null;
    }
}
