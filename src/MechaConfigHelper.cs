/*
 * Answers mecha config queries. Lookups by ID use an index built once on first access to Instance.
 * Queries by Sort scan the config table on each call, and most return the first matching row, so
 * the order of rows in the table decides their result. GetAllMaxMecha instead sorts the matching
 * rows by ID and takes the last.
 */
using gamedef;
using System.Collections.Generic;

public class MechaConfigHelper
{
    private static MechaConfigHelper instance;
    private Dictionary<uint, MechaDefine> dic = new Dictionary<uint, MechaDefine>();


    private MechaConfigHelper()
    {
    }

    public static MechaConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new MechaConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private void Init()
    {
        MechaFile mechaFile = ConfigLoader.Config.Mecha;
        for (int i = 0; i < mechaFile.Property.Count; i++)
        {
            MechaDefine define = mechaFile.Property[i];
            if (!dic.ContainsKey(define.ID))
            {
                dic.Add(define.ID, define);
            }
        }
    }

    public MechaDefine Get(uint id)
    {
        MechaDefine define;
        if (dic.TryGetValue(id, out define))
        {
            return define;
        }
        return null;
    }

    public MechaDefine GetBySort(int sort)
    {
        MechaFile mechaFile = ConfigLoader.Config.Mecha;
        for (int i = 0; i < mechaFile.Property.Count; i++)
        {
            MechaDefine define = mechaFile.Property[i];
            if (define.Sort == sort)
            {
                return define;
            }
        }
        return null;
    }

    public MechaDefine GetMaxMecha(int sort,int starCount)
    {
        MechaFile mechaFile = ConfigLoader.Config.Mecha;
        for (int i = 0; i < mechaFile.Property.Count; i++)
        {
            MechaDefine define = mechaFile.Property[i];
            // Returns the first row of this Sort whose TargetStar is strictly greater than
            // starCount. With starCount 3 and rows of TargetStar 2, 3, 5 in that order, the 5 row
            // is returned.
            if (define.Sort == sort&&define.TargetStar>starCount)
            {
                return define;
            }
        }
        return null;
    }
    /// <summary>
    /// 获取对应基础最低级机甲
    /// </summary>
    public MechaDefine GetLowMecha(int sort)
    {
        MechaDefine mechaDefine = GetBySort(sort);
        if (mechaDefine == null)
        {
            return null;
        }
        // Keeps the thousands part of the ID and adds 1: a first row with ID 3005 leads to ID
        // 3001. The result is null if no row has that ID.
        return Get(mechaDefine.ID / 1000 * 1000 + 1);
    }
    /// <summary>
    /// 获取对应机甲最高等级
    /// </summary>
    public int GetMechaMaxLevel(int sort)
    {
        List<MechaDefine> dList = new List<MechaDefine>();
        MechaFile mechaFile = ConfigLoader.Config.Mecha;
        for (int i = 0; i < mechaFile.Property.Count; i++)
        {
            MechaDefine define = mechaFile.Property[i];
            if (define.Sort == sort)
            {
                dList.Add(define);
            }
        }
       
        // Returns the number of rows of this Sort as the top level; the result is 0 for an unknown
        // Sort.
        return dList.Count;
    }
    /// <summary>
    /// 机甲库数据
    /// </summary>
    public Dictionary<int, MechaDefine> GetAllMecha()
    {
        MechaFile mechaFile = ConfigLoader.Config.Mecha;
        Dictionary<int, MechaDefine> dDic = new Dictionary<int, MechaDefine>();
        for (int i = 0; i < mechaFile.Property.Count; i++)
        {
            // Only the first row of each Sort enters the map.
            if (!dDic.ContainsKey(mechaFile.Property[i].Sort))
            {
                dDic.Add(mechaFile.Property[i].Sort, mechaFile.Property[i]);   
            }
        }
        return dDic;
    }
    /// <summary>
    /// 机甲升级排序
    /// </summary>
    public MechaDefine GetAllMaxMecha(int sort)
    {
        MechaFile mechaFile = ConfigLoader.Config.Mecha;
        List<MechaDefine> dList = new List<MechaDefine>();
        foreach (MechaDefine define in mechaFile.Property)
        {
            if (define.Sort == sort)
            {
                dList.Add(define);
            }
        }
        // When nothing matches, the method returns null instead of indexing an empty list.
        if (dList.Count==0)
        {
            return null;
        }
        dList.Sort(new ComparerMechaID());
        return dList[dList.Count - 1];
    }


    class ComparerMechaID : IComparer<MechaDefine>
    {
        public int Compare(MechaDefine x, MechaDefine y)
        {
            // IDs are unsigned, so 3001 − 3002 wraps to 4294967295; the cast to int turns that
            // into −1, which keeps the order ascending.
            return (int) (x.ID - y.ID);
        }
    }
}
