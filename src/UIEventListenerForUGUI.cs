using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Click listener for UGUI objects: forwards pointer and select events to optional delegates; each
/// one is passed this GameObject.
/// </summary>
public class UIEventListenerForUGUI : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, ISelectHandler
{
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onClick;
	public VoidDelegate onDown;
	public VoidDelegate onUp;
	public VoidDelegate onSelect;

	/// <summary>
	/// Reuses an existing component, so setting a delegate again replaces the old one.
	/// </summary>
	public static UIEventListenerForUGUI Get(GameObject go)
	{
		UIEventListenerForUGUI listener = go.GetComponent<UIEventListenerForUGUI>();
		if (listener == null) listener = go.AddComponent<UIEventListenerForUGUI>();
		return listener;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (onClick != null)
		{
			onClick(gameObject);
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (onDown != null)
		{
			onDown(gameObject);
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (onUp != null)
		{
			onUp(gameObject);
		}
	}

	public void OnSelect(BaseEventData eventData)
	{
		if (onSelect != null)
		{
			onSelect(gameObject);
		}
	}
}
