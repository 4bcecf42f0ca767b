/*
 * Plays scripted dialogue sequences defined on the current level: one when the battle finishes
 * initializing, one on configured waves and one on victory. DispatchGameInitOverEvent and
 * GlobalEvent.PlotPlay both reach OpenPlot, which asks CheckHasPlot to fill list with PlotDefine
 * entries. If any exist, the game is paused, bars slide in, and entries are shown one per click,
 * each with a mecha or monster model. The last click or the skip control clears list and
 * plotIndex, slides the bars out, resumes the game and dispatches PlotOver.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using TDTK;
using DG.Tweening;
using gamedef;

public class PlotController : BaseSingleton<PlotController> {
    public enum Type {
        GameStart = 0,
        GameWave = 1,
        GameWin = 2,
    }
    //ui
    public Tweener mainUITween;
    private CanvasGroup mainUI;
    private GameObject active;
    private Text name;
    private Text content;
    private GameObject button;
    private Transform mechaPoint;
    private Transform monsterPoint;

    /// <summary>
    /// Set true when OpenPlot shows a dialogue, and false again when it closes.
    /// </summary>
    public bool IsPlaying; //是否正在播放动画中

    private int plotIndex; //剧情
    private List<PlotDefine> list;

    /// <summary>
    /// Cache of instantiated models keyed by GameObject name; they are reused across entries and
    /// plots instead of being destroyed.
    /// </summary>
    private List<GameObject> modelList;//模型
    private GameObject currentModel;

    private Transform video1;
    private Transform video2;
    private Transform txt;
    private Transform tag;
    /// <summary>
    /// ClickOn's starting position, restored for mecha entries after a monster entry has shifted
    /// it.
    /// </summary>
    private Vector3 orginPos;

    Tween tw;

    private delegate void GameInitOver();

    private event GameInitOver GameInitOverEvent;

    /// <summary>
    /// Wave numbers whose plot has already played, so each wave plot shows only once while this
    /// controller lives.
    /// </summary>
    private List<int> waveIndexList = new List<int>();

    /// <summary>
    /// Raises the init-over event, which OpenPlot handles as the game-start plot while this
    /// controller is enabled.
    /// </summary>
    public void DispatchGameInitOverEvent() {
        if (GameInitOverEvent != null) {
            GameInitOverEvent();
        }
    }

    private void Awake() {
        base.Awake();
        active = transform.FindChild("Active").gameObject;
        name = UITools.RecursiveSearch(transform, "Name").GetComponent<Text>();
        content = UITools.RecursiveSearch(transform, "Content").GetComponent<Text>();
        button = UITools.RecursiveSearch(transform, "Button").gameObject;
        mechaPoint = UITools.RecursiveSearch(transform, "MechaPoint");
        monsterPoint = UITools.RecursiveSearch(transform, "MonsterPoint");

        mainUI = UITools.RecursiveSearch(transform.parent.parent, "CanvasMain").GetComponent<CanvasGroup>();
        video1 = UITools.RecursiveSearch(transform, "Video1");
        video2 = UITools.RecursiveSearch(transform, "Video2");
        txt = UITools.RecursiveSearch(transform, "ClickOn");
        orginPos = txt.localPosition;
        tag = UITools.RecursiveSearch(transform, "Tag");
        modelList = new List<GameObject>();

        UIEventListenerForUGUI.Get(button).onClick = OnClickPlot;
        UIEventListenerForUGUI.Get(video2.GetChild(0).gameObject).onClick = OnSkipPlot;
    }
    private void OnEnable() {
        GameInitOverEvent += _GameInitOver;
        GlobalEvent.PlotPlay += PlotPlay;

        // Bobs the Tag marker 8 units up and back every 0.5 s forever. SetUpdate(true) keeps it
        // moving independently of Time.timeScale, and OnDisable kills the tween.
        tw = tag.DOLocalMoveY(tag.localPosition.y+8, 0.5f).SetLoops(-1, LoopType.Yoyo).SetUpdate(true);
    }
    private void OnDisable() {
        GameInitOverEvent -= _GameInitOver;
        GlobalEvent.PlotPlay -= PlotPlay;
        tw.Kill();
    }
    //初始化后播剧情
    private void _GameInitOver() {
        OpenPlot(Type.GameStart);
    }

    private void PlotPlay(Type t) {
        OpenPlot(t);
    }
    private void OpenPlot(Type t) {
        bool hasPlot = CheckHasPlot(t);
        //锁UI
        BaseSingleton<BattleUIHUD>.Instance.canvasMain.blocksRaycasts = !hasPlot;

        if (hasPlot) {
            IsPlaying = true;
            ShowPlot();
        }
        else {
            // With no start plot, PlotOver is still dispatched so that whatever waits for it after
            // initialization can proceed; only the start case dispatches it here.
            if (t == Type.GameStart) {
                GlobalEvent.DispatchPlotOver();
            }
            BaseSingleton<BattleUIHUD>.Instance.canvasMain.blocksRaycasts = true;
        }
    }

    //检查当前关卡是否有该剧情
    private bool CheckHasPlot(Type t) {
        //只有闯关时才有
        if (LocalModel.Instance.levelType != LocalModel.LevelType.levelIN) {
            return false;
        }
        //取值
        LevelDefine def = LevelConfigHelper.Instance.Get(LocalModel.Instance.LevelID);
        string values = string.Empty;
        // Start and end fields are ID lists such as "101/102", loaded into a fresh list. The wave
        // field has the form "wave=ids|wave=ids", and each wave number is compared with
        // GetCurrentWaveID() + 2. For example, "3=101/102|5=103" matches entry 3 when the current
        // wave ID is 1, appends 101 and 102, and records 3.
        switch (t) {
            case Type.GameStart:
                values = def.PlotStart;
                if (values == string.Empty) {
                    return false;
                }
                else {
                    string[] temps = values.Split('/');
                    list = new List<PlotDefine>();
                    foreach (var item in temps) {
                        uint ID = uint.Parse(item);
                        list.Add(PlotConfigHelper.Instance.Get(ID));
                    }
                    return true;
                }
            case Type.GameWave:
                values = def.PlotWave;
                if (values == string.Empty) {
                    return false;
                }
                else {
                    string[] temps = values.Split('|');
                    foreach (var item in temps) {
                        string[] temp2 = item.Split('=');
                        int i = SpawnManager.GetCurrentWaveID() + 2;
                        // Once the current wave's plot has been recorded, this returns false at
                        // the first entry, so the plot never replays.
                        if(waveIndexList.Contains(i)) {
                            return false;
                        }else if(int.Parse(temp2[0]) ==  SpawnManager.GetCurrentWaveID() +2) {
                            string[] temp3 = temp2[1].Split('/');
                            // Wave entries append to list; OnSkipPlot clears it after each plot.
                            if (list == null) {
                                list = new List<PlotDefine>();
                            }
                            foreach (var id in temp3) {
                                uint ID = uint.Parse(id);
                                list.Add(PlotConfigHelper.Instance.Get(ID));
                            }
                            waveIndexList.Add(int.Parse(temp2[0]));
                            return true;
                        }
                    }
                }
                break;
            case Type.GameWin:
                // Tips are cleared before the end plot is looked up, even when the level has no
                // end plot.
                BaseSingleton<TipController>.Instance.ClearTips();
                values = def.PlotEnd;
                if (values == string.Empty) {
                    return false;
                }
                else {
                    string[] temps = values.Split('/');
                    list = new List<PlotDefine>();
                    foreach (var item in temps) {
                        uint ID = uint.Parse(item);
                        list.Add(PlotConfigHelper.Instance.Get(ID));
                    }
                    return true;
                }
        }
        return false;
    }

    private void ShowPlot() {
        //暂停游戏
        LocalModel.Instance.PauseGame();

        //显示
        ShowVideo(true, delegate {
            // This runs only after the bars finish sliding in, so the dialogue panel and the first
            // entry appear once the frame is in place.
            IndicatorControl.instance.enabled = false;
            active.SetActive(true);
            StartPlot();
        });

    }

    private void StartPlot() { 
        SetPlot(list[plotIndex]);
    }

    private void SetPlot(PlotDefine def) {
        bool isMecha = true;

        // Only one model is visible at a time; the previous one is hidden, not destroyed, because
        // modelList keeps it.
        if (currentModel != null) {
            currentModel.SetActive(false);
        }

        //生成/切换模型
        MechaDefine mechaDef = MechaConfigHelper.Instance.Get(def.LinkMechaID);
        GameObject model = null;
        // An entry whose LinkMechaID resolves shows a mecha; otherwise LinkMonsterID is tried. If
        // neither resolves, model stays null and only the content text changes, with the name
        // keeping the previous entry's text.
        if (mechaDef != null) {
            isMecha = true;
            model = GetModel(mechaDef.ResName);
            name.text = mechaDef.Name;
        }
        else {
            MonsterDefine monsterDef = MonsterConfigHelper.Instance.Get(def.LinkMonsterID);
            if (monsterDef != null) {
                isMecha = false;
                model = GetModel(monsterDef.ResName, true);
                if(model != null) {
                    // Scale is set before AddChild, which is passed localScale.x, so the monster's
                    // configured scale carries through.
                    model.transform.localScale = Vector3.one * monsterDef.Scale;
                }
                name.text = monsterDef.Name;
            }
        }

        if (model != null) {
            currentModel = model;
            //赋值父物体 等
            if (isMecha) {
                UITools.AddChild(model, mechaPoint, model.transform.localScale.x);
            }
            else {
                UITools.AddChild(model, monsterPoint, model.transform.localScale.x);
            }
            //设置位置
            if (mechaDef == null) {
                MonsterDefine monsterDef = MonsterConfigHelper.Instance.Get(def.LinkMonsterID);
                model.transform.localPosition = Parse(monsterDef.Position);
            }
            //设置旋转
            model.transform.localRotation = Quaternion.identity;
            //设置为独立更新
            model.GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;
            //播放动画
            model.SetActive(true);
            //移动效果
            if (mechaDef != null) {
                // Mechas slide in from x = 5 to 0 over 0.32 s with left-aligned text. Monsters
                // slide from x = -14.5 to their configured Position.x at Position.y, with
                // right-aligned text and ClickOn moved 1100 units left.
                model.transform.localPosition = Vector3.right * 5;

                model.transform.DOLocalMoveX(0, 0.32f).SetEase(Ease.Linear).SetUpdate(true);
                content.alignment = TextAnchor.UpperLeft;
                name.alignment = TextAnchor.UpperLeft;
                txt.localPosition = orginPos;
                //setText旁移
            }
            else {
                MonsterDefine monsterDef = MonsterConfigHelper.Instance.Get(def.LinkMonsterID);
                model.transform.localPosition = Vector3.left * 14.5f + Vector3.up * Parse(monsterDef.Position).y;

                model.transform.DOLocalMoveX(Parse(monsterDef.Position).x, 0.32f).SetEase(Ease.Linear).SetUpdate(true);
                content.alignment = TextAnchor.UpperRight;
                name.alignment = TextAnchor.UpperRight;
                txt.localPosition = orginPos + Vector3.left * 1100;
            }
        }
        //内容
        content.text = def.Content;
    }

    private GameObject GetModel(string resName, bool isMonster = false) {
        //在列表中检查有无该模型
        GameObject go = null;
        // Checks the cache by name first. On a miss, it loads a mecha prefab from Resources under
        // MechaPlayer/ or clones the animator object of the first spawn-wave unit whose unitC name
        // matches; if nothing matches, the result is null.
        foreach (var item in modelList) {
            if (item.name == resName) {
                go = item;
                break;
            }
        }
        //不存在则生成
        if (go == null) {
            if (isMonster == false) {
                GameObject temp = Resources.Load<GameObject>("MechaPlayer/" + resName);
                go = Instantiate(temp);
                go.name = resName;
                modelList.Add(go);
            }
            else {
                foreach (var item in SpawnManager.instance.waveList) {
                    foreach (var subItem in item.subWaveList) {
                        if (subItem.unitC.name == resName) {
                            go = Instantiate(subItem.unit.GetComponent<UnitAnimation>().animator.gameObject);
                            go.name = resName;
                            modelList.Add(go);
                            return go;
                        }
                    }
                }
            }
        }
        return go;
    }

    private void OnClickPlot(GameObject go) {
        // Advances one entry: with 3 entries, the first two clicks show indexes 1 and 2, and the
        // third click reaches 3 and closes the plot.
        plotIndex++;
        if (plotIndex >= list.Count) {
            OnSkipPlot(go);
            return;
        }
        SetPlot(list[plotIndex]);
    }

    /// <summary>
    /// Reads "x,y,z"; for example, "1.5,-2,0" becomes (1.5, -2, 0). A null or empty string, or a
    /// field count other than three, logs an error and returns Vector3.zero, and any single field
    /// that fails TryParse becomes 0.
    /// </summary>
    private Vector3 Parse(string content) {
        if (content == null || content == string.Empty) {
            Debug.LogError("Parse Faild :Null");
            return Vector3.zero;
        }

        string[] temps = content.Split(',');
        if (temps.Length != 3) {
            Debug.LogError("Parse Faild :" + content);
            return Vector3.zero;
        }
        Vector3 v3 = Vector3.zero;
        //尝试挨个解析 解析正确则赋值
        float.TryParse(temps[0], out v3.x);
        float.TryParse(temps[1], out v3.y);
        float.TryParse(temps[2], out v3.z);
        return v3;
    }

    private void ShowVideo(bool result, Action call = null) {
        mainUI.alpha = result ? 0 : 0;

        // Opening moves video1 to y = 50 and video2 to y = -50, and closing reverses the signs.
        // Both tweens last 0.3 s, and the callback is attached only to video2's tween.
        int signal = result ? 1 : -1;
        mainUI.blocksRaycasts = !result;

        video1.GetComponent<RectTransform>().DOAnchorPos3D(Vector3.up * 50 * signal, 0.3f).SetEase(Ease.Linear).SetUpdate(true);
        video2.GetComponent<RectTransform>().DOAnchorPos3D(Vector3.up * 50 * signal * -1, 0.3f).SetEase(Ease.Linear).SetUpdate(true).OnComplete(delegate {
            if (call != null) {
                call();
            }
        });
        if (result == false) {
            // Closing fades the main UI back in over 1 s, and the tween is kept in the public
            // mainUITween.
            mainUITween = mainUI.DOFade(1, 1.0f);

            if (LocalModel.Instance.guideState == GuideState.Finished) {
                BaseSingleton<PropController>.Instance.powerEffect.SetActive(true);
            }
        }
    }

    private void OnSkipPlot(GameObject go) {
        if (currentModel != null) {
            currentModel.SetActive(false);
        }
        active.SetActive(false);

        currentModel = null;
        // Resetting the index and the list here lets the next plot start from its first entry.
        plotIndex = 0;
        list.Clear();

        ShowVideo(false, delegate {
            //得到本地数据恢复暂停
            LocalModel.Instance.RecoveryGame();
            BaseSingleton<BattleUIHUD>.Instance.canvasMain.blocksRaycasts = true;
            GlobalEvent.DispatchPlotOver();
            // IsPlaying is cleared only after the bars finish sliding out and PlotOver has been
            // dispatched.
            IsPlaying = false;
        });
    }
}
