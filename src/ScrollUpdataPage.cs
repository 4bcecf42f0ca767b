using System;
using UnityEngine;

/// <summary>
/// List page on a grid: SetAmount shows one child per entry, cloning child 0 when more are needed,
/// hides the rest and fills each shown child through updateChildrenCallback(index, child).
/// </summary>
public class ScrollUpdataPage : MonoBehaviour
{
    /// <summary>
    /// Rows the owner creates up front.
    /// </summary>
    public int minAmount;
    public Action<int, Transform> updateChildrenCallback;

    public void SetAmount(int count)
    {
        for (int i = 0; i < Mathf.Max(count, transform.childCount); i++)
        {
            if (i >= count)
            {
                transform.GetChild(i).gameObject.SetActive(false);
                continue;
            }
            Transform child = UITools.GetChildInstantiate(i, transform);
            UITools.AddChild(child.gameObject, transform);
            child.gameObject.SetActive(true);
            updateChildrenCallback(i, child);
        }
    }
}
