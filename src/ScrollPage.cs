using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
/// <summary>
/// Snaps a ScrollRect horizontally to evenly spaced pages, one for each active child of its
/// content.
/// </summary>
public class ScrollPage : MonoBehaviour,IEventSystemHandler,IEndDragHandler,IBeginDragHandler {
	private ScrollRect rect;
	private float targethorizontal;
	private List<float> pages=new List<float>();
	private bool isDrag;
	public float smooting=4;
	float delay = 0.1f;
	/// <summary>
	/// This pager's current page, an index into its own pages.
	/// </summary>
	int index = 0;
	public Action<int> OnPageChanged;
	public Action OnChangePageStop;
	float startime;
	float preX;
	float endX;
	// Use this for initialization
	void Awake () {
		
		Init();
	
	} 
	void Init()
	{
		rect = transform.GetComponent<ScrollRect>();
		startime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		UpdatePages();
		if (!isDrag&&pages.Count>0)
		{
			rect.horizontalNormalizedPosition = Mathf.Lerp(rect.horizontalNormalizedPosition, targethorizontal, Time.deltaTime * smooting);
			// Lerp only nears the target, so the position snaps to it once close; OnChangePageStop
			// fires on that frame, once a page change.
			if(rect.horizontalNormalizedPosition!=targethorizontal&&Mathf.Abs(rect.horizontalNormalizedPosition-targethorizontal)<0.001f)
			{
				rect.horizontalNormalizedPosition=targethorizontal;
				if(OnChangePageStop!=null)
					OnChangePageStop();
			}
		}

	}
	public void OnClickDrag(MoveDirection dir)
	{
		if (rect == null)
			Init();
		UpdatePages();
		switch (dir)
		{
			case MoveDirection.Left:
				index--;
				if (index < 0)
					index = 0;
				break;
			case MoveDirection.Right:
				index++;
				if (index > pages.Count - 1)
					index = pages.Count - 1;
				break;
			default:
				break;
		}
		if (OnPageChanged != null) 
			OnPageChanged(index);
		// A button press cancels any drag state so Update starts easing at once.
		isDrag = false;
		targethorizontal = pages[index];
	}
	public void OnBeginDrag(PointerEventData eventData)
	{
		preX = eventData.position.x;
		isDrag = true;
	}
	public void OnEndDrag(PointerEventData eventData)
	{
		endX = eventData.position.x;
		isDrag = false;
		float behindPercent=rect.horizontalNormalizedPosition;
		float dis=250;
		// 1/(3*(pages.Count-index)) is integer division, so it is 0: both checks only ask that the
		// scroll position be past the start.
		if(behindPercent>1/(3*(pages.Count-index)))
		{
			// A page change needs a swipe of over 250 pixels; a left swipe moves to the next page.
			if(endX<preX-dis)
			{
				index++;
				if (index > pages.Count - 1)
					index = pages.Count - 1;
			}
		}
		if (behindPercent > 1 / (3 * (pages.Count - index)))
		{
			if (endX > preX + dis)
			{
				index--;
				if (index < 0)
					index = 0;
			}
		}
		if (OnPageChanged != null)
			OnPageChanged(index);
		targethorizontal = pages[index];
	}
	void UpdatePages()
	{
		int count = rect.content.childCount;
		int addCount=0;
		for (int i = 0; i < count; i++)
		{
			if(rect.content.GetChild(i).gameObject.activeSelf)
				addCount++;
		}
		count=addCount;
		// Rebuilt only when the active page count changes; zero active children keeps the old
		// list.
		if (pages.Count != count&&count!=0)
		{
			pages.Clear();
			for (int i = 0; i < count; i++)
			{
				float temp = 0.0f;
				if (count != 1)
					temp = i / (count - 1.0f);
				pages.Add(temp);

			}
		}
	}
}
