/*
 * Draws and animates a six-axis radar chart as a mesh on this object's MeshFilter. SetRadarPoint
 * loads the selected mecha's six target values and redraws; each FixedUpdate then moves every
 * current value 0.01 toward its target and rebuilds the mesh. Current values persist between
 * calls, so switching mecha morphs the old shape into the new one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RadarController : MonoBehaviour {
    /// <summary>
    /// Current values, starting at 0 and drawn as radii of value × 75.
    /// </summary>
    private float point1;
    private float point2;
    private float point3;
    private float point4;
    private float point5;
    private float point6;
    /// <summary>
    /// Target values parsed from the Radar string.
    /// </summary>
    private float _point1;
    private float _point2;
    private float _point3;
    private float _point4;
    private float _point5;
    private float _point6;
    /// <summary>
    /// Set when a value reaches or passes its target; the value then stays put until SetRadarPoint
    /// clears the flags.
    /// </summary>
    private bool stop1;
    private bool stop2;
    private bool stop3;
    private bool stop4;
    private bool stop5;
    private bool stop6;
    /// <summary>
    /// 雷达点设置 0——1
    /// </summary>
    public void SetRadarPoint() {
        // Radar must hold at least six '/'-separated numbers, such as "0.8/0.5/0.6/0.9/0.4/0.7";
        // only the first six are read.
        string[] temp = BaseSingleton<MainUIController>.Instance.SelectData.selectMecha.Radar.Split('/');
        _point1 = float.Parse(temp[0]);
        _point2 = float.Parse(temp[1]);
        _point3 = float.Parse(temp[2]);
        _point4 = float.Parse(temp[3]);
        _point5 = float.Parse(temp[4]);
        _point6 = float.Parse(temp[5]);
        stop1 = false;
        stop2 = false;
        stop3 = false;
        stop4 = false;
        stop5 = false;
        stop6 = false;
        DrawRadar();
    }
    private void FixedUpdate() {
        TranslatePoint();
    }
    private void TranslatePoint() {
        SetPoint();
        DrawRadar();
    }
    /// <summary>
    /// All six values are handled the same way, and because of the else-if a value that is exactly
    /// at its target is left unchanged.
    /// </summary>
    private void SetPoint() {
        // The step is fixed per physics tick, so going from 0 to 0.8 takes about 80 ticks. Because
        // each step is a full 0.01, a value can end up to 0.01 past its target before it stops.
        float speed = 0.01f;
        if (point1 < _point1 && !stop1) {
            point1 += speed;
            if (point1 >= _point1) {
                stop1 = true;
            }
        }
        else if (point1 > _point1 && !stop1) {
            point1 -= speed;
            if (point1 <= _point1) {
                stop1 = true;
            }
        }
        if (point2 < _point2 && !stop2) {
            point2 += speed;
            if (point2 >= _point2) {
                stop2 = true;
            }
        }
        else if (point2 > _point2 && !stop2) {
            point2 -= speed;
            if (point2 <= _point2) {
                stop2 = true;
            }
        }
        if (point3 < _point3 && !stop3) {
            point3 += speed;
            if (point3 >= _point3) {
                stop3 = true;
            }
        }
        else if (point3 > _point3 && !stop3) {
            point3 -= speed;
            if (point3 <= _point3) {
                stop3 = true;
            }
        }
        if (point4 < _point4 && !stop4) {
            point4 += speed;
            if (point4 >= _point4) {
                stop4 = true;
            }
        }
        else if (point4 > _point4 && !stop4) {
            point4 -= speed;
            if (point4 <= _point4) {
                stop4 = true;
            }
        }
        if (point5 < _point5 && !stop5) {
            point5 += speed;
            if (point5 >= _point5) {
                stop5 = true;
            }
        }
        else if (point5 > _point5 && !stop5) {
            point5 -= speed;
            if (point5 <= _point5) {
                stop5 = true;
            }
        }
        if (point6 < _point6 && !stop6) {
            point6 += speed;
            if (point6 >= _point6) {
                stop6 = true;
            }
        }
        else if (point6 > _point6 && !stop6) {
            point6 -= speed;
            if (point6 <= _point6) {
                stop6 = true;
            }
        }
    }

    private void DrawRadar() {
        List<float> tempList = new List<float>();
        tempList.Add(point1 * 75);
        tempList.Add(point2 * 75);
        tempList.Add(point3 * 75);
        tempList.Add(point4 * 75);
        tempList.Add(point5 * 75);
        tempList.Add(point6 * 75);
        List<Vector3> verList = new List<Vector3>();
        List<Vector2> uvList = new List<Vector2>();
        List<Vector3> normList = new List<Vector3>();

        verList.Add(Vector3.zero);
        uvList.Add(Vector2.zero);
        normList.Add(Vector3.back);

        for (int i = 1; i <= 6; i++) {
            // Axis i sits at 60 × i degrees, so axis 6 lies on 0°, the +x direction. For example,
            // point1 at 0.5 gives radius 37.5 at 60°, which is vertex (18.75, 32.48).
            int angle = 60 * i;
            float x = Mathf.Cos(angle * Mathf.PI / 180) * tempList[i - 1];
            float y = Mathf.Sin(angle * Mathf.PI / 180) * tempList[i - 1];
            verList.Add(new Vector3(x, y));
            // UVs reuse the raw vertex positions rather than 0–1 coordinates.
            uvList.Add(new Vector2(x, y));
            normList.Add(Vector3.back);
        }
        List<int> triList = new List<int>();
        // Six triangles fan out from the centre vertex 0, from (0,1,2) through (0,6,1); the last
        // one closes the hexagon.
        triList.Add(0);
        triList.Add(1);
        triList.Add(2);
        triList.Add(0);
        triList.Add(2);
        triList.Add(3);
        triList.Add(0);
        triList.Add(3);
        triList.Add(4);
        triList.Add(0);
        triList.Add(4);
        triList.Add(5);
        triList.Add(0);
        triList.Add(5);
        triList.Add(6);
        triList.Add(0);
        triList.Add(6);
        triList.Add(1);

        // A new mesh is built on every draw, which means on every fixed update.
        Mesh mesh = new Mesh();
        mesh.vertices = verList.ToArray();
        mesh.normals = normList.ToArray();
        mesh.uv = uvList.ToArray();
        mesh.triangles = triList.ToArray();
        mesh.RecalculateBounds();

        MeshFilter mf = gameObject.GetComponent<MeshFilter>();
        // The mesh it replaces is destroyed: a mesh is not freed when nothing refers to it.
        Destroy(mf.sharedMesh);
        mf.sharedMesh = mesh;
    }
}
