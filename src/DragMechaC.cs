/*
 * Turns horizontal drags into a three-slot carousel of mode's children. Start records the
 * children's initial local positions as the slot positions. During a drag, each child creeps a
 * tenth of the way toward its neighbouring slot, and the direction is fixed by the first drag
 * event. At the end of the drag, the carousel either finishes the rotation or snaps back,
 * depending on how far child 0 has travelled. isDraging blocks new drags until the closing tween
 * completes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.Rendering;
using TDTK;

public class DragMechaC : MonoBehaviour, IDragHandler, IEndDragHandler {

    public Transform mode;
    /// <summary>
    /// Divides the target slot's x to give the commit threshold; a higher value means a shorter
    /// drag is enough.
    /// </summary>
    private float sensitive = 5;

    /// <summary>
    /// Slot positions taken from mode's children at Start; only entries 0 to 2 are used, so mode is
    /// expected to hold three children.
    /// </summary>
    private List<Vector3> list;

    /// <summary>
    /// The x of child 0's latest target during the drag, which OnEndDrag compares against the
    /// threshold.
    /// </summary>
    private float temp;
    private bool isLeft, isRight;

    private bool isDraging;

    void Start() {
        list = new List<Vector3>();

        foreach (var trans in mode) {
            list.Add(((Transform)trans).localPosition);
        }
    }
    private void OnLeft() {
        mode.GetChild(0).DOLocalMove(list[1], 0.3f).SetEase(DG.Tweening.Ease.Linear);
        mode.GetChild(1).DOLocalMove(list[2], 0.3f).SetEase(DG.Tweening.Ease.Linear);
        // Child 2 wraps around to slot 0, and once it arrives it is made the first sibling so that
        // child index and slot index agree again.
        mode.GetChild(2).DOLocalMove(list[0], 0.3f).SetEase(DG.Tweening.Ease.Linear).OnComplete(() =>
        {
            mode.GetChild(2).SetAsFirstSibling();
            isDraging = false;
        });
    }
    private void OnRight() {
        // Child 0 wraps around to slot 2 and is made the last sibling once it arrives, which keeps
        // the index order the same as the slot order.
        mode.GetChild(0).DOLocalMove(list[2], 0.3f).SetEase(DG.Tweening.Ease.Linear).OnComplete(()=> 
        {
            mode.GetChild(0).SetAsLastSibling();
            isDraging = false;
        });
        mode.GetChild(1).DOLocalMove(list[0], 0.3f).SetEase(DG.Tweening.Ease.Linear);
        mode.GetChild(2).DOLocalMove(list[1], 0.3f).SetEase(DG.Tweening.Ease.Linear);
    }

    public void OnDrag(PointerEventData eventData) {
        if (isDraging) return;
        // A negative delta moves each child toward the next slot (0 to 1, 1 to 2, 2 to 0), and
        // isRight locks out the other direction until the drag ends.
        if (eventData.delta.x < 0) {
            if (isRight) return;
            // Each drag event covers a tenth of the remaining gap, so the motion slows as the
            // child nears the slot: from x 0 toward 300 the targets are 30, then 57, and so on.
            var temp1 = (list[1] - mode.GetChild(0).localPosition) / 10 + mode.GetChild(0).localPosition;
            mode.GetChild(0).DOLocalMove(temp1, 0.1f).SetEase(DG.Tweening.Ease.Linear);

            var temp2 = (list[2] - mode.GetChild(1).localPosition) / 10 + mode.GetChild(1).localPosition;
            mode.GetChild(1).DOLocalMove(temp2, 0.1f).SetEase(DG.Tweening.Ease.Linear);

            var temp3 = (list[0] - mode.GetChild(2).localPosition) / 10 + mode.GetChild(2).localPosition;
            mode.GetChild(2).DOLocalMove(temp3, 0.1f).SetEase(DG.Tweening.Ease.Linear);
            isLeft = true;
            temp = temp1.x;
        } else {
            if (isLeft) return;
            var temp1 = (list[2] - mode.GetChild(0).localPosition) / 10 + mode.GetChild(0).localPosition;
            mode.GetChild(0).DOLocalMove(temp1, 0.1f).SetEase(DG.Tweening.Ease.Linear);

            var temp2 = (list[0] - mode.GetChild(1).localPosition) / 10 + mode.GetChild(1).localPosition;
            mode.GetChild(1).DOLocalMove(temp2, 0.1f).SetEase(DG.Tweening.Ease.Linear);

            var temp3 = (list[1] - mode.GetChild(2).localPosition) / 10 + mode.GetChild(2).localPosition;
            mode.GetChild(2).DOLocalMove(temp3, 0.1f).SetEase(DG.Tweening.Ease.Linear);
            isRight = true;
            temp = temp1.x;
        }
    }

    public void OnEndDrag(PointerEventData eventData) {
        // Set before the branches so that no drag can start until one of the completion callbacks
        // clears it.
        isDraging = true;
        if (isLeft) {
            // For example, with list[1].x at 300 and sensitive at 5, the rotation completes once
            // child 0 has reached x 60 or more.
            if (temp >= list[1].x / sensitive) {
                OnLeft();
            } else {
                mode.GetChild(0).DOLocalMove(list[0], 0.3f).SetEase(DG.Tweening.Ease.Linear);
                mode.GetChild(1).DOLocalMove(list[1], 0.3f).SetEase(DG.Tweening.Ease.Linear);
                mode.GetChild(2).DOLocalMove(list[2], 0.3f).SetEase(DG.Tweening.Ease.Linear).OnComplete(()=> 
                {
                    isDraging = false;
                });;
            }
            isLeft = false;
        }
        if (isRight) {
            // Absolute values are used here because slot 2 can lie on the negative side.
            if (Mathf.Abs(temp) >= Mathf.Abs(list[2].x) / sensitive) {
                OnRight();
            } else {
                mode.GetChild(0).DOLocalMove(list[0], 0.3f).SetEase(DG.Tweening.Ease.Linear);
                mode.GetChild(1).DOLocalMove(list[1], 0.3f).SetEase(DG.Tweening.Ease.Linear);
                mode.GetChild(2).DOLocalMove(list[2], 0.3f).SetEase(DG.Tweening.Ease.Linear).OnComplete(() =>
                {
                    isDraging = false;
                });;
            }
            isRight = false;
        }
    }
}
