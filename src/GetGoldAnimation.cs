/*
 * Plays the end-of-level gold tally each time the object is enabled. The panel shows the kill
 * count and the gold per kill, pops in its elements one after another, counts the total up from
 * zero and then pulses it. When that finishes it calls the call action and hides itself. The gold
 * per kill comes from the first GameConfig property entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using TDTK;

public class GetGoldAnimation : MonoBehaviour {

    private Text selfKillCount;
    private Text totalCount;
    /// <summary>
    /// Kills multiplied by gold per kill; it is computed again on each play.
    /// </summary>
    [HideInInspector]public int totalResult;
    private int goldValue;
    private Text goldValue_Text;
    

    public Action call;// 回调

    void Awake()
    {
        selfKillCount = UITools.RecursiveSearch(transform, "KillCount").GetComponent<Text>();
        totalCount = UITools.RecursiveSearch(transform, "TotalCount").GetComponent<Text>();
        goldValue_Text = UITools.RecursiveSearch(transform, "GoldValue").GetComponent<Text>();
        goldValue = ConfigLoader.Config.GameConfig.Property[0].GoldValue;
    }

    void OnEnable()
    {
        // The action passed in hides the panel, so enabling it again replays the whole sequence.
        StartCoroutine(Play(()=>
        {
            call();
            gameObject.SetActive(false);
        }));
        
    }

    IEnumerator Play(Action call)
    {
        // For example, 12 kills at 5 gold each makes totalResult 60.
        totalResult = BaseSingleton<BattleUIHUD>.Instance.totalCreepCount * goldValue;

        selfKillCount.text = BaseSingleton<BattleUIHUD>.Instance.totalCreepCount.ToString() ;
        goldValue_Text.text = goldValue.ToString();
        totalCount.text = string.Empty;
        // Elements "1" to "5" and the gold value pop in 0.15 s apart, each with a 0.3 s bounce, so
        // their animations overlap.
        transform.FindChild("1").DOScale(1, 0.3f).SetEase(Ease.OutBounce);
        yield return new WaitForSeconds(0.15f);
         UITools.RecursiveSearch(transform, "2").DOScale(1, 0.3f).SetEase(Ease.OutBounce);
        yield return new WaitForSeconds(0.15f);
         UITools.RecursiveSearch(transform, "3").DOScale(1, 0.3f).SetEase(Ease.OutBounce);
        yield return new WaitForSeconds(0.15f);
        goldValue_Text.transform.DOScale(0.7f, 0.3f).SetEase(Ease.OutBounce);
        yield return new WaitForSeconds(0.15f);
        UITools.RecursiveSearch(transform, "4").DOScale(1, 0.3f).SetEase(Ease.OutBounce);
        yield return new WaitForSeconds(0.15f);
         UITools.RecursiveSearch(transform, "5").DOScale(1, 0.3f).SetEase(Ease.OutBounce);
        // The count-up is started as a separate coroutine, and its callback chains the pulse,
        // which in turn runs call.
        StartCoroutine(RunScoreAnim(totalCount, totalResult, Ease.Linear, 1.5f, () => {StartCoroutine(TotalCountAnim(call)); }));
    }

    IEnumerator TotalCountAnim(Action call)
    {
        yield return new WaitForSeconds(0.5f);
        totalCount.transform.DOScale(1.2f, 0.15f).SetEase(Ease.Linear)
            .OnComplete(() => { totalCount.transform.DOScale(1, 0.15f).SetEase(Ease.Linear); });
        yield return new WaitForSeconds(0.5f);
        call();
    }

    private IEnumerator RunScoreAnim(Text t, int num2, Ease ease = Ease.Linear, float dur = 1, Action call = null)
    {

        int num1 = 0;
        // DOTween writes to the captured local num1 as the tween runs, and the loop below copies
        // it into the text once per frame.
        DOTween.To(() => num1, x => num1 = x, num2, dur).SetEase(ease);
        // The loop ends when the tween reaches num2; if num2 is 0 it is skipped and the text reads
        // 0 at once.
        while (num1 != num2)
        {
            t.text = num1.ToString();
            yield return null;
        }
        t.text = num1.ToString();

        if (call != null)
            call();
    }
}
