/*
 * Lazy singleton that indexes the config's tower entries by ID on the first Instance access and
 * also keeps them in file order in a list; the config must be loaded first. The ID getters build
 * an ID arithmetically and look it up, returning null if it is absent. GetList filters the ordered
 * list by SortIndex.
 */
using UnityEngine;
using gamedef;
using System.Collections.Generic;

public class TowerConfigHelper
{
    static TowerConfigHelper instance;


    Dictionary<uint, TowerDefine> dic = new Dictionary<uint, TowerDefine>();

    List<TowerDefine> list = new List<TowerDefine>();

    private TowerConfigHelper() {}

    public static TowerConfigHelper Instance
    {
        get
        {
            if(instance == null)
            {
                instance = new TowerConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    void Init()
    {
        TowerFile file = ConfigLoader.Config.Tower;
        foreach(var t in file.Property)
        {
            if(!dic.ContainsKey(t.ID))
            {
                dic.Add(t.ID, t);
            }
            if(!list.Contains(t))
            {
                list.Add(t);
            }
        }
    }

    /// <summary>
    /// Example: sortIndex 3 gives ID 300101, and GetHighTower(3) gives 300605.
    /// </summary>
    public TowerDefine GetLowTower(int sortIndex)
    {
        //101
        return Get((uint)(sortIndex*100000+101));
    }


    public TowerDefine GetHighTower(int sortIndex)
    {
        //605
        return Get((uint)(sortIndex*100000+605));
    }

    /// <summary>
    /// IDs are index×100000 + sort×100 + a final digit; for example, index 2 and sort 4 give 200401
    /// here and 200405 in GetCurrentHighTower.
    /// </summary>
    public TowerDefine GetCurrentLowTower(int index,int  sort)
    {
        return Get((uint)(index*100000+sort*100+1));
    }

    public TowerDefine GetCurrentHighTower(int index,int  sort)
    {
        return Get((uint)(index*100000+sort*100+5));
    }

    /// <summary>
    /// Returns a new list on each call, in config order, and an empty list if nothing matches.
    /// </summary>
    public List<TowerDefine> GetList(int  sortIndex)
    {
        List<TowerDefine> tempList = new List<TowerDefine>();
        foreach(var t in list)
        {
            //sortIndex
            if(t.SortIndex == sortIndex)
            {
                tempList.Add(t);
            }
        }
        return tempList;
    }

    public TowerDefine Get(uint id)
    {
        TowerDefine define;
        if(dic.TryGetValue(id, out define))
        {
            return define;
        }
        return null;
    }

}
