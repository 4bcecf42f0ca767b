/*
 * Shows a floating purchase icon, picked by sprite name, that rises 200 units and fades over 1.5
 * seconds. It runs on unscaled time, so it still plays while time is paused. When the rise ends
 * the object deactivates and is handed back to TipController. Call runs only when the object is
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class OkBuyTip : MonoBehaviour {

    GameObject text;
    public Sprite[] icons;
    public Action Call;
    public void Show(string iconName)
    {
        text = transform.GetChild(0).gameObject;
        text.transform.localPosition = Vector3.zero;
        text.transform.GetComponent<Image>().color = new Color(255, 255, 255, 1f);
        text.transform.GetComponent<Image>().sprite = GetSprite(iconName);

        text.transform.GetComponent<Image>().SetNativeSize();

        text.transform.DOLocalMoveY(200, 1.5f).SetEase(Ease.Linear).SetUpdate(true).OnComplete(()=> {
            gameObject.SetActive(false);

            BaseSingleton<TipController>.Instance.AddObject(gameObject);
        });

        text.transform.GetComponent<Image>().DOFade(0, 1.5f).SetUpdate(true).OnComplete(()=> {

        });
    }


    private static TweenCallback lv;
    void OnDestroy()
    {
        if(Call != null)
        {
            Call();
        }
    }

    /// <summary>
    /// Returns the first icon whose name matches, or null.
    /// </summary>
    Sprite GetSprite(string iconName)
    {
         foreach (var item in icons)
         {
             if (item.name == iconName)
                 return item;
         }

         return null;
      
    }
}
