/*
 * Indexes the special-skill rows of the loaded config by ID and answers lookups from that index.
 * The single instance is made and filled the first time Instance is read, so the config must
 * already be loaded by then.
 */
using System.Collections.Generic;
using gamedef;

public class AbilityConfigHelper
{
    private static AbilityConfigHelper instance;
    private Dictionary<uint, SpecialSkillDefine> dic = new Dictionary<uint, SpecialSkillDefine>();


    private AbilityConfigHelper()
    {
    }

    public static AbilityConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AbilityConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private void Init()
    {
        SpecialSkillFile skillFile = ConfigLoader.Config.SpecialSkill;
        for (int i = 0; i < skillFile.Property.Count; i++)
        {
            SpecialSkillDefine define = skillFile.Property[i];
            // A later row whose ID was already seen is skipped, so the first row wins.
            if (!dic.ContainsKey(define.ID))
            {
                dic.Add(define.ID, define);
            }
        }
    }

    public SpecialSkillDefine Get(uint id)
    {
        SpecialSkillDefine define;
        if (dic.TryGetValue(id, out define))
        {
            return define;
        }
        return null;
    }
}
