/*
 * Turns a target around its local Y axis as the pointer drags sideways, and a static event snaps
 * every live instance back to Y 180.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public class DragSpinWithMouse : MonoBehaviour, IDragHandler
{

    public Transform target;
    public float speed = 20;

    public static event Action Resert;

    public void OnDrag(PointerEventData eventData)
    {
        if (target == null)
            target = this.transform;
        Vector3 angles = target.localEulerAngles;
        // For example, delta.x 10, speed 20 and deltaTime 0.02 lower the Y angle by 4 degrees.
        angles.y -= eventData.delta.x * speed * Time.deltaTime;
        target.localEulerAngles = angles;
    }

    void Start()
    {
        // Paired with the removal in OnDestroy, so destroyed instances leave the static event.
        Resert += ResertAngles;
    }
    public static void DispacthResertMode()
    {
        if (Resert != null)
        {
            Resert();
        }
    }
    private void ResertAngles()
    {
        target.transform.localEulerAngles = new Vector3(0, 180, 0);
    }
    void OnDestroy()
    {
        Resert -= ResertAngles;
    }
}
