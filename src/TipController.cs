/*
 * Shows the OkBuyTip prompt, reusing a hidden instance handed back through AddObject when there is
 * one and instantiating the prefab otherwise. tips is the reuse pool, and allTips records every
 * instantiated object so ClearTips can destroy them all. Both lists are static, so every instance
 * shares them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TipController : BaseSingleton<TipController> {
    public enum ImageType
    {
        okBuy,
        Skill,
        Level,
        Box,
        UpDateLvel,
        UnLockTower,
        NoEnoughItem,
        model
    }

    static List<GameObject> tips = new List<GameObject>();
    static List<GameObject> allTips = new List<GameObject>();
    static Action me = null;

    //打开提示界面
    public void OpenTips(ImageType type = ImageType.okBuy, string UnLockText = "")
    {
        GameObject obj;
        if (tips.Count > 0)
        {
            // Takes the oldest pooled object, reactivates it and removes it from the pool.
            obj = tips[0];
            obj.SetActive(true);
            tips.RemoveAt(0);
        }
        else
        {
            obj = (GameObject)Instantiate(Resources.Load("UIPrefab/OkBuyTip"), Vector3.one, Quaternion.identity);
            allTips.Add(obj);
        }
        Transform parent;
        if (MonsterTipsManager.Instance != null)
        {
            parent = MonsterTipsManager.Instance.transform;
        }
        else
        {
            parent = GameObject.Find("Canvas").transform;
        }

        obj.transform.SetParent(parent);
        // Each tip is placed at its parent's centre, pulled back to z -3000, at unit scale.
        obj.transform.localPosition = new Vector3(0,0,-3000);
        obj.transform.localScale = Vector3.one;
        // The text shown is the enum name, except for UnLockTower, which shows UnLockText.
        string content = type.ToString();
        if (type == ImageType.UnLockTower)
        {
            content = UnLockText;
        }
        obj.GetComponent<OkBuyTip>().Show(content);
        // The tip's callback empties the whole pool, not just this object, while the cleared
        // objects stay in allTips.
        obj.GetComponent<OkBuyTip>().Call = () => {
            tips.Clear();
        };
    }
    public void AddObject(GameObject go)
    {
        tips.Add(go);
    }
    public void ClearTips()
    {
        // Destroys every tip instantiated so far, whether pooled or showing, and then forgets
        // them.
        foreach(var obj in allTips)
        {
            Destroy(obj);
        }
        allTips.Clear();
    }
}
