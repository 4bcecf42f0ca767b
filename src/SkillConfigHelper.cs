/*
 * Lazy singleton that indexes the config's skill entries by ID on the first Instance access, which
 * requires the config to be loaded already. Get looks the ID up in that index, while GetBySort and
 * GetMax scan the config list directly by Sort.
 */
using UnityEngine;
using System.Collections;
using gamedef;
using System.Collections.Generic;

public class SkillConfigHelper {
    static SkillConfigHelper instance;


    Dictionary<uint, SkillDefine> dic = new Dictionary<uint, SkillDefine>();

    private SkillConfigHelper() {}

    public static SkillConfigHelper Instance
    {
        get
        {
            if(instance == null)
            {
                instance = new SkillConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    void Init()
    {
        SkillFile file = ConfigLoader.Config.Skill;
        foreach(var t in file.Property)
        {
            // Duplicate IDs keep the first entry in file order.
            if(!dic.ContainsKey(t.ID))
            {
                dic.Add(t.ID, t);
            }
        }
    }

    public SkillDefine Get(uint id)
    {

        SkillDefine define;
        if(dic.TryGetValue(id,out define))
        {
            return define;
        }
        return null;
    }

    /// <summary>
    /// Returns the first entry of that sort in config order, or null if there is none.
    /// </summary>
    public SkillDefine GetBySort(int sort)
    {
        SkillFile file = ConfigLoader.Config.Skill;
        foreach(var t in file.Property)
        {
            if(t.Sort == sort)
            {
               return t;
            }

        }
        return null;
    }

    /// <summary>
    /// Sorts the skills of that sort by ascending ID and returns the last, which has the highest
    /// ID; for example, sort 2 with IDs 20101 and 20105 gives 20105. At least one skill of that
    /// sort must exist, because an empty list makes the index -1 and throws.
    /// </summary>
    public SkillDefine GetMax(int sort)
    {
        SkillFile file = ConfigLoader.Config.Skill;
        List<SkillDefine> list = new List<SkillDefine>();
        foreach(var t in file.Property)
        {
            if(t.Sort == sort)
            {
                list.Add(t);
            }
        }
        list.Sort(new CompareID());
        return list[list.Count-1];
    }

    private class CompareID : IComparer<SkillDefine>
    {
        public int Compare(SkillDefine x, SkillDefine y)
        {
            return (int)(x.ID - y.ID);
        }
    }
}
