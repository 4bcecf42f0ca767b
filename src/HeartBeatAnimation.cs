/*
 * Shows a countdown that pops each number on screen and then announces the start of the level. A
 * linear integer tween runs from value down to 0 over value seconds. Each time that integer drops,
 * the text shows the integer plus one and plays a bounce. When the tween has finished, the bounce
 * that ends after it dispatches the start event that matches the level type and then hides the
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using TDTK;

public class HeartBeatAnimation : MonoBehaviour {

    private Text t;
    private Coroutine c;
    /// <summary>
    /// The countdown length, in seconds, and also the first number shown.
    /// </summary>
    public int value = 10;
    private int num = 10;

    private int num2;

    void Awake()
    {
        t = GetComponentInChildren<Text>();
    }

	void OnEnable () 
    {
        // The handle is kept so that OnDisable can stop this particular coroutine.
        c =  StartCoroutine(Countdown());
        if (LocalModel.Instance.levelType == LocalModel.LevelType.MechaLevel)
        {
            UITools.RecursiveSearch(transform, "BossGameTips").gameObject.SetActive(true);
        }
    }

    void OnDisable()
    {
        if(c != null)
            StopCoroutine(c);
    }

    IEnumerator Countdown()
    {
        // The text starts empty, so nothing shows until the tween first drops below value.
        t.text = string.Empty;

        int temp = value;
        int temp1 = value;

        bool isOver = false;
        DOTween.To(() => temp, v => temp = v, 0, value).SetEase(Ease.Linear).OnComplete(() => { isOver = true; });
        while (true)
        {
            if (temp != temp1)
            {
                // With value 10, the first drop to 9 shows "10" and the final drop to 0 shows "1".
                t.text = (temp + 1).ToString();
                temp1 = temp;
                t.transform.DOScale(2.5f, 0.8f).SetEase(Ease.OutBounce).OnComplete(()=> 
                {
                    t.transform.DOScale(1,0.15f).OnComplete(()=> 
                    {
                        // Only a bounce that completes after the tween has finished starts the
                        // level; earlier bounces just shrink back.
                        if(isOver)
                        {
                            if (LocalModel.Instance.levelType == LocalModel.LevelType.GoldLevel)
                            {
                                GlobalEvent.DispatchGoldLevelStartGame();
                            }
                            if (LocalModel.Instance.levelType == LocalModel.LevelType.MechaLevel)
                            {
                                GlobalEvent.DispatchMechaLevelStartGame();
                            }
                            // Deactivating the object also stops this coroutine through OnDisable.
                            gameObject.SetActive(false);
                        }
                    });
                });
                    
               
                
            }
            yield return null;
        }
        
    }
}
