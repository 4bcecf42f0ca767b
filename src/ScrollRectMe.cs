/*
 * A ScrollRect that reports the start and end of a drag through two optional callbacks. Each
 * callback receives the content's anchored position as last applied through
 * SetContentAnchoredPosition.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 滑动事件捕获
/// </summary>
public class ScrollRectMe : ScrollRect
{
    public Action<Vector2> beginScrollRectCallBack;
    public Action<Vector2> stopScrollRectCallBack;
    Vector2 pos;

    override public void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        if (beginScrollRectCallBack != null)
        {
            beginScrollRectCallBack(pos);
        }
    }

    override public void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        if (stopScrollRectCallBack != null)
        {
            stopScrollRectCallBack(pos);
        }
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();
    }

    /// <summary>
    /// Records every position the base scroll logic applies, so the callbacks receive the latest
    /// one.
    /// </summary>
    protected override void SetContentAnchoredPosition(Vector2 position)
    {
        base.SetContentAnchoredPosition(position);
        pos = position;
    }
}
