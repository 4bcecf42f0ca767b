/*
 * Shows a fixed notice, and both the Back and OK buttons just deactivate this object again.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogController : MonoBehaviour
{
    private Text txt;
    private GameObject back;
    private GameObject ok;

    void Awake()
    {
        txt = UITools.RecursiveSearch(transform, "Text").GetComponent<Text>();
        back = UITools.RecursiveSearch(transform, "Back").gameObject;
        ok = UITools.RecursiveSearch(transform, "OK").gameObject;
        // Sets the panel to z -600 in its parent's space, once, on Awake.
        transform.localPosition = new Vector3(0, 0, -600);
    }

    void Start()
    {
        txt.text = "研发人员正在\n彻夜不眠的更新中!";
        UIEventListenerForUGUI.Get(back).onClick = OnClickButton;
        UIEventListenerForUGUI.Get(ok).onClick = OnClickButton;
    }

    private void OnClickButton(GameObject go)
    {
        gameObject.SetActive(false);
    }
}
