/*
 * Relays Unity pointer down, up, enter, exit and click events on one GameObject to optional
 * delegates, passing that GameObject to the callback. Get returns the existing component or adds
 * one, so repeated calls share a single listener.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PointerEvent : MonoBehaviour , IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
	public delegate void VoidDelegate(GameObject go);
	/// <summary>
	/// Each field holds one delegate: assigning with = replaces earlier handlers, += chains them,
	/// and a null field makes that event do nothing.
	/// </summary>
	public VoidDelegate downCall;    
	public VoidDelegate upCall;   
	public VoidDelegate enterCall;
	public VoidDelegate exitCall;
	public VoidDelegate clickCall;

	public static PointerEvent Get(GameObject go)
	{
		PointerEvent listener = go.GetComponent<PointerEvent>();
		if (listener == null) listener = go.AddComponent<PointerEvent>();
		return listener;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (downCall != null)
		{
			downCall(gameObject);
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (upCall != null)
		{
			upCall(gameObject);
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (enterCall != null)
		{
			enterCall(gameObject);
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if (exitCall != null)
		{
			exitCall(gameObject);
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (clickCall != null)
		{
			clickCall(gameObject);
		}
	}
}
