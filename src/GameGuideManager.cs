/*
 * Runs the numbered tutorial steps from the GameGuide config table, keeping progress in the
 * "GuideIndex" preference. CheakFinish decides at start-up whether the guide is finished and moves
 * a partial run back to a restart point. OpenGuide shows one step through the GameGuide panel. The
 * step's completion callback saves index + 1, replays the real action through SetOnClick and
 * schedules the configured next step via StartCheak, which calls OpenGuide again. The index, plane
 * and isOpenPackage fields are set by OpenGuide and read later by its callback and by SetOnClick,
 * so each new OpenGuide call replaces them.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 新手引导 控制序列
/// </summary>
public class GameGuideManager : BaseSingleton<GameGuideManager>
{
    /// <summary>
    /// Step currently shown; callbacks read it when they run and save index + 1 as progress.
    /// </summary>
    private int index;
    /// <summary>
    /// The player's Select collider, disabled while a battle step is shown and re-enabled by the
    /// callback only for steps above 23.
    /// </summary>
    private BoxCollider playerBox;
    /// <summary>
    /// Input-blocking Plane for the current step: callbacks turn it on when a step completes, turn
    /// it off when no next step follows, and StartCheak turns off the one from the finished step.
    /// </summary>
    private GameObject plane;
    /// <summary>
    /// True only while step 27 is the current step; read by the highlight callback and SetOnClick.
    /// </summary>
    private bool isOpenPackage;
    void Start()
    {

    }
    //检查是否执行新手引导
    public void CheakFinish()
    {
        // A missing key means a fresh start: progress 0 and unfinished.
        if (PlayerPrefs.HasKey("GuideIndex"))
        {
            // Saved progress at or past the config's step count means finished.
            if (PlayerPrefs.GetInt("GuideIndex") >= ConfigLoader.Config.GameGuide.Property.Count)
            {
                LocalModel.Instance.guideState = GuideState.Finished;
            }
            else
            {

                LocalModel.Instance.guideState = GuideState.UnFinished;
                int index = PlayerPrefs.GetInt("GuideIndex");
                // Below 46 the run restarts: a saved 1 stays 1, any other value goes to 0 and the
                // bag data is removed, and energy is set to 50 in both cases; saved 30 becomes 0.
                if (index < 46)
                {
                    if (PlayerPrefs.GetInt("GuideIndex") == 1)
                    {
                        PlayerPrefs.DeleteKey("GuideIndex");
                        PlayerPrefs.SetInt("GuideIndex", 1);
                        PlayerPrefs.SetInt("Energy", 50);
                    }
                    else
                    {
                        PlayerPrefs.DeleteKey("GuideIndex");
                        PlayerPrefs.SetInt("GuideIndex", 0);
                        PlayerPrefs.SetInt("Energy", 50);
                        PlayerPrefs.DeleteKey("BagData");
                    }
                }
                else if (index < 54)
                {
                    // Later ranges rewind to a fixed step: 50 becomes 49, 58 becomes 57, 63
                    // becomes 62, and 65 or more, still below the count, counts as finished.
                    PlayerPrefs.SetInt("GuideIndex", 49);
                }
                else if (index < 60)
                {
                    PlayerPrefs.SetInt("GuideIndex", 57);
                }
                else if (index < 65)
                {
                    PlayerPrefs.SetInt("GuideIndex", 62);
                }
                else
                {
                    LocalModel.Instance.guideState = GuideState.Finished;
                
            }
        }

        }
        else
        {
            PlayerPrefs.SetInt("GuideIndex", 0);
            LocalModel.Instance.guideState = GuideState.UnFinished;
        }
    }
    /// <summary>
    /// 执行新手引导 序列判断
    /// </summary>
    public void OpenGuide(int GuideNum, bool isInBattle = false, System.Action okCall = null)
    {
        // Steps only move forward: if saved progress is above GuideNum the call returns, otherwise
        // the requested step is shown. With saved 20, GuideNum 18 returns and 22 shows step 22;
        // progress itself is saved only by the callback.
        if (PlayerPrefs.HasKey("GuideIndex"))
        {
            index = PlayerPrefs.GetInt("GuideIndex");
            if (index <= GuideNum)
            {
                index = GuideNum;
            }
            else
            {
                return;
            }
        }
        else
        {
            // With no saved key, the requested step is saved as progress at once.
            index = GuideNum;
            PlayerPrefs.SetInt("GuideIndex", index);
        }
        if (GuideNum == 18)
        {
            BaseSingleton<BattleUIHUD>.Instance.nextWave.SetActive(true);
        }
        // okCall runs before the step is displayed, even if the step is later abandoned because
        // its target is not found.
        if (okCall != null)
        {
            okCall();
        }

        if (GuideNum == 27)
        {
            isOpenPackage = true;
        }
        else { isOpenPackage = false; }

        Debug.Log("当前执行的新手引导序列" + GuideNum);
        if (GuideNum == 18)
        {
            BaseSingleton<UIManager>.Instance.CloseUI();
        }
            // The Plane is looked up under UIManager in battle and for steps 46 to 48, otherwise
            // under MainUIController; in battle the player's Select collider is also disabled for
            // the step.
            if (isInBattle)
            {
                playerBox = UITools.RecursiveSearch(BaseSingleton<PlayerController>.Instance.transform, "Select").GetComponent<BoxCollider>();
                playerBox.enabled = false;
                plane = UITools.RecursiveSearch(BaseSingleton<UIManager>.Instance.transform, "Plane").gameObject;
            }
            else if (GuideNum == 46 || GuideNum == 47 || GuideNum == 48)
            {
                plane = UITools.RecursiveSearch(BaseSingleton<UIManager>.Instance.transform, "Plane").gameObject;
            }
            else
            {
                plane = UITools.RecursiveSearch(BaseSingleton<MainUIController>.Instance.transform, "Plane").gameObject;
            }
       
        // index equals GuideNum here, so a step number at or beyond the config's count does
        // nothing more.
        if (index < ConfigLoader.Config.GameGuide.Property.Count)
        {
            LocalModel.Instance.guideState = GuideState.UnFinished;
            var def = ConfigLoader.Config.GameGuide.Property[GuideNum];
            // An empty GuideText makes a pointer step; its target is found by GameObject.Find on
            // ButtonPath.
            if (def.GuideText == string.Empty)
            {
                var button = GameObject.Find(def.ButtonPath.ToString());
                // When the target is missing, time is resumed and the step is dropped without
                // saving progress.
                if (button ==null)
                {
                    Time.timeScale = 1.0f;
                    Debug.Log("找不到指定BUTTON");
                    return;
                }
                BaseSingleton<UIManager>.Instance.OpenUI("GameGuide");
                var panel = BaseSingleton<UIManager>.Instance.GetCurrentUI().GetComponent<GameGuide>();
                // The callback turns the plane on, closes the panel, saves progress, replays the
                // real action, then schedules the next step.
                panel.Show(string.Empty, isInBattle, button, () =>
                {
                    plane.SetActive(true);
                    BaseSingleton<UIManager>.Instance.CloseUI();
                    PlayerPrefs.SetInt("GuideIndex", index + 1);
                    SetOnClick(button,panel);
                    if (def.NextGuide.ToString() != string.Empty)
                    {
                        // NextGuide is one higher than the step index it names: "20" schedules
                        // step 19.
                        StartCoroutine(StartCheak(int.Parse(def.NextGuide) - 1, isInBattle, def.DelayTime));
                    }
                    else
                    {
                        plane.SetActive(false);
                    }
                    // Time resumes after every target except SkillButton and MapSkill, which leave
                    // timeScale as it is.
                    if (button.name != "SkillButton" && button.name != "MapSkill")
                    {
                        Time.timeScale = 1.0f;
                    }
                    // On step 27 the game is paused when either package value read from SDKManager
                    // is not None.
                    if (isOpenPackage)
                    {
                        LocalModel.EPackageType openPackageN0 = BaseSingleton<SDKManager>.Instance.getAuditPackageN0 == 0 ? LocalModel.EPackageType.None : LocalModel.EPackageType.ExclusiveOfGuidePackage;
                        LocalModel.EPackageType openPackageN1 = (LocalModel.EPackageType)BaseSingleton<SDKManager>.Instance.getAuditPackageN1;
                        if (openPackageN1 != LocalModel.EPackageType.None || openPackageN0 != LocalModel.EPackageType.None)
                        {
                            Time.timeScale = 0.0f;
                        }
                    }
                    // Battle steps at or below 23 leave the player's collider disabled.
                    if (isInBattle && GuideNum > 23)
                    {
                        playerBox.enabled = true;
                    }
                    // After the last step the finish is reported, the guide is marked finished and
                    // the Sign UI opens; when NavigationUIName is null, three package types from
                    // SDKManager are passed to SDKPackage.
                    if (index + 1 >= ConfigLoader.Config.GameGuide.Property.Count)
                    {
                        Umeng.GA.FinishLevel("level-1000");
                        LocalModel.Instance.guideState = GuideState.Finished;
                        BaseSingleton<UIManager>.Instance.OpenUI("Sign");
                        if (LocalModel.Instance.NavigationUIName == null)
                        {
                            LocalModel.EPackageType guidePackage = (LocalModel.EPackageType)BaseSingleton<SDKManager>.Instance.getAuditPackageA1;
                            LocalModel.EPackageType landingPackage = BaseSingleton<SDKManager>.Instance.getAuditPackageA2 == 0 ? LocalModel.EPackageType.None : LocalModel.EPackageType.FirstLandingPackage;
                            LocalModel.EPackageType getRemovedPackage = (LocalModel.EPackageType)BaseSingleton<SDKManager>.Instance.getAuditPackageA3;
                            LocalModel.Instance.SDKPackage(guidePackage, landingPackage, getRemovedPackage, () => { return; }, LocalModel.EPackageType.None);

                        }
                    }
                    // Analytics events are sent for selected step numbers only.
                    switch (GuideNum)
                    {
                        case 1:
                            {
                                Umeng.Analytics.Event("Tutorials_0004");
                                break;
                            }
                        case 2:
                            {
                                Umeng.Analytics.Event("Tutorials_0005");
                                break;
                            }
                        case 4:
                            {
                                Umeng.Analytics.Event("Tutorials_0006");
                                break;
                            }
                        case 6:
                            {
                                Umeng.Analytics.Event("Tutorials_0008");
                                break;
                            }
                        case 8:
                            {
                                Umeng.Analytics.Event("Tutorials_0009");
                                break;
                            }
                        case 11:
                            {
                                Umeng.Analytics.Event("Tutorials_0010");
                                break;
                            }
                        case 13:
                            {
                                Umeng.Analytics.Event("Tutorials_0011");
                                break;
                            }
                        case 16:
                            {
                                Umeng.Analytics.Event("Tutorials_0012");
                                break;
                            }
                        case 22:
                            {
                                Umeng.Analytics.Event("Tutorials_0015");
                                break;
                            }
                        case 27:
                            {
                                Umeng.Analytics.Event("Tutorials_0017");
                                break;
                            }
                        case 45:
                            {
                                Umeng.Analytics.Event("Tutorials_0019");
                                break;
                            }
                        case 47:
                            {
                                Umeng.Analytics.Event("Tutorials_0020");
                                break;
                            }
                        case 53:
                            {
                                Umeng.Analytics.Event("Tutorials_0021");
                                break;
                            }
                        case 57:
                            {
                                Umeng.Analytics.Event("Tutorials_0022");
                                break;
                            }
                        case 59:
                            {
                                Umeng.Analytics.Event("Tutorials_0023");
                                break;
                            }
                        case 62:
                            {
                                Umeng.Analytics.Event("Tutorials_0024");
                                break;
                            }
                        case 64:
                            {
                                Umeng.Analytics.Event("Tutorials_0025");
                                break;
                            }
                    }
                }, def.IsClone);
            }
            else
            {
                BaseSingleton<UIManager>.Instance.OpenUI("GameGuide");
                var panel = BaseSingleton<UIManager>.Instance.GetCurrentUI().GetComponent<GameGuide>();
                // Text steps have no target; their callback saves progress, schedules the next
                // step and always resumes time.
                panel.Show(def.GuideText, isInBattle, null, () =>
                {
                    plane.SetActive(true);

                    BaseSingleton<UIManager>.Instance.CloseUI();
                    PlayerPrefs.SetInt("GuideIndex", index + 1);
                    if (def.NextGuide.ToString() != string.Empty)
                    {
                        StartCoroutine(StartCheak(int.Parse(def.NextGuide) - 1, isInBattle, def.DelayTime));
                    }
                    else
                    {
                        plane.SetActive(false);
                    }

                    Time.timeScale = 1.0f;
                    
                   
                    if (isInBattle && GuideNum > 23)
                    {
                        playerBox.enabled = true;
                    }
                 
                }, true);
                // Steps 51 and 54 move the panel to z = -7100.
                if (GuideNum == 51 || GuideNum == 54)
                {
                    panel.transform.localPosition = new Vector3(0, 0, -7100);
                }
            }
        }
        else
        {
            return;
        }
  
    }


    IEnumerator StartCheak(int index, bool isInBattle,float delayTime)
    {
        // After one physics step it waits delayTime seconds of scaled time, so the wait does not
        // end while timeScale is 0.
        yield return new WaitForFixedUpdate();
        yield return new WaitForSeconds(delayTime);

        // Steps 22 to 46 inclusive open with the game paused; their callbacks decide when time
        // resumes.
        if (index >= 22 && index <= 46)
        {
            Time.timeScale = 0.0f;
        }

        GameObject finished = plane;
        OpenGuide(index, isInBattle);
        // This runs after OpenGuide has returned, and hides the input blocker that the completed
        // step turned on, not the one OpenGuide looked up for the next step.
        finished.SetActive(false);
    }


    /// <summary>
    /// 模拟点击
    /// </summary>
    private void SetOnClick(GameObject button,GameGuide p)
    {
        // Replays the step's action on the real object, chosen by name: a toggle is turned on, a
        // tower build button is pressed, UpLevel's inner button is clicked, scene objects get a
        // cursor-down and the upgrade button is pressed.
        if (button.name == "1001")
        {
            button.GetComponent<Toggle>().isOn = true;
        }
        else if (button.name == "21" || button.name == "41")
        {
            button.transform.parent.parent.GetComponent<TDTK.UIBuildButton>().OnTowerButton(button);
        }
        else if (button.name == "UpLevel")
        {
            var objectButton = UITools.RecursiveSearch(button.transform, "Button").gameObject;
            PointerEvent.VoidDelegate pe = PointerEvent.Get(objectButton).clickCall;
            pe(objectButton);
        }
        else if (button.name == "BLCX_LV1(Clone)" || button.name == "LHS_LV1(Clone)"
             || button.name == "Box_B3 (7)" || button.name == "Box_C1 (3)")
        {
            // The finger's world position is turned into a screen point through the UICameraWin
            // camera and passed to OnCursorDown.
            var colliderPosition = p.transform.FindChild("TouchWarning").transform.position;
            var uiRootIngameCamera = p.transform.parent.parent.FindChild("UICameraWin").GetComponent<Camera>();
            var clickPosition = uiRootIngameCamera.WorldToScreenPoint(colliderPosition);

            TDTK.UIMainControl.Instance.OnCursorDown(clickPosition, true);
        }
        else if (button.name == "ButtonUpgrade1")
        {
            button.transform.parent.parent.parent.parent.GetComponent<TDTK.UITowerView>().OnUpgradeButton1();
            // On step 27 the upgrade may pause the game for the package offer; the callback given
            // to SDKPackage resumes time.
            if (isOpenPackage)
            {
                LocalModel.EPackageType openPackageN0 = BaseSingleton<SDKManager>.Instance.getAuditPackageN0 == 0 ? LocalModel.EPackageType.None : LocalModel.EPackageType.ExclusiveOfGuidePackage;
                LocalModel.EPackageType openPackageN1 = (LocalModel.EPackageType)BaseSingleton<SDKManager>.Instance.getAuditPackageN1;
                if (openPackageN1 != LocalModel.EPackageType.None || openPackageN0 != LocalModel.EPackageType.None)
                {
                    Time.timeScale = 0.0f;
                }

                LocalModel.Instance.SDKPackage(openPackageN0, openPackageN1, LocalModel.EPackageType.None, () =>
                {
                    Time.timeScale = 1.0f;
                    return;
                }, LocalModel.EPackageType.None);

            }
        }
        else
        {
            // Other targets use the first UIEventListenerForUGUI found on the object or its
            // children.
            button.GetComponentInChildren<UIEventListenerForUGUI>().onClick(button);
        }
    }

}
