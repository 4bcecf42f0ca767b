/*
 * Runs the menu of three timed play modes. The first entry into a mode is free and saves the entry
 * time under that mode's key. While PlayerPrefs still has the key, re-entry goes through a priced
 * purchase dialog. Awake finds child widgets by name, and Start wires clicks, plays the intro
 * animation, resumes countdowns through init and sets the button look through Refresh. Clicks go
 * through ClickOnAnyBtn and StartGame to load a scene, or, for the gold mode, open the MPReady
 * panel. Each RefreshTimeText coroutine counts one key down, deletes the key when the configured
 * duration passes and calls Refresh.
 */
using gamedef;
using DG.Tweening;
using DG.Tweening.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static LocalModel;

public class HappyPlayUIController : MonoBehaviour
{
    private GameObject returnBtn;
    private GameObject WujingBtn;
    private GameObject MechaBtn;
    private GameObject JinbiBtn;

    private Text wujingTimeText;
    private Text mechaTimeText;
    /// <summary>
    /// Public, unlike the other two timer texts, yet Awake overwrites it with the child named
    /// JinbiTime.
    /// </summary>
    public Text jinbiTimeTxet;

    private Text wujingPrice;
    private Text mechaPrice;
    private Text jinbiPrice;



    public Slider slider;
    public GameObject loading;
    /// <summary>
    /// Refresh uses icon[1] while a mode's key exists and icon[0] when it is absent, so this needs
    /// at least two sprites.
    /// </summary>
    public Sprite[] icon;

    bool isRed;



    /// <summary>
    /// Static, so HasHappyPlayRed can read it without an instance. It is false until a Start call
    /// sets it to true, and until then HasHappyPlayRed ignores the gold mode.
    /// </summary>
    public static bool isHasGoldScene;


    /// <summary>
    /// Every lookup is by child name; a missing name throws when .gameObject or GetComponent is
    /// reached on the null result.
    /// </summary>
    void Awake()
    {
        returnBtn = UITools.RecursiveSearch(transform, "Back").gameObject;

        WujingBtn = UITools.RecursiveSearch(transform, "WujingEnter").gameObject;
        MechaBtn = UITools.RecursiveSearch(transform, "MechaEnter").gameObject;
        JinbiBtn = UITools.RecursiveSearch(transform, "JinbiEnter").gameObject;
        wujingTimeText = UITools.RecursiveSearch(transform, "WuJingTime").GetComponent<Text>();
        mechaTimeText = UITools.RecursiveSearch(transform, "MechaTime").GetComponent<Text>();
        jinbiTimeTxet = UITools.RecursiveSearch(transform, "JinbiTime").GetComponent<Text>();
        wujingPrice = UITools.RecursiveSearch(transform, "WujingPrice").GetComponent<Text>();
        mechaPrice = UITools.RecursiveSearch(transform, "MechaPrice").GetComponent<Text>();
        jinbiPrice = UITools.RecursiveSearch(transform, "JinbiPrice").GetComponent<Text>();

    }

    private void SetUI()
    {
        Transform left = UITools.RecursiveSearch(transform, "Left");
        LocalModel.Instance.SetUIToScreen(left, 0f, 0, 0);
        Transform min = UITools.RecursiveSearch(transform, "Min");
        LocalModel.Instance.SetUIToScreen(min, 0f, 0, 0);

        Transform right = UITools.RecursiveSearch(transform, "Right");
        LocalModel.Instance.SetUIToScreen(right, 0f, 0f, 0);
    }

    /// <summary>
    /// isHasGoldScene is set just before it is tested, so the clickable branch runs; the else
    /// branch dims the gold button and stops it from receiving raycasts.
    /// </summary>
    void Start()
    {
        isRed = false;
        isHasGoldScene = true;

        UIEventListenerForUGUI.Get(returnBtn).onClick = OnClickReturn;
        UIEventListenerForUGUI.Get(WujingBtn).onClick = OnClickBtn;
        UIEventListenerForUGUI.Get(MechaBtn).onClick = OnClickBtn;

        SetUI();

        if (isHasGoldScene)
        {
            UIEventListenerForUGUI.Get(JinbiBtn).onClick = OnClickBtn;
        }
        else
        {
            Image[] images = JinbiBtn.GetComponentsInChildren<Image>();
            foreach (Image item in images)
            {
                item.raycastTarget = false;
                item.color = Color.black;
            }
        }

        // Slides the back button's grandparent down 75 units over half a second.
        returnBtn.transform.parent.parent.DOLocalMoveY(returnBtn.transform.parent.parent.localPosition.y - 75, 0.5f);
        StartCoroutine(playAnimation());
        init();
        // Refresh runs after init so each button first shows whether its key exists; the
        // countdowns started in init then update the time texts frame by frame.
        Refresh();

        // The first package slot is None when the SDK value getAuditPackageE1 is 0 and BaoshiShop
        // otherwise. The second slot is the SDK integer cast straight to EPackageType.
        LocalModel.EPackageType packageBtn1 = BaseSingleton<SDKManager>.Instance.getAuditPackageE1 == 0 ? EPackageType.None : EPackageType.BaoshiShop;
        LocalModel.EPackageType packageBtn2 = (EPackageType)BaseSingleton<SDKManager>.Instance.getAuditPackageE2;
        LocalModel.Instance.SDKPackage(packageBtn1, packageBtn2, EPackageType.None, null, EPackageType.None);
    }

    private IEnumerator playAnimation()
    {
        // Waits one fixed update before reading panel positions and sizes.
        yield return new WaitForFixedUpdate();
        float time = 0.4f;
        float btnTime = 0.3f;
        WujingBtn.transform.localScale = Vector3.zero;
        MechaBtn.transform.localScale = Vector3.zero;
        JinbiBtn.transform.localScale = Vector3.zero;
        // The target y comes from the Wujing panel alone: its y plus 10 plus its height. All three
        // panels move to that same height.
        float downH = wujingTimeText.transform.parent.localPosition.y + 10 + wujingTimeText.transform.parent.GetComponent<RectTransform>().sizeDelta.y;
        // Each button pops from scale 0 to 1 only once its own panel has finished moving.
        wujingTimeText.transform.parent.DOLocalMoveY(downH, time).SetEase(Ease.OutBack).OnComplete(() => {
            WujingBtn.transform.DOScale(1, btnTime).SetEase(Ease.OutBack);
        });
        // The 0.3 s waits stagger the three panels, so the gold panel starts 0.6 s after the
        // first.
        yield return new WaitForSeconds(0.3f);
        mechaTimeText.transform.parent.DOLocalMoveY(downH, time).SetEase(Ease.OutBack).OnComplete(() => {
            MechaBtn.transform.DOScale(1, btnTime).SetEase(Ease.OutBack);
        });
        yield return new WaitForSeconds(0.3f);
        jinbiTimeTxet.transform.parent.DOLocalMoveY(downH, time).SetEase(Ease.OutBack).OnComplete(() => {
            JinbiBtn.transform.DOScale(1, btnTime).SetEase(Ease.OutBack);
        });
    }

    /// <summary>
    /// Runs only for modes whose key is already present. TimeController gets two callbacks per
    /// mode: the first deletes the key again if it is still there, and the second starts the
    /// on-screen countdown with the timer data it is given.
    /// </summary>
    private void init()
    {
        if (PlayerPrefs.HasKey("WujingModeTime"))
        {
            BaseSingleton<TimeController>.Instance.CheckTime(TimeController.TimeType.ModeTime, (timer) =>
            {
                if (PlayerPrefs.HasKey("WujingModeTime"))
                {
                    BaseSingleton<SaveDataManager>.Instance.DeleteKey("WujingModeTime");
                }
            },
            (timer) =>
            {
                StartTime(timer, wujingTimeText, "WujingModeTime");
            }, "WujingModeTime");
        }


        if (PlayerPrefs.HasKey("MechaModeTime"))
        {
            BaseSingleton<TimeController>.Instance.CheckTime(TimeController.TimeType.ModeTime, (timer) =>
            {
                if (PlayerPrefs.HasKey("MechaModeTime"))
                {
                    BaseSingleton<SaveDataManager>.Instance.DeleteKey("MechaModeTime");
                }
            },
            (timer) =>
            {
                StartTime(timer, mechaTimeText, "MechaModeTime");
            }, "MechaModeTime");
        }

        if (PlayerPrefs.HasKey("JinbiModeTime"))
        {
            BaseSingleton<TimeController>.Instance.CheckTime(TimeController.TimeType.ModeTime, (timer) =>
            {
                if (PlayerPrefs.HasKey("JinbiModeTime"))
                {
                    BaseSingleton<SaveDataManager>.Instance.DeleteKey("JinbiModeTime");
                }
            },
            (timer) =>
            {
                StartTime(timer, jinbiTimeTxet, "JinbiModeTime");
            }, "JinbiModeTime");
        }
    }

    /// <summary>
    /// Dispatches on the clicked object's name, which must match the child names used in Awake.
    /// Each case sets levelType before anything is loaded.
    /// </summary>
    private void OnClickBtn(GameObject go)
    {
        switch (go.name)
        {
            case "WujingEnter":
                LocalModel.Instance.levelType = LevelType.Wujing;
                ClickOnAnyBtn("WujingModeTime", wujingTimeText, "endless");
                break;
            case "MechaEnter":
                LocalModel.Instance.levelType = LevelType.MechaLevel;
                ClickOnAnyBtn("MechaModeTime", mechaTimeText, "bossfight");
                break;
            // The gold mode skips the cooldown and purchase check here and opens the MPReady panel
            // for level 8001.
            case "JinbiEnter":
                LocalModel.Instance.levelType = LevelType.GoldLevel;
                LocalModel.Instance.LevelID = 8001;
                BaseSingleton<UIManager>.Instance.OpenUI("MPReady", null);
                break;
        }
    }

    /// <summary>
    /// Gold-mode entry with the same paid-retry dialog as ClickOnAnyBtn, but ending in the MPReady
    /// panel for level 8001 instead of a scene load.
    /// </summary>
    private void ClickGoldBtn()
    {
        if (PlayerPrefs.HasKey("JinbiModeTime"))
        {
            var shopDef = ShopConfigHelper.Instance.Get(800108);
            var title = string.Format(shopDef.Desc, shopDef.Price);
            BaseSingleton<UIManager>.Instance.OpenDialog(title, () =>
            {
                LocalModel.Instance.CheckBuy(shopDef.Price, (ConsumeType)shopDef.ConsumeType, () =>
                {
                    BaseSingleton<SaveDataManager>.Instance.Save(System.DateTime.Now.ToString(), "JinbiModeTime");
                    LocalModel.Instance.LevelID = 8001;
                    BaseSingleton<UIManager>.Instance.CloseUI();
                    BaseSingleton<UIManager>.Instance.OpenUI("MPReady", null);

                }, false, shopDef.ShopPoint, null);
            }, null);
        }
        else
        {
            LocalModel.Instance.LevelID = 8001;
            BaseSingleton<UIManager>.Instance.OpenUI("MPReady", null);
        }
    }

    /// <summary>
    /// When timeID is present, the cooldown is still running. A dialog priced from shop entry
    /// 800108 opens, and on a successful purchase the entry time is saved again, restarting the
    /// cooldown before the scene loads. When timeID is absent, this entry is free: the time is
    /// saved, and the countdown starts from zero and runs on the screen. closeDialog runs only if
    /// the dialog is dismissed.
    /// </summary>
    public void ClickOnAnyBtn(string timeID, Text modeText , string sceneName, Action closeDialog = null)
    {
        if (PlayerPrefs.HasKey(timeID))
        {
            var shopDef = ShopConfigHelper.Instance.Get(800108);
            // The shop entry's Desc is a format string, and {0} is filled with the price.
            var title = string.Format(shopDef.Desc, shopDef.Price);
            BaseSingleton<UIManager>.Instance.OpenDialog(title, () =>
            {
                LocalModel.Instance.CheckBuy(shopDef.Price, (ConsumeType)shopDef.ConsumeType, () =>
                {
                    BaseSingleton<SaveDataManager>.Instance.Save(System.DateTime.Now.ToString(), timeID);
                    StartGame(sceneName);
                    BaseSingleton<UIManager>.Instance.CloseUI();
                }, false, shopDef.ShopPoint, null);
            }, () =>
            {
                if (closeDialog != null)
                {
                    closeDialog();
                }
            });
            Debug.Log("正在计时");
        }
        else
        {
            // The save must come before Refresh, because Refresh shows the timer and price only
            // for keys present in PlayerPrefs.
            BaseSingleton<SaveDataManager>.Instance.Save(System.DateTime.Now.ToString(), timeID);
            Refresh();
            // A zero duration makes the countdown begin at the full configured mode time.
            var timer = new TimeController.TimeData(TimeSpan.Zero, false);
            StartTime(timer, modeText, timeID);
            StartGame(sceneName);
        }
    }

    /// <summary>
    /// Adds one to the mission counter for the chosen mode, then loads the scene by the same
    /// string. Names without a matching case load with no counter change.
    /// </summary>
    private void StartGame(string sceneName)
    {
        switch (sceneName)
        {
            case "endless":
                TaskController.SaveAddCount(SaveDataManager.MissionCategory.EndlessCount);
                break;
            case "bossfight":
                TaskController.SaveAddCount(SaveDataManager.MissionCategory.MechaChallenge);
                break;
            case "JinbiEnter":
                break;
            default:
                break;
        }
        LocalModel.Instance.LoadScene(sceneName);
    }
    private void StartTime(TimeController.TimeData timer, Text timeText, string timeID)
    {
        StartCoroutine(RefreshTimeText(timer, timeText, timeID));
    }

    /// <summary>
    /// Counts up from the elapsed time in timer and shows the remaining time until it reaches the
    /// mode's configured limit.
    /// </summary>
    private IEnumerator RefreshTimeText(TimeController.TimeData timer, Text timeText,string timeID)
    {
        double totalTime = timer.timeDur.TotalSeconds;
        // realtimeSinceStartup is unaffected by Time.timeScale, so the countdown keeps running
        // while the game is paused.
        float lastTime = Time.realtimeSinceStartup;
        TimeSpan nowTime = new TimeSpan(0, 0, 0);
        TimeSpan allTime = new TimeSpan(0, 0, 0);
        TimeSpan tempTime = new TimeSpan(0, 0, 0);
        float time = 0;
        // The limit comes from the first GameConfig property entry. An unknown timeID leaves it at
        // 0, so the loop ends on its first pass.
        switch (timeID)
        {
            case "WujingModeTime":
                time = ConfigLoader.Config.GameConfig.Property[0].WuJingModeTime;
                break;
            case "MechaModeTime":
                time = ConfigLoader.Config.GameConfig.Property[0].MechaModeTime;
                break;
            case "JinbiModeTime":
                time = ConfigLoader.Config.GameConfig.Property[0].JinBiModeTime;
                break;
        }
        while (true)
        {
            float deltaTime = Time.realtimeSinceStartup - lastTime;
            lastTime = Time.realtimeSinceStartup;
            totalTime += deltaTime;
            nowTime = new TimeSpan(0, 0, (int)totalTime);
            allTime = new TimeSpan(0, 0, (int)time);
            // Duration() gives the absolute difference. With a limit of 3600 and 3000.7 s elapsed,
            // nowTime is 3000 s, and the text shows 00:10:00 followed by the fixed suffix.
            tempTime = nowTime.Subtract(allTime).Duration();
            // Hours excludes whole days, so a remaining time of 25 h would show 01.
            int hours = tempTime.Hours;
            string hours1 = hours.ToString().PadLeft(2, '0');
            string min = tempTime.Minutes.ToString().PadLeft(2, '0');
            string sec = tempTime.Seconds.ToString().PadLeft(2, '0');
            timeText.text = hours1 + ":" + min + ":" + sec + "以后免费";
            // Once the limit is reached, the key is removed, Refresh switches the button back to
            // its free look and the coroutine ends. Otherwise the loop resumes next frame.
            if (totalTime >= time)
            {
                if (PlayerPrefs.HasKey(timeID))
                {
                    BaseSingleton<SaveDataManager>.Instance.DeleteKey(timeID);
                }
                Refresh();
                break;
            }
            yield return null;
        }
    }

    private void OnClickReturn(GameObject go)
    {
        BaseSingleton<UIManager>.Instance.CloseUI();
    }

    /// <summary>
    /// The same block repeats for each mode. When the key is present, the time text and price panel
    /// appear, the button uses icon[1] and child 1 is hidden; when it is absent, all of this
    /// reverses.
    /// </summary>
    private void Refresh()
    {
        if (PlayerPrefs.HasKey("WujingModeTime"))
        {
            wujingTimeText.gameObject.SetActive(true);
            wujingPrice.transform.parent.gameObject.SetActive(true);
            WujingBtn.transform.GetChild(0).GetComponent<Image>().sprite = icon[1];
            WujingBtn.transform.GetChild(1).gameObject.SetActive(false);
        }
        else
        {
            wujingTimeText.gameObject.SetActive(false);
            wujingPrice.transform.parent.gameObject.SetActive(false);
            WujingBtn.transform.GetChild(0).GetComponent<Image>().sprite = icon[0];
            WujingBtn.transform.GetChild(1).gameObject.SetActive(true);
        }

        if (PlayerPrefs.HasKey("MechaModeTime"))
        {
            mechaTimeText.gameObject.SetActive(true);
            mechaPrice.transform.parent.gameObject.SetActive(true);
            MechaBtn.transform.GetChild(0).GetComponent<Image>().sprite = icon[1];
            MechaBtn.transform.GetChild(1).gameObject.SetActive(false);

        }
        else
        {
            mechaTimeText.gameObject.SetActive(false);
            mechaPrice.transform.parent.gameObject.SetActive(false);
            MechaBtn.transform.GetChild(0).GetComponent<Image>().sprite = icon[0];
            MechaBtn.transform.GetChild(1).gameObject.SetActive(true);
        }

        if (PlayerPrefs.HasKey("JinbiModeTime"))
        {
            jinbiTimeTxet.gameObject.SetActive(true);
            jinbiPrice.transform.parent.gameObject.SetActive(true);
            JinbiBtn.transform.GetChild(0).GetComponent<Image>().sprite = icon[1];
            JinbiBtn.transform.GetChild(1).gameObject.SetActive(false);

        }
        else
        {
            jinbiTimeTxet.gameObject.SetActive(false);
            jinbiPrice.transform.parent.gameObject.SetActive(false);
            JinbiBtn.transform.GetChild(0).GetComponent<Image>().sprite = icon[0];
            JinbiBtn.transform.GetChild(1).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Returns true when any tracked key is missing. It also returns true when CheckTime invokes
    /// its first callback for a present key before this method returns. The gold key is included
    /// only while isHasGoldScene is true.
    /// </summary>
    public static bool HasHappyPlayRed()
    {
        bool isRed = false;
        if (PlayerPrefs.HasKey("WujingModeTime"))
        {
            // The second callback is empty because this method only needs the flag, not a
            // countdown.
            BaseSingleton<TimeController>.Instance.CheckTime(TimeController.TimeType.ModeTime, (timer)=> 
            {
                isRed=true;
            }, 
            (timer)=> 
            { 
            },  "WujingModeTime");
        }
        else
        {
            isRed=true;
        }


        if (PlayerPrefs.HasKey("MechaModeTime"))
        {
            BaseSingleton<TimeController>.Instance.CheckTime(TimeController.TimeType.ModeTime, (timer) =>
            {
                isRed=true;
            },
            (timer) =>
            {
            }, "MechaModeTime");
        }
        else
        {
            isRed=true;
        }

        if (isHasGoldScene)
        {
            if (PlayerPrefs.HasKey("JinbiModeTime"))
            {
                BaseSingleton<TimeController>.Instance.CheckTime(TimeController.TimeType.ModeTime, (timer) =>
                {
                    isRed=true;
                },
                (timer) =>
                {
                }, "JinbiModeTime");
            }
            else
            {
                isRed=true;
            }
        }
        return isRed;
    }

}
