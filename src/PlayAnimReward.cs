/*
 * Plays a short reward pop each time the object is enabled. It fades in over 0.2 s while rising 30
 * units over 0.9 s, holds 0.5 s, fades out over 0.2 s, then deactivates and runs call. OnDisable
 * restores the start position, stops the coroutine and tweens and sets alpha to 0, so a re-enable
 * starts over from the same spot. unscaleTime must be set before enabling.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System;

public class PlayAnimReward : MonoBehaviour {

    Tweener t;
    Tweener t1;
    Tweener t2;

    Coroutine c;
    float time = 0.4f;
    Vector3 pos;

    public Action call;
    [HideInInspector]
    public bool unscaleTime;
    void OnEnable()
    {
        pos = transform.localPosition;
        c = StartCoroutine(Play());
    }
    void OnDisable()
    {
        transform.localPosition = pos;
        if (c != null)
        {
            StopCoroutine(c);
        }
        if (t != null)
        {
            t.Kill(false);
        }
        if (t1 != null)
        {
            t1.Kill(false);
        }
        if (t2 != null)
        {
            t2.Kill(false);
        }
        transform.GetComponent<CanvasGroup>().alpha = 0;
    }

    IEnumerator Play()
    {
        t = transform.GetComponent<CanvasGroup>().DOFade(1, time / 2f).SetEase(Ease.Linear).SetUpdate(unscaleTime);
        t1 = transform.DOLocalMoveY(pos.y + 30, time + 0.5f).SetEase(Ease.Linear).SetUpdate(unscaleTime);

        if (!unscaleTime)
        {
            yield return new WaitForSeconds(0.5f);
        }
        else
        {
            // The unscaled wait counts real time, so it lasts 0.5 s at any frame rate.
            float timer = 0;
            while (timer <= 0.5f)
            {
                timer += Time.unscaledDeltaTime;
                yield return null;
            }
        }

        t2 = transform.GetComponent<CanvasGroup>().DOFade(0, time / 2f).SetEase(Ease.Linear).SetUpdate(unscaleTime).OnComplete(() =>
        {
            // Deactivating triggers OnDisable, so the position is reset before call runs.
            gameObject.SetActive(false);

            if (call != null)
            {
                call();
            }
        });
    }
}
