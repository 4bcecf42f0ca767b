/*
 * Shows a free-box countdown on this object's Text and toggles a sibling icon named
 * "UI_icon_libao". On enable it asks TimeController to check the "BuykeyTime" box timer, which
 * calls back with a TimeData. OnRefreshBoxTime then restarts a coroutine that counts the remaining
 * seconds down every frame. While time remains the icon is hidden; at zero the icon is shown and
 * the text is emptied. UpdateBoxOpenTimeUI events repeat the check with OnNotRefreshBoxTime as the
 * refresh callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainUITimeRefresh : MonoBehaviour
{
    private Text boxTimeText;
    private GameObject eff;
    private Coroutine countdown;

    private void Start()
    {
    }

    private void OnRefreshBoxTime(TimeController.TimeData timer)
    {
        this.RefreshEff();
        // One countdown at a time: a refresh restarts it.
        if (this.countdown != null)
        {
            base.StopCoroutine(this.countdown);
        }
        this.countdown = base.StartCoroutine(this.RefreshTimeText(timer));
    }

    private void OnEnable()
    {
        this.boxTimeText = base.transform.GetComponent<Text>();
        // FindChild looks under the parent, so the icon must be a sibling of this Text.
        this.eff = base.transform.parent.FindChild("UI_icon_libao").gameObject;
        BaseSingleton<TimeController>.Instance.CheckTime(TimeController.TimeType.BoxTime, new TimeController.Refresh(this.OnRefreshBoxTime), new TimeController.UnRefresh(this.OnRefreshBoxTime), "BuykeyTime");
        GlobalEvent.UpdateBoxOpenTimeUI += new Action(this.UpdateView);
    }

    private void OnDisable()
    {
        // A new delegate removes the earlier one because delegates compare equal by target and
        // method.
        GlobalEvent.UpdateBoxOpenTimeUI -= new Action(this.UpdateView);
    }

    private void UpdateView()
    {
        BaseSingleton<TimeController>.Instance.CheckTime(TimeController.TimeType.BoxTime, new TimeController.Refresh(this.OnNotRefreshBoxTime), new TimeController.UnRefresh(this.OnRefreshBoxTime), "BuykeyTime");
    }

    private void RefreshEff()
    {
        this.eff.SetActive(true);
    }

    private IEnumerator RefreshTimeText(TimeController.TimeData timer)
    {
        // Remaining time is FreeBoxTime minus the elapsed span; e.g. 300 configured and 120
        // elapsed starts the count at 180 seconds.
        double totalTime = timer.timeDur.TotalSeconds;
        totalTime = ConfigLoader.Config.GameConfig.Property[0].FreeBoxTime - totalTime;
        float lastTime = Time.realtimeSinceStartup;
        TimeSpan nowTime = new TimeSpan(0, 0, 0, 0, 0);
        while (true)
        {
            // Real time is used, so a changed Time.timeScale does not slow or stop the countdown.
            float deltaTime = Time.realtimeSinceStartup - lastTime;
            lastTime = Time.realtimeSinceStartup;
            totalTime -= deltaTime;
            nowTime = new TimeSpan(0, 0, 0, 0, (int)(totalTime * 1000.0));
            string hours = nowTime.Hours.ToString().PadLeft(2, '0');
            string min = nowTime.Minutes.ToString().PadLeft(2, '0');
            string sec = nowTime.Seconds.ToString().PadLeft(2, '0');
            string milsec = (nowTime.Milliseconds / 10).ToString().PadRight(2, '0');
            // Only minutes and seconds are shown; e.g. 125.4 s becomes 125400 ms and "02:05".
            this.boxTimeText.text = min + ":" + sec;
            if (totalTime <= 0.0)
            {
                this.RefreshEff();
                this.boxTimeText.text = string.Empty;
                break;
            }
            // The icon is hidden on every frame that still has time left, undoing the RefreshEff
            // call made when the countdown started.
            this.eff.SetActive(false);
            yield return null;
        }
        yield break;
    }

    private void OnNotRefreshBoxTime(TimeController.TimeData timer = null)
    {
        this.boxTimeText.text = string.Empty;
        this.eff.SetActive(true);
    }
}
