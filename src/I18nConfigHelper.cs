/*
 * Indexes the localisation rows of the loaded config by their string key and returns the row for a
 * key, or null when the key is absent. The index is filled once, the first time Instance is read.
 */
using System.Collections.Generic;
using gamedef;

public class I18nConfigHelper
{
    private static I18nConfigHelper instance;
    private Dictionary<string, I18nDefine> dic = new Dictionary<string, I18nDefine>();


    private I18nConfigHelper()
    {
    }

    public static I18nConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new I18nConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private void Init()
    {
        I18nFile i18nFile = ConfigLoader.Config.I18n;
        for (int i = 0; i < i18nFile.Property.Count; i++)
        {
            I18nDefine define = i18nFile.Property[i];
            // When two rows share a key, the first one is kept.
            if (!dic.ContainsKey(define.Key))
            {
                dic.Add(define.Key, define);
            }
        }
    }

    public I18nDefine Get(string key)
    {
        I18nDefine define;
        if (dic.TryGetValue(key, out define))
        {
            return define;
        }
        return null;
    }
}
