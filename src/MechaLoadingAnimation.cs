/*
 * Loops a reveal over the children of "Grid": every speed seconds the last child is activated and
 * moved to the front. Once the tick count exceeds the child count, all children are hidden and
 * counting restarts.
 */
using UnityEngine;
using System.Collections;

public class MechaLoadingAnimation : MonoBehaviour
{
    Transform grid;

    public float speed = 0.5f;

    void Awake()
    {
        grid = UITools.RecursiveSearch(transform, "Grid");
    }

    void OnEnable()
    {
        StartCoroutine(Play());
    }

    IEnumerator Play()
    {
        int index = 0;
        while (true)
        {
            index++;
            yield return new WaitForSeconds(speed);
            Transform t = grid.GetChild(grid.childCount - 1);
            t.gameObject.SetActive(true);
            t.SetAsFirstSibling();

            if (index > grid.childCount)
            {
                foreach (Transform item in grid)
                {
                    item.gameObject.SetActive(false);
                }
                index = 0;
            }
        }
    }
}
