/*
 * Makes a UI element grow to 110% of its starting scale over 0.1 s while pressed, with a click
 * sound, and shrink back on release. Both tweens run on unscaled time, so they still play while
 * the game is paused.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class ButtonScale : MonoBehaviour, IPointerDownHandler,IPointerUpHandler
{
    private Vector3 endValue;
    private Vector3 startValue;
    private Tweener tween;
    public void OnPointerDown(PointerEventData eventData)
    {

        // Killing the running tween lets a new press start from the present scale without two
        // tweens fighting.
        if(tween!=null)
        {
            tween.Kill();
        }
       
       
        tween = transform.DOScale(endValue, 0.1f).SetEase(Ease.Linear).OnComplete(delegate()
        {
          
        });
        tween.SetUpdate(true);
        BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.ui_click003);
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        
        tween = transform.DOScale(startValue, 0.1f).SetEase(Ease.Linear).OnComplete(delegate()
        {
            tween.Kill();
           
        });
          
          
        tween.SetUpdate(true);
    }

    void Start()
    {
        endValue = transform.localScale * 1.1f;
        startValue = transform.localScale;
        if (GetComponent<UIEventListenerForUGUI>() == null) return;
        GetComponent<UIEventListenerForUGUI>().onDown = delegate (GameObject go)
        {
        };
    }

}
