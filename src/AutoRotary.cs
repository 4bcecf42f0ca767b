/*
 * Spins the object each frame about its local axes, at vector degrees per second per axis.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class AutoRotary : MonoBehaviour {

    public Vector3 vector;//选择旋转方向
	
	void Start () {
	
	}
	
	void Update () {
        transform.Rotate(vector * Time.deltaTime, Space.Self);
	}
}
