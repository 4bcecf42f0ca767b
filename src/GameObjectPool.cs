/*
 * Reuses instances by pool key and caches loaded prefabs by name. CreateObject first looks for an
 * inactive instance under "key/objName". If none exists, it loads the prefab from Resources at
 * "path/objName", caching it by name, and instantiates a new instance under the same pool key.
 * Instances return to the pool by being deactivated through MyDestory.
 */
using System.Collections.Generic;
using UnityEngine;
public class GameObjectPool : MonoBehaviour {

    /// <summary>
    /// Instance lists are keyed by key + "/" + objName, so key "A" and objName "B" use "A/B";
    /// loaded prefabs are keyed by objName alone.
    /// </summary>
    static Dictionary<string, List<GameObject>> dic = new Dictionary<string, List<GameObject>>();
    static Dictionary<string, List<GameObject>> loadRes = new Dictionary<string, List<GameObject>>();
	static void Add(string key,GameObject go)
    {
        if(!dic.ContainsKey(key))
        {
            dic.Add(key, new List<GameObject>());
        }
        dic[key].Add(go);
    }

    static void AddRes(string key, GameObject go)
    {
        if (!loadRes.ContainsKey(key))
        {
            loadRes.Add(key, new List<GameObject>());
        }
        loadRes[key].Add(go);
    }
    #region 切换scene 时清楚缓存池
    public static void MyDestory(GameObject destoryGo)//new scene 删除实例(点击按钮跳转scene 时)
    {
        destoryGo.SetActive(false);
    }

    #endregion
    /// <summary>
    /// 找到可以使用的游戏物体
    /// activeSelf
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    static GameObject FindUsable(string key)
    {
        if(dic.ContainsKey(key))
        {
            for(int i=0;i< dic[key].Count;i++)
            {
                // Null entries, such as destroyed instances, are skipped but stay in the list.
                if(dic[key][i]!=null&&dic[key][i].activeSelf==false)
                {
                    return dic[key][i];
                }
            }
        }
        return null;
    }

    static GameObject FindUsableRes(string key)
    {
        if (loadRes.ContainsKey(key))
        {
            for (int i = 0; i < loadRes[key].Count; i++)
            {
                if (loadRes[key][i] != null)
                {
                    return loadRes[key][i];
                }
            }
        }
        return null;
    }
    /// <summary>
    /// 创建正确的游戏物体
    /// </summary>
    /// <param name="key"></param>
    /// <param name="objName"></param>
    /// <param name="path"></param>
    /// <returns></returns>
     public static GameObject CreateObject(string key, string objName, string path)
    {
        GameObject go = FindUsable(key + "/" + objName);
        if (go != null)
        {
            go.SetActive(true);
        }
        else
        {     
            GameObject res = FindUsableRes(objName);
            if(res==null)
            {
                res =Resources.Load(path + "/" + objName) as GameObject;
                // The prefab is stored under objName alone, so calls with the same objName but
                // different paths share the first one loaded.
                AddRes(objName, res);
            }             
            go = Instantiate(res);
            Add(key + "/" + objName, go);
        }
        return go;    
    }

    /// <summary>
    /// 清楚缓存池中对应类型物体
    /// </summary>
    /// <param name="key"></param>
    public static void Clear(string key)
    {
        // Instances under the key are forgotten, not destroyed, and the prefab cache is kept.
        dic.Remove(key);
    }

    /// <summary>
    /// 清楚所有物体
    /// </summary>
    public static void ClearAll()
    {
        dic.Clear();
    }
}
