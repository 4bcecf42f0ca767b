/*
 * Builds a lookup from ID to sign entry out of the loaded config on the first Instance access, so
 * it must not be touched before ConfigLoader has finished. Duplicate IDs keep the first entry, and
 * Get returns null for an unknown ID.
 */
using UnityEngine;
using gamedef;
using System.Collections.Generic;

public class SignConfigHelper
{
    static SignConfigHelper instance;


    Dictionary<uint, SignDefine> dic = new Dictionary<uint, SignDefine>();

    private SignConfigHelper() {}

    public static SignConfigHelper Instance
    {
        get
        {
            if(instance == null)
            {
                instance = new SignConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    void Init()
    {
        SignFile file = ConfigLoader.Config.Sign;
        foreach(var t in file.Property)
        {
            if(!dic.ContainsKey(t.ID))
            {
                dic.Add(t.ID, t);
            }
        }
    }

    public SignDefine Get(uint id)
    {

        SignDefine define;
        if(dic.TryGetValue(id,out define))
        {
            return define;
        }
        return null;
    }
}
