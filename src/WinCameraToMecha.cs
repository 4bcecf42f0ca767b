/*
 * Over 1.2 s, tweens the camera linearly to a fixed local rotation and position, and moves field
 * of view to 58 over 6 s, ignoring time scale.
 */
using DG.Tweening;
using TDTK;
using UnityEngine;

public class WinCameraToMecha : MonoBehaviour {

    public void Show()
    {
        transform.DOLocalRotate(new Vector3(-13.65f, -180, 0), 1.2f).SetEase(Ease.Linear).SetUpdate(true);
        transform.DOLocalMove(new Vector3(0, 0.156f, 1.727f), 1.2f).SetEase(Ease.Linear).SetUpdate(true);
        GetComponent<Camera>().DOFieldOfView(58, 6).SetEase(Ease.Linear).SetUpdate(true);
    }
}
