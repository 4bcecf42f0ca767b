/*
 * Runs one reusable confirm dialog. Awake finds the text, the Buy and Close buttons and the
 * "Active" panel by child name, and Start hooks up the buttons. Show fills in the text and
 * callbacks and reveals the panel. Both buttons go through the close path, and Buy then also runs
 * the stored OK callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Dialog : BaseSingleton<Dialog>
{
    private Text content;
    private GameObject buy;
    private GameObject close;
    private Action okCall;
    private Action closeCall;
    private GameObject active;

    private void Awake()
    {
        base.Awake();
        content = UITools.RecursiveSearch(transform, "Content").GetComponent<Text>();
        buy = UITools.RecursiveSearch(transform, "Buy").gameObject;
        close = UITools.RecursiveSearch(transform, "Close").gameObject;
        active = UITools.RecursiveSearch(transform, "Active").gameObject;
    }

	void Start()
    {
        UIEventListenerForUGUI.Get(buy).onClick = OnClickOK;
        UIEventListenerForUGUI.Get(close).onClick = OnClickClose;
	}
    

    private void OnClickOK(GameObject go)
    {
        // Close runs first, so closeCall fires and the panel hides before okCall; an okCall that
        // calls Show again leaves the new dialog open.
        OnClickClose(go);
        okCall();
    }
    private void OnClickClose(GameObject go)
    {
        if (closeCall != null)
        {
            closeCall();
        }
        active.SetActive(false);
    }
    
    public void Show(string content, Action okCall, Action closeCall, bool isPauseGame = true)
    {
        // The game is paused here, but nothing in this class resumes it, so resuming falls to the
        // callbacks.
        if (isPauseGame)
        {
            LocalModel.Instance.PauseGame();
        }
        active.SetActive(true);
        this.okCall = okCall;
        this.closeCall = closeCall;
        this.content.text = content;
    }
}
