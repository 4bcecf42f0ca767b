/*
 * Shows a boss warning banner for about two seconds while the game is paused. Show plays the
 * alert, pauses the game, and starts three endlessly looping slides plus the pulsing icon.
 * Countdown later stops the pulse, hides the object, resumes the game and runs the callback. Every
 * tween uses SetUpdate(true) so it keeps moving during the pause.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossPreview : MonoBehaviour
{
    public RectTransform bottom;
    public RectTransform bg;
    public RectTransform top;
    public CanvasGroup boss;
    Tweener bottomTween;
    Tweener topTween;
    Tweener bgTween;
    Coroutine playCoroutine;

    void OnDisable()
    {
        // The slides loop forever, so they are killed here; Countdown disables the object, which
        // triggers this.
        bottomTween.Kill();
        topTween.Kill();
        bgTween.Kill();
    }

    public void Show(System.Action call)
    {
        AudioManager.Instance.PlaySound(AudioManager.Type.boss_alert);
        LocalModel.Instance.PauseGame();
        bottomTween = bottom.DOLocalMoveX(-322f, 0.8f).SetUpdate(true).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart).SetUpdate(true);
        topTween = top.DOLocalMoveX(322f, 0.8f).SetUpdate(true).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart).SetUpdate(true);
        bgTween = bg.DOLocalMoveX(177f, 0.8f).SetUpdate(true).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart).SetUpdate(true);
        playCoroutine = StartCoroutine(Play());
        StartCoroutine(Countdown(call));
    }

    IEnumerator Play()
    {
        float timer = 0;
        while (true)
        {
            // Timer grows by 0.02 per frame, so every 50 frames it wraps to 0 and another
            // fade-and-scale cycle starts.
            if (timer == 0)
            {
                boss.DOFade(1, 0.4f).SetUpdate(true).SetEase(Ease.Linear).OnComplete(() =>
                {
                    boss.DOFade(0, 0.4f).SetUpdate(true).SetEase(Ease.Linear);
                });
                // The icon grows with the fade-in and shrinks back with the fade-out, so each
                // cycle pulses from its own scale.
                boss.transform.DOScale(1.3f, 0.4f).SetLoops(2, LoopType.Yoyo).SetUpdate(true).SetEase(Ease.Linear);
            }
            timer += 0.02f;
            yield return null;
            if (timer >= 1)
            {
                timer = 0;
            }
        }
    }

    IEnumerator Countdown(System.Action call)
    {
        float timer = 0;
        // Counts frames, not seconds: 0.02 per frame passes 2 after about 101 frames, and a null
        // yield keeps stepping while the game is paused.
        while (timer <= 2)
        {
            timer += 0.02f;
            yield return null;
        }
        StopCoroutine(playCoroutine);
        gameObject.SetActive(false);
        LocalModel.Instance.RecoveryGame();
        call();
    }
}
