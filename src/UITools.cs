/*
 * Static helpers for UI and scene setup: mapping a world point into a canvas's local space,
 * building a hidden circular range outline, depth-first search of a transform tree by name,
 * reparenting, reusing or cloning grid children, and turning a consume type into a display label.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public static class UITools
{

    /// <summary>
    /// 得到世界坐标对应UI中的位置
    /// </summary>
    /// <param name="position"></param>
    /// <param name="canvas"></param>
    /// <returns></returns>
    public static Vector2 WorldPosToUIPos(Vector3 position, Canvas canvas)
    {
        Vector2 result = new Vector2(0, 0);
        // Projects through Camera.main to screen space, then into the canvas rect's local space
        // through the canvas's worldCamera, so the result is measured from the canvas pivot.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            // UI坐标系所在节点
            canvas.transform as RectTransform,
            // 当前3D物体坐标换算到屏幕坐标系的位置
            Camera.main.WorldToScreenPoint(position),
            // UI摄像机
            canvas.worldCamera,
            // 输出ui坐标系的坐标
            out result);

        return result;
    }
    public static void DebugRangeDraw(float radius, GameObject gameObject, Color c)
    {
        // Each call adds another LineRenderer, and local space makes the circle follow the object.
        LineRenderer line = gameObject.AddComponent<LineRenderer>();
        line.useWorldSpace = false;
        line.SetWidth(0.05f, 0.05f);

        Shader diffuse = Shader.Find("Self-Illumin/Diffuse");
        line.material = new Material(diffuse);
        line.material.color = c;

        // Count of segments.
        int segments = 50;
        line.SetVertexCount(segments + 1);

        var points = new List<Vector3>();
        for (int i = 0; i <= segments; i++)
        {
            // The +90 starts the circle at 90 degrees; with 50 segments each step is 7.2 degrees,
            // and i = 50 returns to the start point, closing the loop.
            float angle = 360f / segments * i + 90;
            float x = Mathf.Cos(angle * Mathf.PI / 180) * radius;
            float y = Mathf.Sin(angle * Mathf.PI / 180) * radius;
            points.Add(new Vector3(x, 0, y));
        }

        line.SetPositions(points.ToArray());

        // The outline starts hidden, so callers must enable the renderer to show the range.
        line.enabled = false;
    }

    /// <summary>
    /// Pre-order depth-first: the node itself is checked before its children, the first match found
    /// is returned, and null means no match.
    /// </summary>
    public static Transform RecursiveSearch(this Transform t, string name)
    {
        if (t.name == name)
            return t;
        if (t.childCount == 0)
            return null;

        Transform result = null;
        foreach (Transform go in t)
        {
            result = RecursiveSearch(go, name);
            if (result != null)
                break;
        }

        return result;
    }
    public static Transform AddChild(this GameObject go, Transform parent, float scale = 1)
    {
        go.transform.SetParent(parent);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one * scale;
        return go.transform;
    }
    public static Transform GetChildInstantiate(int i, Transform grid)
    {
        // An index past the current child count clones child 0, which must exist; the clone is not
        // parented here.
        return i < grid.childCount
              ? grid.GetChild(i)
              : Object.Instantiate(grid.GetChild(0).gameObject).transform;
    }

    public static string GetConsumeLabel(ConsumeType type)
    {
        switch (type)
        {
            case ConsumeType.Gold:
                return "金币";
            case ConsumeType.Diamond:
                return "钻石";
            case ConsumeType.Energy:
                return "体力";
            case ConsumeType.RMB:
                return "元";
        }
        // Types without a case get an empty label.
        return string.Empty;
    }
}
