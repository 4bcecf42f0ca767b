/*
 * Maps package IDs to their rows in the loaded config. The single instance fills the map on first
 * access, and Get answers from it, giving null for IDs it lacks.
 */
using gamedef;
using System.Collections.Generic;

public class PackageConfigHelper
{
    private static PackageConfigHelper instance;
    private Dictionary<uint, PackageDefine> dic = new Dictionary<uint, PackageDefine>();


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
                // Init runs right after construction, so no caller ever sees an empty index.
                instance.Init();
            }
            return instance;
        }
    }

    private void Init()
    {
        PackageFile packageFile = ConfigLoader.Config.Package;
        for (int i = 0; i < packageFile.Property.Count; i++)
        {
            PackageDefine define = packageFile.Property[i];
            // On a duplicate ID the first row is kept.
            if (!dic.ContainsKey(define.ID))
            {
                dic.Add(define.ID, define);
            }
        }
    }

    public PackageDefine Get(uint id)
    {
        PackageDefine define;
        if (dic.TryGetValue(id, out define))
        {
            return define;
        }
        return null;
    }
}
