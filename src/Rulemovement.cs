/*
 * Moves the object back and forth on world x and y from its starting position, with each axis
 * running at its own speed and over its own range.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class Rulemovement : MonoBehaviour {
    private Vector3 oldPostion;// 相对坐标
    public float x_length = 1f;// x轴上滑动范围
    public float x_speed = 1f;// x轴移动速度
    public float y_length = 1f;// y轴滑动范围
    public float y_speed = 1f;// y轴移动速度


    void Start() {
        // This is the world position at Start; offsets are added only in the positive direction
        // from it.
        oldPostion = transform.position;
    }

    void Update() {

        // PingPong runs from 0 up to the length and back; for example, at speed 1 and length 2,
        // time 3 gives 1. Time.time sets the phase, not the moment the object started.
        float x = Mathf.PingPong(Time.time * x_speed, x_length);
        float y = Mathf.PingPong(Time.time * y_speed, y_length);
        transform.position = oldPostion + new Vector3(x, y, 0f);
    }
}
