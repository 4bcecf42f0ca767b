/*
 * Opens the Setting UI through UIManager whenever this object is clicked.
 */
using UnityEngine;

public class SettingButtonEvent : MonoBehaviour
{
    void Start()
    {
        UIEventListenerForUGUI.Get(gameObject).onClick = delegate(GameObject g)
        {
            BaseSingleton<UIManager>.Instance.OpenUI("Setting");
        };
    }

}
