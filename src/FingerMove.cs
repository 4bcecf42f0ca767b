/*
 * Loops a finger hint: its "Image" child moves to local (60, -60) over one second, then restarts,
 * without end.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FingerMove : MonoBehaviour
{
    private GameObject finger;

    void Start()
    {
        finger = transform.FindChild("Finger").gameObject;
        var fingerImage = UITools.RecursiveSearch(finger.transform, "Image").gameObject;
        // SetUpdate(true) keeps the tween moving while Time.timeScale is 0.
        fingerImage.transform.DOLocalMove(new Vector3(60, -60, 0), 1, false).SetLoops(-1).SetUpdate(true);
    }
}
