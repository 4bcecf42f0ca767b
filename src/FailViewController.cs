/*
 * Runs the level-failure screen. Awake finds its widgets by name. Start stops the music, plays the
 * lose sound, blurs the scene, wires every button, opens guide 48 while the tutorial is
 * unfinished, saves the level's energy value and reports the failed level to analytics. Show,
 * called with the settlement data, pauses the game and fills in the level label, the description,
 * the player's dying model and three evaluation rows. The buttons lead back to the main menu, into
 * package screens, to a paid bundle, or to a restart whose cost and task counting depend on the
 * level type.
 */
using System;
using gamedef;
using TDTK;
using UnityEngine;
using UnityEngine.UI;

public class FailViewController : MonoBehaviour {

    GameObject returnGame;
    GameObject mainMenu;
    GameObject stronger;
    
    Text desc1;
    Transform grid;

    Transform buttonGrid;
    Transform mechaPoint;

    Text levelName;

    GameObject packageBtn;
    GameObject backBtn;
    /// <summary>
    /// Every lookup assumes the named child exists: ReturnGame, Stronger, MainMenu and the grids
    /// are searched recursively, while Package and backBtn must be direct children.
    /// </summary>
    void Awake() {
        returnGame = UITools.RecursiveSearch(transform, "ReturnGame").gameObject;
        stronger = UITools.RecursiveSearch(transform, "Stronger").gameObject;
        mainMenu = UITools.RecursiveSearch(transform, "MainMenu").gameObject;
        
        desc1 = UITools.RecursiveSearch(transform, "Desc1").GetComponent<Text>();

        levelName = UITools.RecursiveSearch(transform, "Level").GetComponent<Text>();
        
        grid = UITools.RecursiveSearch(transform,"Grid");

        buttonGrid = UITools.RecursiveSearch(transform, "ButtonGrid");

        mechaPoint = UITools.RecursiveSearch(transform, "MechaPoint");

        packageBtn = transform.FindChild("Package").gameObject;
        backBtn = transform.FindChild("backBtn").gameObject;
    }

    void Start() {
        BaseSingleton<AudioManager>.Instance.background.Stop();
        BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.Battle_Lose);
        
        CameraControl.FadeBlur(UIMainControl.Instance.uiBlurEffect, 0, 2);
        CameraControl.TurnBlurOn();

        // The button's image stops catching clicks while a purchase is pending, and both the
        // success and the failure callbacks turn it back on, so repeated clicks are ignored until
        // the purchase resolves.
        UIEventListenerForUGUI.Get(packageBtn).onClick = go => {
            go.GetComponent<Image>().raycastTarget = false;
            LocalModel.Instance.CheckBuy(30, ConsumeType.RMB, () => {
                                             go.GetComponent<Image>().raycastTarget = true;

                // On a successful purchase, the bundle is saved as 50000 gold plus three each of
                // item IDs 103, 104, 102 and 101.
                BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData((uint)ConsumeType.Gold, 50000));
                BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(103, 3));
                BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(104, 3));
                BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(102, 3));
                BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(101, 3));
            }, true, 20, () => {
                                             go.GetComponent<Image>().raycastTarget = true;

                                         });
        };
        UIEventListenerForUGUI.Get(backBtn).onClick = (go => {
            GameControl.LoadMainMenu();
        });
        
        UIEventListenerForUGUI.Get(mainMenu).onClick = (go => {
            GameControl.LoadMainMenu();
        });
        UIEventListenerForUGUI.Get(returnGame).onClick = (go => {
            Restart(go.transform);
        });
                
        UIEventListenerForUGUI.Get(stronger).onClick = OnClickStronger;

        // Every child of the button grid shares OnClickButton, which tells the buttons apart by
        // GameObject name.
        foreach (Transform t in buttonGrid) {
            UIEventListenerForUGUI.Get(t.gameObject).onClick = OnClickButton;
        }

        if (LocalModel.Instance.guideState == GuideState.UnFinished) {
            BaseSingleton<GameGuideManager>.Instance.OpenGuide(48, false);
        }
        
        AddEnergy();
        
        
        // The analytics event name is "level-" followed by the numeric level ID.
        Umeng.GA.FailLevel("level-" + LocalModel.Instance.LevelID);
    }
    
    void AddEnergy() {
        // The energy item saved here takes the level's SubEnergy value as its count.
        LevelDefine levelDefine = LevelConfigHelper.Instance.Get(LocalModel.Instance.LevelID);             
        BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData((uint)ConsumeType.Energy, levelDefine.SubEnergy));
    }

    // 重玩
    void Restart(Transform go) {
        
            // In normal levels, a tutorial run restarts without touching energy and resets the
            // guide index to 0. Otherwise, energy is refreshed and the energy-spend animation
            // plays before the scene restarts and the level-play task count rises.
            if (LocalModel.Instance.levelType == LocalModel.LevelType.levelIN) {
                // 新手引导 体验就好 
                if (LocalModel.Instance.guideState == GuideState.UnFinished) {
                    PlayerPrefs.SetInt("GuideIndex", 0);
                    GameControl.RestartScene();
                }
                else {
                    // The button's clicks are switched off inside the refresh callback, so it
                    // cannot start a second restart while the animation runs.
                    BaseSingleton<EnergyRestoreManager>.Instance.RefreshEnergy(() => {
                                                                                   go.GetComponent<Image>().raycastTarget =
                                                                                      false;
                                                                                   BaseSingleton<BattleUIHUD>.Instance.
                                                                                      PlaySubEnergyAnim(() => {
                                                                                                        
                                                                                                           GameControl.
                                                                                                              RestartScene();
                                                                                                           TaskController
                                                                                                              .SaveAddCount(
                                                                                                                 SaveDataManager
                                                                                                                    .MissionCategory
                                                                                                                    .GoLevelCount);

                                                                                                        }, go);
                                                                               }, null);
                }
            }
            
            else {

                // Other level types restart through RestartHappyPlay and then count their own
                // task: Wujing counts EndlessCount, MechaLevel counts MechaChallenge, and
                // GoldLevel counts nothing.
                BaseSingleton<BattleUIHUD>.Instance.RestartHappyPlay(() => {
                    GameControl.RestartScene();
                    switch (LocalModel.Instance.levelType) {
                        case LocalModel.LevelType.levelIN :
                            TaskController.SaveAddCount(SaveDataManager.MissionCategory.GoLevelCount);
                        break;
                            case LocalModel.LevelType.Wujing:
                                TaskController.SaveAddCount(SaveDataManager.MissionCategory.EndlessCount);
                                break;
                            case LocalModel.LevelType.MechaLevel:
                                TaskController.SaveAddCount(SaveDataManager.MissionCategory.MechaChallenge);
                                break;
                            case LocalModel.LevelType.GoldLevel:
                                break;
                    }
                });
            }
    }
    public void Show(VictorySettlementController.Data data) {
        LocalModel.Instance.PauseGame();

        // The label joins the first and last digits of the level ID, so ID 105 shows as 1-5 and ID
        // 23 as 2-3.
        levelName.text = LocalModel.Instance.LevelID.ToString().Substring(0,1) + "-" + LocalModel.Instance.LevelID.ToString().Substring(LocalModel.Instance.LevelID.ToString().Length - 1, 1);

        desc1.text = I18nConfigHelper.Instance.Get("Fail1").Content;
        
        // The player's animator object is moved under mechaPoint with its rotation reset. It is
        // then set to unscaled time, so the Die animation advances regardless of Time.timeScale.
        UITools.AddChild(BaseSingleton<PlayerController>.Instance.anim.gameObject, mechaPoint, 1);
        BaseSingleton<PlayerController>.Instance.anim.transform.localRotation = Quaternion.identity;
        
        BaseSingleton<PlayerController>.Instance.anim.SetTrigger("Die");

        BaseSingleton<PlayerController>.Instance.anim.updateMode= AnimatorUpdateMode.UnscaledTime;
        
        // Rows 0 to 2 show ListData entries 3 to 5 against the settlement Type cast from 4 to 6. A
        // non-zero entry turns the row green with the win text; zero leaves it white with the lose
        // text. int.Parse throws if an entry is not numeric.
        for (int i = 3; i < 6; i++) {
            grid.GetChild(i - 3).GetComponent<Text>().text = data.GetDefine((VictorySettlementController.Type) (i + 1)).Type;
            if (int.Parse(data.ListData[i]) != 0) {
                grid.GetChild(i - 3).GetComponent<Text>().color = Color.green;
                grid.GetChild(i - 3).GetComponent<Text>().text += I18nConfigHelper.Instance.Get("EvaluateWin").Content;
            }
            else {
                grid.GetChild(i - 3).GetComponent<Text>().color = Color.white;
                grid.GetChild(i - 3).GetComponent<Text>().text += I18nConfigHelper.Instance.Get("EvaluateLose").Content;
            }
        }
    }

    void OnClickStronger(GameObject go) {
        // Opens the package screen in Strengthen mode; unlike the grid buttons, it does not load
        // the main menu.
        BaseSingleton<UIManager>.Instance.OpenUI("Package", new object[] {(uint) LocalModel.EPackageType.Strengthen},
                                                 false);
    }

    void OnClickButton(GameObject go) {
        // Grid buttons other than Package store their own name as the UI to navigate to and load
        // the main menu; Package opens the package screen in BuyProp mode instead.
        if (go.name != "Package") {
            LocalModel.Instance.NavigationUIName = go.name;;
            GameControl.LoadMainMenu();
        }
        else {
            BaseSingleton<UIManager>.Instance.OpenUI("Package", new object[]{(uint)LocalModel.EPackageType.BuyProp}, false);
        }
    }
}
