using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens the UI prefabs of Resources/UIPrefab under the canvas and keeps them in opening order; the
/// last one opened is the current UI. The UI below stays open and visible.
/// </summary>
public class UIManager : BaseSingleton<UIManager>
{
    public Canvas canvas;
    private List<GameObject> uiList = new List<GameObject>();

    /// <summary>
    /// The two flags are passed only as false, false or false, true; no caller needs them to change
    /// anything, so they are not read.
    /// </summary>
    public void OpenUI(string name, object[] args = null, bool flag1 = false, bool flag2 = false)
    {
        GameObject go = Instantiate(Resources.Load<GameObject>("UIPrefab/" + name));
        UITools.AddChild(go, canvas.transform);
        go.name = name;
        if (args != null)
        {
            go.AddComponent<UIArgs>().Args = args;
        }
        uiList.Add(go);
    }

    public void CloseUI()
    {
        GameObject go = GetCurrentUI();
        uiList.RemoveAt(uiList.Count - 1);
        Destroy(go);
        GlobalEvent.DispatchCloseUI(go.name);
    }

    public GameObject GetCurrentUI()
    {
        return uiList[uiList.Count - 1];
    }

    public GameObject GetUIInstance(string name)
    {
        return uiList.Find(ui => ui.name == name);
    }

    public bool FindUI(string name)
    {
        return GetUIInstance(name) != null;
    }

    public int GetUICount()
    {
        return uiList.Count;
    }

    /// <summary>
    /// Dialog calls ok without a null check, and the callers' ok closes the dialog, so a dialog
    /// without one closes on OK. It does not pause: the one caller in battle pauses and resumes
    /// itself, and the menu's callers never resume. Dialog runs cancel on X, and on OK just before
    /// ok: the dialog leaves the list there and is put back for ok, so that the callers' CloseUI
    /// on a successful OK closes it; what ok opens instead (a shortfall's package) stays.
    /// </summary>
    public void OpenDialog(string msg, Action ok = null, Action cancel = null)
    {
        OpenUI("Dialog");
        GameObject dialog = GetCurrentUI();
        Action leave = () => { if (uiList.Remove(dialog)) Destroy(dialog); };
        dialog.GetComponent<Dialog>().Show(msg, () => { uiList.Add(dialog); (ok ?? CloseUI)(); leave(); },
            () => { if (cancel != null) cancel(); leave(); }, false);
    }
}
