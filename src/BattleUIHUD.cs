/*
 * Runs the battle HUD: it sets up the skill, map-skill and next-wave buttons, tracks creeps,
 * bosses and drops, and shows the end-of-battle settlement panels. Start builds the UI and hooks
 * up clicks. OnEnable and OnDisable add and remove the GlobalEvent and TDTK damage handlers that
 * drive the creep counter, loot rolls, boss slider and cooling masks. Skill aiming and the skill
 * preview pause the game through LocalModel and read input in unscaled coroutines. They resume the
 * game before running the caller's callback. Game over waits for LocalModel.isDroping to clear,
 * then runs the end pose or goes straight to a settlement panel.
 */
using DG.Tweening;
using gamedef;
using System;
using System.Collections;
using System.Collections.Generic;
using TDTK;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Umeng;

public class BattleUIHUD : BaseSingleton<BattleUIHUD> {

    [HideInInspector]
    public int TotalGold;
    public CanvasGroup canvasMain;  //屏蔽界面
    public Sprite[] icons;    //所有图标

    public GameObject getGoldAnim;  //金币获取动画
    public GameObject nextWave;

    /// <summary>
    /// Creeps that died before game over; CreepDie adds one for each and shows the count in
    /// creepCount, whether or not the unit dropped anything.
    /// </summary>
    public int totalCreepCount;
    #region 游戏结束升级动画

    public GameObject startGameBuildEffect;
    /// <summary>
    /// Particle systems created under the build tiles by InitBuildEffect and switched together by
    /// PlayBuildEffect; each InitBuildEffect run adds to the list.
    /// </summary>
    private List<ParticleSystem> particleList = new List<ParticleSystem>();
    #endregion

    #region 怪物话语界面和下一波按钮
    public BossPreview bossPreview;
    public Image nextWaveProgress;
    #endregion

    public CanvasGroup skillPreview;      //技能预览
    public CanvasGroup skillMapPreview;   //地图预览

    #region 技能

    /// <summary>
    /// Makes OnClickNextWave send its tutorial analytics event at most once for this HUD.
    /// </summary>
    private bool isSendEvent;

    [HideInInspector]
    public EventSystem eventSystem;

    /// <summary>
    /// Raised only through DispatchCoolingSkillEvent; OnEnable subscribes OnCoolingSkill, so ticks
    /// are drawn only while the HUD is enabled.
    /// </summary>
    private event Action<SkillCoolingData> CoolingSkillEvent;
    public GameObject skillButton;
    public GameObject mapskillButton;
    public GameObject energyAnim;
    public BattleMechaHead mechaDie;

    /// <summary>
    /// The skill button's CoolingMask image. OnCoolingSkill, ClearSkillCooling and MechaDie each
    /// look it up again before use.
    /// </summary>
    private Image coolingMask;

    public Slider bossSlider;
    public GameObject supportSkill;
    #endregion

    [HideInInspector]
    public GameObject mask;

    #region 地图技能
    /// <summary>
    /// Skill component taken from the prefab that StartupMapSkill instantiates; used and timed by
    /// OnClickMapSkill and CoolingMapSkill.
    /// </summary>
    public BaseSkill mapSkill;
    #endregion

    public ChestUIController chestUI;

    public Text creepCount;

    #region Reward
    public GameObject chestPrefab;
    public GameObject goldPrefab;
    #endregion

    #region 结算界面
    public VictorySettlementController winOver;
    public DropUIMessage dropMessage;
    #endregion

    #region 失败结算
    public FailViewController loseOver;
    public VictorySettlementController happyPlayEnds;
    #endregion


    public Slider playerBloodSlider;

    /// <summary>
    /// Two purchase buttons found by name in Start; they get click handlers only after the guide is
    /// finished and are hidden otherwise.
    /// </summary>
    private GameObject zuanShiPackage;
    private GameObject guoBaoPackage;

    /// <summary>
    /// Holds the rotation loop from PlayNextWaveAnim or ProgressCountdown so OnClickNextWave can
    /// kill it.
    /// </summary>
    private Tweener nextWaveTw;

    /// <summary>
    /// Real time when Start ran; every settlement panel receives it in its Data.
    /// </summary>
    private float gameTime;

    /// <summary>
    /// Finger bob loop from StartTouchWarning, killed by StopTouchWarning.
    /// </summary>
    private Tween fingTwn;

    /// <summary>
    /// Handle of the running ProgressCountdown, so a new wave click stops the old loop before it
    /// starts another.
    /// </summary>
    private Coroutine progressCountdown;

    /// <summary>
    /// Lets the GameWave plot fire once per countdown window; ProgressCountdown clears it when the
    /// window closes.
    /// </summary>
    private bool isTriggerPlot;

    /// <summary>
    /// Ends the PlayEndPose wait; once set nothing here clears it, so later PlayEndPose calls skip
    /// straight to their callback.
    /// </summary>
    private bool isSkipAnimtion;

    [HideInInspector]
    private PlayerController _currentPlayer;

    public void DispatchCoolingSkillEvent(SkillCoolingData data)
    {
        // The null check covers the case where nothing is subscribed, such as while the HUD is
        // disabled.
        if (CoolingSkillEvent != null)
        {
            CoolingSkillEvent(data);
        }
    }

    public PlayerController currentPlayer
    {
        get
        {
            // Lazy lookup: in multi-player mode it takes the third entry of PlayerList, otherwise
            // the PlayerController singleton. Assigning null forces a new lookup on the next read.
            if (_currentPlayer == null)
            {
                if (LocalModel.Instance.MorePlayer)
                {
                    _currentPlayer = LocalModel.Instance.PlayerList[2];
                }
                else
                {
                    _currentPlayer = BaseSingleton<PlayerController>.Instance;
                }
            }
            return _currentPlayer;
        }
        set
        {
            _currentPlayer = value;
        }
    }

    /// <summary>
    /// Chosen in SkillIndicatorShow and selects which aiming loop runs: map skills always use
    /// MapSkill, and other skills are chosen by the first digit of SelectMechaID.
    /// </summary>
    public enum MechaSkillType
    {
        Direction,                  //方向即可
        DirectionAndMoveCircle,     //方向和移动
        DirectionAndRange,          //方向和范围
        MapSkill,                   //MapSkill
    }

    void Start() {

        // The level state is reset before any handler below reads LocalModel.
        LocalModel.Instance.ResetLevelState();
        creepCount.text = "0";

        nextWaveProgress.fillAmount = 0;

        // Any sound left from the previous scene is stopped and map music starts; SetAllSkillReady
        // switches to battle music once waves begin.
        BaseSingleton<AudioManager>.Instance.sound.Stop();
        BaseSingleton<AudioManager>.Instance.PlayBackground(AudioManager.Type.map);

        PlayNextWaveAnim();

        StartupMapSkill();

        // The EventSystem is looked up as a sibling under the parent of canvasMain.
        eventSystem = canvasMain.transform.parent.FindChild("EventSystem").GetComponent<EventSystem>();
        // Single-player goes straight through the PlayerController singleton. Multi-player fills
        // currentPlayer if needed, and IsSkill is set before UseSkill in both paths.
        UIEventListenerForUGUI.Get(skillButton.transform.FindChild("Button").gameObject).onClick = delegate
        {
            if (!LocalModel.Instance.MorePlayer)
            {
                BaseSingleton<PlayerController>.Instance.IsSkill = true;
                BaseSingleton<PlayerController>.Instance.Skill.UseSkill();
            }
            else
            {
                if (currentPlayer == null)
                {
                    currentPlayer = LocalModel.Instance.PlayerList[2];
                }
                currentPlayer.IsSkill = true;
                currentPlayer.Skill.UseSkill();
            }
        };

        // The CoolingMask overlay covers the button while the skill is locked or cooling, so taps
        // land here and show a tip instead of using the skill.
        UIEventListenerForUGUI.Get(UITools.RecursiveSearch(skillButton.transform, "CoolingMask").gameObject).onClick =
            delegate
            {
                BaseSingleton<TipController>.Instance.OpenTips(TipController.ImageType.Skill, string.Empty);
                BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.hasBuy);
            };

        // The map skill button uses the same layout: Button fires the skill and its CoolingMask
        // overlay shows the tip.
        UIEventListenerForUGUI.Get(mapskillButton.transform.FindChild("Button").gameObject).onClick = OnClickMapSkill;

        UIEventListenerForUGUI.Get(UITools.RecursiveSearch(mapskillButton.transform, "CoolingMask").gameObject).onClick =
            delegate
            {
                BaseSingleton<TipController>.Instance.OpenTips(TipController.ImageType.Skill, string.Empty);
                BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.hasBuy);
            };

        gameTime = Time.realtimeSinceStartup;

        mask = transform.FindChild("Mask").gameObject;
        // During the unfinished guide the next-wave button starts hidden.
        if (LocalModel.Instance.guideState == GuideState.UnFinished)
        {
            nextWave.SetActive(false);
        }
        UIEventListenerForUGUI.Get(nextWave).onClick = OnClickNextWave;

        // Mask blocks the battle view until SetAllSkillReady hides it at game start.
        mask.SetActive(true);

        // Shows the next-wave finger hint if waves still haven't started after two seconds.
        StartCoroutine(TouchWarning());

        // Player height, captured once; every aiming loop uses it as the height of the look
        // target.
        playerPos_Y = BaseSingleton<PlayerController>.Instance.transform.localPosition.y;

        // Multi-player sets up the skill icons right away. Single-player waits for the game to
        // start, and MechaSkillInitOver then arrives through GlobalEvent.
        if (LocalModel.Instance.MorePlayer)
        {
            MechaSkillInitOver();
        }
        else
        {
            StartCoroutine(SetAllSkillReady());
        }

      
        mechaDie.gameObject.SetActive(true);

        SetGuideSkilInit();


        zuanShiPackage = UITools.RecursiveSearch(transform, "zuanShiPackage").gameObject;
        guoBaoPackage = UITools.RecursiveSearch(transform, "guoBaoPackage").gameObject;

        // The guide hides both purchase buttons and reports a tutorial analytics event.
        if (LocalModel.Instance.guideState == GuideState.UnFinished)
        {
            Umeng.Analytics.Event("Tutorials_0007");
            zuanShiPackage.SetActive(false);
            guoBaoPackage.SetActive(false);
        }
        else
        {

            UIEventListenerForUGUI.Get(zuanShiPackage).onClick = OnClickZuanshi;

            // Opens the Package UI with argument 7u and freezes time. Both the OK and close
            // callbacks restore the earlier scale, so a game running at 2x resumes at 2x. OK also
            // refreshes the prop counts.
            UIEventListenerForUGUI.Get(guoBaoPackage).onClick = (GameObject go) =>
            {
                BaseSingleton<UIManager>.Instance.OpenUI("Package", new object[] { 7u });
                float timeScale = Time.timeScale;
                Time.timeScale = 0;
                var t = BaseSingleton<UIManager>.Instance.GetCurrentUI().GetComponent<PackageController>();
                t.OkCall = () =>
                {
                    BaseSingleton<PropController>.Instance.RefreshPropCount();
                    Time.timeScale = timeScale;
                };
                t.CloseCall = () =>
                {
                    Time.timeScale = timeScale;
                };
            };
        }

        // Tells analytics a level has started, named "level-" plus LevelID.
        GA.StartLevel("level-" + LocalModel.Instance.LevelID);
    }


    private void OnApplicationPause(bool isPause)
    {
        // Pausing is ignored during the guide. Otherwise, going to the background opens the
        // sibling HUD's menu; coming back only logs, and the menu stays open.
        if (LocalModel.Instance.guideState==GuideState.UnFinished)
        {
            return;
        }
        if (isPause)
        {
            Debug.Log("游戏暂停 一切停止");
            transform.parent.FindChild("HUD").GetComponent<UIHUD>().OnMenuButton();
        }
        else
        {
            Debug.Log("游戏开始  万物生机");
        }
    }

    private void OnClickZuanshi(GameObject go)
    {
        // Raycasts on the button are turned off while the RMB purchase runs, so repeated taps
        // can't start a second purchase. Both the success and failure callbacks turn them back on,
        // and success saves the item data.
        var shopInfo = ShopConfigHelper.Instance.Get(40000004);

        go.GetComponent<Image>().raycastTarget = false;
        LocalModel.Instance.CheckBuy(shopInfo.Price, ConsumeType.RMB,
            () =>
            {
                go.GetComponent<Image>().raycastTarget = true;
                BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(40002, 550));
            }, true, shopInfo.ShopPoint, () =>
            {
                go.GetComponent<Image>().raycastTarget = true;
            });
    }

    #region 引导
    public void SetGuideSkilInit()
    {
        // During the guide, the grid layout is switched off so its children can be placed by hand:
        // each skill slot shrinks to zero scale at anchored position (-190, 230) and stops taking
        // raycasts, until other code brings them back.
        if (LocalModel.Instance.guideState == GuideState.Finished)
        {
            return;
        }
        var grid = UITools.RecursiveSearch(transform, "SkillGrid").gameObject;
        grid.GetComponent<GridLayoutGroup>().enabled = false;
        for (var i = 0; i < grid.transform.childCount; i++)
        {
            grid.transform.GetChild(i).FindChild("Button").GetComponent<Image>().raycastTarget = false;
            grid.transform.GetChild(i).localScale = new Vector3(0, 0, 0);
            grid.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition = new Vector3(-190, 230, 0);
        }
    }

    #endregion


    public void PlayNextWaveAnim()
    {
        // Starts two endless loops on "Eff": a linear 360° turn every 5 s that restarts, and a 0.5
        // s yoyo scale to 1.1. Only the rotation is kept in nextWaveTw. SkillIndicatorShow calls
        // this again after aiming, because it DOKills "Eff".
        nextWaveTw = nextWave.transform.FindChild("Eff").DOLocalRotate(Vector3.back * 360, 5, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
        nextWave.transform.FindChild("Eff").DOScale(1.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
    }

    public void SetCurrentPlayer()
    {
        // Finds the PlayerList entry whose def ID matches the selected mecha. It makes that entry
        // both the PlayerController singleton and currentPlayer, and shows that mecha's skill
        // icon. If nothing matches, both stay as they were.
        var mecha = MechaConfigHelper.Instance.Get(LocalModel.Instance.SelectMechaID);
        var skill = SkillConfigHelper.Instance.Get(mecha.LinkSkillID);
        skillButton.transform.FindChild("Button").GetComponent<Image>().sprite = GetSprite(skill.IconName);
        foreach (var item in LocalModel.Instance.PlayerList)
        {
            if (item != null && item.data.def.ID == mecha.ID)
            {
                BaseSingleton<PlayerController>.Instance = item;
                currentPlayer = item;
                break;
            }
        }
    }


    public void StartTouchWarning(string type)
    {
        var skillWarning = transform.parent.FindChild("TouchWarning_Skill");
        // Does nothing while the hint is already showing or the guide is running, so the finger
        // tween is not started twice.
        if (skillWarning.gameObject.activeSelf || LocalModel.Instance.guideState == GuideState.UnFinished)
        {
            return;
        }
        var warningPoint = transform;
        // Only the "104" type moves the hint onto the child with that name; any other type leaves
        // it at this HUD's position.
        if (type == "104")
        {
            warningPoint = UITools.RecursiveSearch(transform, type).transform;
        }

        skillWarning.position = warningPoint.position;
        skillWarning.gameObject.SetActive(true);
        Debug.Log(skillWarning.FindChild("Finger").localPosition);
        fingTwn = skillWarning.FindChild("Finger").DOLocalMove(new Vector3(-12, 12), 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
    }

    public void StopTouchWarning()
    {
        var skillWarning = transform.parent.FindChild("TouchWarning_Skill").gameObject;
        // The finger is put back at the origin so the next StartTouchWarning bobs from the same
        // point.
        fingTwn.Kill();
        skillWarning.transform.FindChild("Finger").localPosition = Vector3.zero;
        skillWarning.SetActive(false);
    }

    IEnumerator TouchWarning()
    {
        // After a two-second wait, the hint is shown only if the player still hasn't started the
        // waves; OnClickNextWave hides it.
        yield return new WaitForSeconds(2);
        if (GameControl.IsGameStarted())
        {
            yield break;
        }

        var finger = nextWave.transform.FindChild("TouchWarning");
        finger.position = nextWave.transform.position;
        finger.gameObject.SetActive(true);
        finger.FindChild("Finger").DOLocalMove(new Vector3(-12, 12), 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);

    }

    IEnumerator SetAllSkillReady()
    {
        // Runs from both OnEnable and Start. It polls every fixed step until waves start, then
        // switches to battle music and removes the blocking mask.
        if (GameControl.instance == null)
        {
            yield break;
        }
        while (!GameControl.IsGameStarted())
        {
            yield return new WaitForFixedUpdate();
        }
        // Clearing the cache makes the null check below go through the lazy getter, so in
        // multi-player mode it finds PlayerList's third entry again.
        currentPlayer = null;
        if (LocalModel.Instance.MorePlayer)
        {
        }
        else
        {
            currentPlayer = BaseSingleton<PlayerController>.Instance;
        }
        BaseSingleton<AudioManager>.Instance.PlayBackground(AudioManager.Type.battle);
        mask.SetActive(false);

        // Unlocks both skill buttons by hiding their CoolingMask overlays, turns the support skill
        // on, and hides every path indicator under every spawn path.
        if (currentPlayer != null)
        {
            skillButton.transform.FindChild("CoolingMask").gameObject.SetActive(false);
            mapskillButton.transform.FindChild("CoolingMask").gameObject.SetActive(false);

            EnableSupportSkill(true);
            foreach (PathTD p in SpawnManager.instance.allPath)
            {
                PathIndicator[] list = p.transform.GetComponentsInChildren<PathIndicator>();
                foreach (PathIndicator element in list)
                {
                    element.gameObject.SetActive(false);
                }
            }
        }
    }

    void OnEnable()
    {
        // Each subscription here has a matching removal in OnDisable, so a disabled HUD gets no
        // battle events.
        StartCoroutine(SetAllSkillReady());

        CoolingSkillEvent += OnCoolingSkill;
        GlobalEvent.MechaSkillInitOver += MechaSkillInitOver;
        GlobalEvent.MechaDie += MechaDie;
        GlobalEvent.OnSpawnCreep += OnSpawnCreep;
        GlobalEvent.OnCreepReachDestination += OnCreepReachDestination;
        GlobalEvent.CreepDie += CreepDie;
        GlobalEvent.OnGameOver += OnGameOver;
        GlobalEvent.OnGetChest += OnGetChest;
        TDTK.TDTK.onUnitDamagedE += OnUnitDamaged;
        GlobalEvent.ClearWave += ClearWave;
        GlobalEvent.PlotOver += InitBuildEffect;
    }


    private void OnDisable()
    {
        CoolingSkillEvent -= OnCoolingSkill;

        GlobalEvent.MechaSkillInitOver -= MechaSkillInitOver;
        GlobalEvent.MechaDie -= MechaDie;
        GlobalEvent.OnSpawnCreep -= OnSpawnCreep;
        GlobalEvent.OnCreepReachDestination -= OnCreepReachDestination;
        GlobalEvent.CreepDie -= CreepDie;
        GlobalEvent.OnGetChest -= OnGetChest;
        TDTK.TDTK.onUnitDamagedE -= OnUnitDamaged;
        GlobalEvent.OnGameOver -= OnGameOver;
        GlobalEvent.ClearWave -= ClearWave;
        GlobalEvent.PlotOver -= InitBuildEffect;
    }


    void SetNextProgress(float currentDelay, float maxDelay)
    {
        // Fill is remaining time over the window, e.g. 8 s of 20 gives 0.4. At 0.02 or less, which
        // is 0.4 s or less of a 20 s window, the button hides itself.
        nextWaveProgress.fillAmount = currentDelay / maxDelay;
        if (nextWaveProgress.fillAmount <= 0.02f)
        {
            nextWave.SetActive(false);
        }
    }

    public void PlaySkillPreview(BaseSkill.SkillData data, Action call)
    {
        // The view is reset before the caller's callback runs, after the preview has faded out.
        StartCoroutine(SkillPreview(data, () =>
        {
            LocalModel.Instance.ResetView();
            call();
        }));
    }

    public Sprite GetSprite(string iconName)
    {
        // Linear search of icons; returns the first sprite with exactly that name, or null when
        // none matches.
        foreach (var sprite in icons)
        {
            if (sprite.name == iconName)
            {
                return sprite;
            }
        }
        return null;
    }

    IEnumerator SkillPreview(BaseSkill.SkillData data, Action call)
    {
        // Blocks clicks on the main canvas for the whole preview; they are unblocked only in the
        // fade-out callback.
        canvasMain.blocksRaycasts = false;


        skillPreview.transform.FindChild("Effect").gameObject.SetActive(true);
        // The sound comes from parsing the upper-cased NameIcon as an AudioManager.Type name, so
        // Enum.Parse throws if there is no such member.
        BaseSingleton<AudioManager>.Instance.PlaySound((AudioManager.Type)Enum.Parse(typeof(AudioManager.Type), data.NameIcon.ToUpper()));
        // 图标滑动
        Image icon = skillPreview.transform.FindChild("MechaIcon").GetComponent<Image>();
        skillPreview.transform.FindChild("Image").GetComponent<Image>().raycastTarget = true;
        icon.sprite = GetSprite(data.NameIcon.ToUpper() + "Icon");
        Image nameIcon = skillPreview.transform.FindChild("SkillTextIcon").GetComponent<Image>();
        nameIcon.sprite = GetSprite("_" + data.IconName);

        // Both icons slide over 3 s in unscaled time so they keep moving while the game is paused.
        // The fade-out plays them backwards to their starting positions.
        Tweener iconTw = icon.transform.DOLocalMoveX(-155f, 3).SetUpdate(true).SetEase(Ease.Linear);
        Tweener nameIconTw = nameIcon.transform.DOLocalMoveX(317f, 3).SetUpdate(true).SetEase(Ease.Linear);

        skillPreview.blocksRaycasts = true;
        LocalModel.Instance.PauseGame();
        skillPreview.DOFade(1, 0.35f).SetUpdate(true).OnComplete(() =>
        {
        });
        // The 1.5 s hold is measured with realtimeSinceStartup, so the pause started above cannot
        // stall it.
        float lastTime = Time.realtimeSinceStartup;
        float timer = 0;
        while (true)
        {
            float deltaTime = Time.realtimeSinceStartup - lastTime;
            lastTime = Time.realtimeSinceStartup;
            timer += deltaTime;
            if (timer >= 1.5f)
            {
                break;
            }
            yield return null;
        }

        // Once the fade-out finishes, the overlay is torn down and the game resumes. The caller's
        // callback runs before the main canvas takes clicks again.
        skillPreview.DOFade(0, 0.35f).OnComplete(() =>
        {
            skillPreview.blocksRaycasts = false;
            skillPreview.transform.FindChild("Effect").gameObject.SetActive(false);
            skillPreview.transform.FindChild("Image").GetComponent<Image>().raycastTarget = false;
            LocalModel.Instance.RecoveryGame();
            icon.transform.DOPlayBackwards();
            nameIcon.transform.DOPlayBackwards();
            call();
            canvasMain.blocksRaycasts = true;
        }).SetUpdate(true);
    }

    public void ClearSkillCooling()
    {
        // Does nothing before waves start; after that it resets the progress fill to full and
        // hides the overlay, so the skill can be used at once.
        if (!GameControl.IsGameStarted())
        {
            return;
        }
        coolingMask = skillButton.transform.FindChild("CoolingMask").GetComponent<Image>();
        var mask = coolingMask.transform.FindChild("Progress").GetComponent<Image>();
        mask.fillAmount = 1;
        coolingMask.gameObject.SetActive(false);
    }

    void OnCoolingSkill(SkillCoolingData data)
    {
        // On the first tick, or after the overlay was hidden, it shows the overlay, progress and
        // text again, starting the text at the whole seconds of totalTime.
        if (coolingMask == null || !coolingMask.gameObject.activeSelf)
        {
            coolingMask = skillButton.transform.FindChild("CoolingMask").GetComponent<Image>();
            coolingMask.gameObject.SetActive(true);
            coolingMask.transform.FindChild("Progress").gameObject.SetActive(true);
            var text = coolingMask.transform.FindChild("Text").GetComponent<Text>();
            text.gameObject.SetActive(true);
            text.text = ((int)data.totalTime).ToString();
        }

        Image mask = coolingMask.transform.FindChild("Progress").GetComponent<Image>();
        Text t = coolingMask.transform.FindChild("Text").GetComponent<Text>();
        // Example: totalTime 10 and currentTime 3.5 give fill 0.65 and text "7" (6 truncated, plus
        // 1). The overlay hides only when the fill works out to exactly 0.
        mask.fillAmount = 1f - data.currentTime / data.totalTime;
        t.text = ((int)(data.totalTime - data.currentTime) + 1).ToString();
        if (mask.fillAmount == 0)
        {
            mask.fillAmount = 1;
            coolingMask.gameObject.SetActive(false);
        }
    }

    void MechaSkillInitOver()
    {
        // The support button gets its icon from the equipped support mecha if there is one. Either
        // way, the support skill is switched off again further down, until SetAllSkillReady turns
        // it on.
        var mecha = MechaConfigHelper.Instance.Get(LocalModel.Instance.EquipSupportMechaID);
        if (mecha != null)
        {
            var skill = SkillConfigHelper.Instance.Get(mecha.LinkSupportSkillID);
            supportSkill.SetActive(true);
            supportSkill.transform.FindChild("Button").GetComponent<Image>().sprite =
                GetSprite(skill.IconName);
            EnableSupportSkill(true);
        }
        else
        {
            EnableSupportSkill(false);
        }
        // The main skill icon comes from the selected mecha. The overlay gets the same sprite and
        // is left showing, so the skill stays locked until waves start.
        mecha = MechaConfigHelper.Instance.Get(LocalModel.Instance.SelectMechaID);
        var LinkSkill = SkillConfigHelper.Instance.Get(mecha.LinkSkillID);
        skillButton.SetActive(true);
        skillButton.transform.FindChild("Button").GetComponent<Image>().sprite = GetSprite(LinkSkill.IconName);

        var mask = skillButton.transform.FindChild("CoolingMask");
        mask.gameObject.SetActive(true);
        mask.GetComponent<Image>().sprite = GetSprite(LinkSkill.IconName);

        EnableSupportSkill(false);
        // The plot controller is told that HUD setup has finished.
        BaseSingleton<PlotController>.Instance.DispatchGameInitOverEvent();
    }

    void MechaDie(PlayerController mecha)
    {
        // In multi-player mode only the current player's death locks the skill button; other
        // mechas dying change nothing.
        if (LocalModel.Instance.MorePlayer)
        {
            //暗桩的 就是死了 也没事
            if (currentPlayer.GetInstanceID() != mecha.GetInstanceID())
            {
                return;
            }
        }

        // The overlay is shown at full fill with its first child and its countdown text hidden,
        // and the mecha's skill is reset.
        coolingMask = skillButton.transform.FindChild("CoolingMask").GetComponent<Image>();
        coolingMask.gameObject.SetActive(true);
        coolingMask.transform.GetChild(0).gameObject.SetActive(false);
        coolingMask.transform.FindChild("Text").gameObject.SetActive(false);

        coolingMask.fillAmount = 1;

        mecha.Skill.ResetSkill();
        EnableSupportSkill(false);

    }

    void OnSpawnCreep(Wave wave)
    {

        // First pass: the name of every non-boss unit in the wave is recorded, and the monster
        // view opens only when the manager reports a new monster.
        BaseSingleton<MonsterTipsManager>.Instance.ClearList();

        foreach (var subWave in wave.subWaveList)
        {
            if (subWave.unitC == null)
            {
                continue;
            }
            if (subWave.unitC.transform.name.Contains("Boss"))
            {
                continue;
            }

            MonsterTipsManager.DispatchSaveUnitName(subWave.unitC.unitName);
        }
        if (BaseSingleton<MonsterTipsManager>.Instance.HasNewMonster)
        {
            GlobalEvent.DispatchShowMonsterView();
        }

        // Second pass: only the first boss sub-wave gets a preview. When the preview finishes, the
        // boss slider starts full and the boss's name is recorded and shown.
        foreach (var subWave in wave.subWaveList)
        {
            if (subWave.unitC == null)
            {
                continue;
            }
            if (subWave.unitC.transform.name.Contains("Boss"))
            {
                bossPreview.gameObject.SetActive(true);
                bossPreview.Show(() =>
                {
                    bossSlider.gameObject.SetActive(true);
                    bossSlider.value = 1;
                    MonsterTipsManager.DispatchSaveUnitName(subWave.unitC.unitName);
                    GlobalEvent.DispatchShowMonsterView();
                });
                break;
            }
        }
    }

    void OnCreepReachDestination(UnitCreep creep)
    {
        // A creep that got through: the settlement reads !ClearUpAllEnemy, so no clear-all score or star.
        LocalModel.Instance.ClearUpAllEnemy = true;
        // A boss getting through ends its fight, so its health slider is hidden.
        if (creep.name.Contains("Boss"))
        {
            bossSlider.gameObject.SetActive(false);
        }
    }

    void PlayCreepDieAudio()
    {
        // The integer range gives 0, 1 or 2, each picking one of the three death sounds.
        var i = Random.Range(0, 3);

        switch (i)
        {
            case 0:
                BaseSingleton<AudioManager>.Instance.PlayOneKeyShot(AudioManager.Type.creepDie1);
                break;
            case 1:
                BaseSingleton<AudioManager>.Instance.PlayOneKeyShot(AudioManager.Type.creepDie2);
                break;

            case 2:
                BaseSingleton<AudioManager>.Instance.PlayOneKeyShot(AudioManager.Type.creepDie3);
                break;
        }
    }


    void CreepDie(Unit unit)
    {
        // After game over, kills give no audio, loot or count.
        if (GameControl.IsGameOver())
        {
            Debug.LogError("游戏结束怪物死亡不活得任何收益,只是清理战场");
            return;
        }
        PlayCreepDieAudio();

        if (unit.name.Contains("Boss"))
        {
            bossSlider.gameObject.SetActive(false);
        }
        uint monsterID = 0;

        // unitName is treated as a numeric monster ID; a name that isn't a number skips the loot
        // roll but still counts the kill.
        if (UInt32.TryParse(unit.unitName, out monsterID))
        {
            var current = MonsterConfigHelper.Instance.Get(monsterID);
            var type = (ChestController.Type)current.DropType;
            var rate = UnityEngine.Random.Range(0, 10f);
            // rate is uniform in [0, 10]. DropRate 0.3 gives 3 >= rate, about a 30% drop. isDroped
            // stops the same unit from dropping twice.
            if (current.DropRate * 10 >= rate && !unit.isDroped)
            {
                // isDroping holds back CheckIsDorping, so the settlement waits for a pending drop.
                LocalModel.Instance.isDroping = true;
                if (type == ChestController.Type.Chest)
                {
                    LocalModel.Instance.ClearBattleView();
                    DropChest(unit);
                    unit.isDroped = true;
                }
                else
                {
                    DropGold(unit);
                    unit.isDroped = true;
                }
            }
        }
        totalCreepCount++;
        creepCount.text = totalCreepCount.ToString();
    }

    void OnUnitDamaged(Unit unit)
    {
        if (unit.name.Contains("Boss"))
        {
            // The slider shows the boss's current HP as a share of defaultHP.
            bossSlider.value = unit.HP / unit.defaultHP;
        }
    }


    public void EnableSupportSkill(bool result)
    {
        // true hides the support overlay and shows its Effect, false does the opposite. The
        // player's support skill, if any, is closed whenever result is false.
        supportSkill.transform.FindChild("CoolingMask").gameObject.SetActive(!result);
        supportSkill.transform.FindChild("Effect").gameObject.SetActive(result);

        if (BaseSingleton<PlayerController>.Instance.supportSkill == null)
        {
            return;
        }
        BaseSingleton<PlayerController>.Instance.supportSkill.CloseSkill(!result);
    }

    #region 奖励

    void OnClickMapSkill(GameObject go)
    {
        // The skill fires before the cooldown starts. Taps during the cooldown hit the CoolingMask
        // overlay instead.
        mapSkill.UseSkill();
        StartCoroutine(CoolingMapSkill());
    }

    void StartupMapSkill()
    {
        // Loads "MapSkill/" plus the skill's resource name, instantiates it, and takes the
        // BaseSkill from its "Skill" child.
        var skill = SkillConfigHelper.Instance.Get(LocalModel.Instance.MapSkillID);
        var mapSkillPrefab = (GameObject)Resources.Load("MapSkill/" + skill.SkillResName);
        mapSkill = Instantiate(mapSkillPrefab).transform.FindChild("Skill").GetComponent<BaseSkill>();
        mapskillButton.transform.FindChild("Button").GetComponent<Image>().sprite = GetSprite(skill.IconName);
        var mask = mapskillButton.transform.FindChild("CoolingMask").gameObject;
        mask.GetComponent<Image>().sprite = GetSprite(skill.IconName);
        // The map button starts behind its overlay, locked until SetAllSkillReady hides it.
        mask.SetActive(true);
        mapskillButton.SetActive(true);
    }

    IEnumerator CoolingMapSkill()
    {
        Image mask = mapskillButton.transform.FindChild("CoolingMask").GetComponent<Image>();
        mask.gameObject.SetActive(true);
        Image p = mask.transform.FindChild("Progress").GetComponent<Image>();
        p.gameObject.SetActive(true);
        Text t = mask.transform.FindChild("Text").GetComponent<Text>();
        t.gameObject.SetActive(true);
        t.text = ((int)mapSkill.data.CoolingTime).ToString();
        float timer = 0;
        // The timer goes up 0.01 per fixed step, not by elapsed time, so CoolingTime 10 takes
        // about 1000 fixed steps however long those are.
        while (timer <= mapSkill.data.CoolingTime)
        {
            timer += 0.01f;
            p.fillAmount = 1 - timer / mapSkill.data.CoolingTime;
            t.text = ((int)(mapSkill.data.CoolingTime - timer)).ToString();
            yield return new WaitForFixedUpdate();
        }
        mask.gameObject.SetActive(false);
    }

    void OnGetChest(ChestController.Type type, Vector3 pos)
    {
        // A chest opens the chest UI and resets the view. Any other pickup gives 5 to 34 gold,
        // adds it to TotalGold and shows it at the pickup position.
        if (type == ChestController.Type.Chest)
        {
            chestUI.gameObject.SetActive(true);
            chestUI.Show();
            LocalModel.Instance.ResetView();
        }
        else
        {
            var gold = Random.Range(5, 35);
            TotalGold += gold;
            dropMessage.SetDropItem(gold, pos, ConsumeType.Gold);
        }
        // Clicks on the main canvas are turned back on for both kinds of pickup.
        canvasMain.blocksRaycasts = true;
    }

    void DropChest(Unit creep)
    {
        // In a mecha level a chest drop ends the game with a win, before the chest is spawned.
        if (LocalModel.Instance.levelType == LocalModel.LevelType.MechaLevel)
        {
            GlobalEvent.DispatchOnGameOver(true);
        }
        GameObject chestObj = Instantiate(chestPrefab);
        chestObj.transform.position = creep.thisT.position;
        chestObj.SetActive(true);
    }

    void DropGold(Unit creep)
    {
        GameObject goldObj = Instantiate(goldPrefab);
        goldObj.transform.position = creep.thisT.position;
        goldObj.SetActive(true);
    }

    public void ShowWinOver()
    {
        // Time is set back to normal speed before the blurred victory panel shows. Data gets play
        // time, life left, mecha deaths, the negated ClearUpAllEnemy flag, and whether life is at
        // its cap.
        UnityEngine.Time.timeScale = 1;
        CameraControl.SetBlur(UIMainControl.Instance.uiBlurEffect, 2, 10, 4);
        winOver.gameObject.SetActive(true);
        winOver.Show(new VictorySettlementController.Data(gameTime, GameControl.instance.playerLife,
            LocalModel.Instance.MechaDieCount, !LocalModel.Instance.ClearUpAllEnemy,
            GameControl.instance.playerLife == GameControl.GetPlayerLifeCap()));
    }

    public void ShowLoseOver()
    {
        Debug.Log(LocalModel.Instance.levelType);
        UnityEngine.Time.timeScale = 1;
        Action showLoseScreen = LoseOverFunction;
        // Gold levels first kill nearby creeps and play the gold animation. Its callback shows the
        // lose screen and saves the animation's totalResult as an item count.
        if (LocalModel.Instance.levelType == LocalModel.LevelType.GoldLevel)
        {
            ClearEnemy();
            getGoldAnim.GetComponent<GetGoldAnimation>().call = () =>
            {
                showLoseScreen();
                BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(40001,
                    getGoldAnim.GetComponent<GetGoldAnimation>().totalResult));
            };
            getGoldAnim.SetActive(true);
        }
        else
        {
            showLoseScreen();
        }
    }

    void LoseOverFunction()
    {
        Debug.Log(LocalModel.Instance.levelType);
        // levelIN uses the lose panel, and every other level type uses happyPlayEnds. Both get the
        // same Data as the victory panel.
        if (LocalModel.Instance.levelType == LocalModel.LevelType.levelIN)
        {
            CameraControl.SetBlur(UIMainControl.Instance.uiBlurEffect, 2, 10, 4);
            loseOver.gameObject.SetActive(true);
            loseOver.Show(new VictorySettlementController.Data(gameTime, GameControl.instance.playerLife,
            LocalModel.Instance.MechaDieCount, !LocalModel.Instance.ClearUpAllEnemy,
            GameControl.instance.playerLife == GameControl.GetPlayerLifeCap()));
        }
        else
        {
            CameraControl.SetBlur(UIMainControl.Instance.uiBlurEffect, 2, 10, 4);
            happyPlayEnds.gameObject.SetActive(true);
            happyPlayEnds.Show(new VictorySettlementController.Data(gameTime, GameControl.instance.playerLife,
            LocalModel.Instance.MechaDieCount, !LocalModel.Instance.ClearUpAllEnemy,
            GameControl.instance.playerLife == GameControl.GetPlayerLifeCap()));
        }

    }

    //玩家生命是否为0 不为0为胜利 反之为失败
    void OnGameOver(bool isWin)
    {
        // The battle view is cleared and the result stored before the settlement coroutine starts
        // waiting.
        LocalModel.Instance.ClearBattleView();
        LocalModel.Instance.IsGameWin = isWin;
        StartCoroutine(CheckIsDorping(isWin));
    }

    IEnumerator CheckIsDorping(bool isWin)
    {
        // Waits every fixed step until no drop is pending, then another scaled second, before any
        // end sequence starts.
        while (LocalModel.Instance.isDroping)
        {
            yield return new WaitForFixedUpdate();
        }
        yield return new WaitForSeconds(1.0f);
        if (isWin)
        {
            // A win starts the GameWin plot and waits one fixed step. Non-mecha levels then play
            // the end pose, and its callback shows the settlement.
            GlobalEvent.DispatchPlotPlay(PlotController.Type.GameWin);
            yield return new WaitForFixedUpdate();
            if (LocalModel.Instance.levelType != LocalModel.LevelType.MechaLevel)
            {
                StartCoroutine(PlayEndPose(isWin, () =>
                {
                    if (LocalModel.Instance.levelType == LocalModel.LevelType.MechaLevel)
                    {
                        CameraControl.SetBlur(UIMainControl.Instance.uiBlurEffect, 2, 10, 4);
                        happyPlayEnds.gameObject.SetActive(true);
                        happyPlayEnds.Show(new VictorySettlementController.Data(gameTime,
                            GameControl.instance.playerLife,
                            LocalModel.Instance.MechaDieCount, !LocalModel.Instance.ClearUpAllEnemy,
                            GameControl.instance.playerLife == GameControl.GetPlayerLifeCap()));
                    }
                    else
                    {
                        ShowWinOver();
                    }
                }));
            }
            else
            {
                // Mecha levels skip the end pose and show happyPlayEnds straight away, without
                // blur.
                happyPlayEnds.gameObject.SetActive(true);
                happyPlayEnds.Show(new VictorySettlementController.Data(gameTime,
                    GameControl.instance.playerLife,
                    LocalModel.Instance.MechaDieCount, !LocalModel.Instance.ClearUpAllEnemy,
                    GameControl.instance.playerLife == GameControl.GetPlayerLifeCap()));
            }
        }
        else
        {
            ShowLoseOver();
        }
    }


    #endregion

    #region 怪物波次

    void OnClickNextWave(GameObject go)
    {
        // The tutorial event goes out only while the saved GuideIndex is at most 19, and only once
        // because of isSendEvent.
        if (PlayerPrefs.GetInt("GuideIndex") <= 19 && !isSendEvent)
        {
            isSendEvent = true;
            Analytics.Event("Tutorials_0014");
        }
        if (progressCountdown != null)
        {
            StopCoroutine(progressCountdown);
        }
        nextWaveTw.Kill();
        // The early-call bonus must run first, because it reads the progress fill before the spawn
        // and the new countdown change it.
        CheckUnlockCreep();
        Transform finger = nextWave.transform.FindChild("TouchWarning");
        if (finger.gameObject.activeSelf)
        {
            finger.gameObject.SetActive(false);
        }
        // Spawns the next wave, then restarts the countdown loop that decides when the button
        // comes back.
        SpawnManager.Spawn();
        progressCountdown = StartCoroutine(ProgressCountdown());
        go.SetActive(false);
    }

    IEnumerator ProgressCountdown()
    {
        while (true)
        {
            float timeToNextSpawn = SpawnManager.GetTimeToNextSpawn();
            if (timeToNextSpawn > 0)
            {
                // The window opens when the next spawn is 20 s or less away and fewer than 3 waves
                // are uncleared. For example, current wave 4 with 3 cleared gives 2; with 2
                // cleared it gives 3 and the window stays shut.
                if (timeToNextSpawn <= 20 && SpawnManager.GetCurrentWaveID() - SpawnManager.instance.waveClearedCount + 1 < 3)
                {
                    // The GameWave plot plays once per window, unless the game is already over.
                    if (!isTriggerPlot && !GameControl.IsGameOver())
                    {
                        isTriggerPlot = true;
                        GlobalEvent.DispatchPlotPlay(PlotController.Type.GameWave);
                    }
                    // The button comes back with new rotation and scale loops, since
                    // OnClickNextWave killed the old rotation.
                    if (!nextWave.activeSelf)
                    {
                        nextWave.SetActive(true);
                        nextWaveTw = nextWave.transform.FindChild("Eff").DOLocalRotate(Vector3.back * 360, 5, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
                        nextWave.transform.FindChild("Eff").DOScale(1.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
                    }

                    SetNextProgress(timeToNextSpawn, 20);
                }
                else
                {
                    // Outside the window the button hides and the plot flag clears for the next
                    // window. A time of 0 or less changes nothing.
                    isTriggerPlot = false;
                    nextWave.SetActive(false);
                }
            }

            yield return new WaitForFixedUpdate();
        }
    }

    void ClearWave()
    {
        // Once a wave is cleared, a spawn cooldown above 20 s is cut to 20, e.g. 35 becomes 20, so
        // the next-wave window opens at once.
        var time = SpawnManager.GetTimeToNextSpawn();
        if (time > 20)
        {
            SpawnManager.instance.spawnCD = 20;
        }
    }

    void CheckUnlockCreep()
    {
        // Applies only after waves have started. A fill of 0.2 or less gives no bonus.
        if (GameControl.IsGameStarted())
        {
            if (nextWaveProgress.fillAmount <= 0.2f)
            {
                return;
            }
            // Example: fill 0.6 gives 120 plus 10 to 50 (the integer Range leaves out 51), so 130
            // to 170. Convert.ToInt32 rounds to the nearest whole number.
            var coin = nextWaveProgress.fillAmount * 200 + Random.Range(10, 50 + 1);
            var result = Convert.ToInt32(coin);
            List<int> gainResource = new List<int>();
            gainResource.Add(result);
            ResourceManager.GainResource(gainResource, null, true);
        }
    }
    #endregion

    #region 地块
    //初始地块表现
    void InitBuildEffect()
    {
        // Each tile under the build root gets a child named "Effect". Tiles stretched along x or z
        // get one particle per unit of length, and any other tile gets one particle.
        var buildRootT = BuildManager.GetInstance().transform;
        foreach (Transform t in buildRootT)
        {
            var partT = new GameObject("Effect");
            partT.AddChild(t);
            partT.transform.localRotation = Quaternion.identity;
            var scale = t.localScale;
            if (scale.x > 1)
            {
                // Spacing is 1/scale in the tile's local units. For scale.x 3, particles sit at 0,
                // 1/3 and 2/3, and the group moves left by 1/2 - 1/6 = 1/3, which centres them.
                // Math.Round rounds 2.5 down to 2.
                float x = 1 / scale.x;
                for (int i = 0; i < System.Math.Round(scale.x, 0); i++)
                {
                    var p = Instantiate(startGameBuildEffect);
                    p.AddChild(partT.transform);
                    p.transform.localPosition = new Vector3(x * i, 0.01f, 0);
                }
                partT.transform.localPosition = Vector3.left * ((scale.x / 2f * x) - (x / 2));
            }
            else if (scale.z > 1)
            {
                float x = 1 / scale.z;
                for (int i = 0; i < System.Math.Round(scale.z, 0); i++)
                {
                    var p = Instantiate(startGameBuildEffect);
                    p.AddChild(partT.transform);
                    p.transform.localPosition = new Vector3(0, 0.01f, x * i);
                }
                partT.transform.localPosition = Vector3.back * ((scale.z / 2f * x) - (x / 2));
            }
            else
            {
                var p = Instantiate(startGameBuildEffect);
                p.transform.localPosition = new Vector3(0, 0.01f, 0);
                p.AddChild(partT.transform);
            }
        }
        // Second pass: it plays every particle under each tile's "Effect" child and records them
        // for PlayBuildEffect.
        foreach (Transform t in buildRootT)
        {
            var effectT = t.FindChild("Effect");
            foreach (Transform part in effectT)
            {
                var p = part.GetComponent<ParticleSystem>();
                p.Play();
                particleList.Add(p);
            }
        }
        // Guide step 6 opens after the tile effects start.
        BaseSingleton<GameGuideManager>.Instance.OpenGuide(6, true);
    }

    public void PlayBuildEffect(bool isLoop, bool isPlay)
    {
        // Before InitBuildEffect has run the list is empty and nothing happens.
        if (particleList.Count == 0)
        {
            return;
        }
        foreach (var particle in particleList)
        {
            particle.loop = isLoop;
            if (isPlay)
            {
                particle.Play();
            }
            else
            {
                particle.Stop();
            }
        }
    }
    #endregion

    #region 子弹耗蓝动画

    public void PlaySubEnergyAnim(Action call, Transform t)
    {
        // The cost text is "-" followed by the level's SubEnergy. The animation runs in unscaled
        // time, and when it ends the instance is destroyed before the caller's callback runs.
        var info = LevelConfigHelper.Instance.Get(LocalModel.Instance.LevelID);
        GameObject go = Instantiate(energyAnim);
        go.AddChild(t, energyAnim.transform.localScale.x);

        var playAnim = go.GetComponent<PlayAnimReward>();
        playAnim.GetComponent<Text>().text ="-"+ info.SubEnergy;
        playAnim.unscaleTime = true;
        go.SetActive(true);
        playAnim.call = () =>
        {
            Destroy(go);
            call();
        };

    }


    #endregion

    #region 胜负
    IEnumerator PlayEndPose(bool isWin, Action call)
    {
        // Shuts down building, indicators, lock-on, the tower view, the main UI and the player's
        // nav agent, and blocks the main canvas, so no battle input gets through during the pose.
        BaseSingleton<PlayerController>.Instance.RemoveMode();
        BaseSingleton<AudioManager>.Instance.PlayBackground(AudioManager.Type.mechaPoss);
        UIBuildButton.GetInstance()._Hide();
        IndicatorControl.ClearIndicatorCursor();
        IndicatorControl.ClearBuildTileIndicator();
        IndicatorControl.ClearRangeIndicator();
        IndicatorControl.instance.enabled = false;
        BaseSingleton<LockAttackController>.Instance.enabled = false;
        UITowerView.GetInstance()._Hide();
        UIMainControl.Instance.enabled = false;
        BuildManager.ClearSampleTower();
        BaseSingleton<PlayerController>.Instance.agent.enabled = false;
        canvasMain.blocksRaycasts = false;
        UIMainControl.Instance.enabled = false;
        UnityEngine.Time.timeScale = 1;

        //非常重要 因为结束剧情 要播放胜利面板 所以为了左上面角的 拦截 会播放wujingGui-Bg特效
        if (BaseSingleton<PlotController>.Instance.mainUITween != null)
        {
            BaseSingleton<PlotController>.Instance.mainUITween.Kill();
        }
        //技能关闭
        EnableSupportSkill(false);

        //道具关闭
        BaseSingleton<PropController>.Instance.gameObject.SetActive(false);
        canvasMain.DOFade(0f, 0.2f).SetEase(Ease.Linear).SetUpdate(true);
        // Setting alpha to 0 right away hides the canvas at once, whatever the 0.2 s fade does.
        canvasMain.alpha = 0;
        BaseSingleton<PlayerController>.Instance.playerCamera.gameObject.SetActive(true);
        BaseSingleton<PlayerController>.Instance.playerCamera.Show();
        // Waits on animator layer 5 until the end state ("WinPreview.Over" for a win,
        // "WinPreview.Over1" for a loss) has been entered and then left, or until a skip sets the
        // flag.
        BaseSingleton<PlayerController>.Instance.anim.SetTrigger(isWin ? "WinOver" : "LoseOver");
        while (!isSkipAnimtion)
        {
            var info = BaseSingleton<PlayerController>.Instance.anim.GetCurrentAnimatorStateInfo(5);
            if (info.IsName(isWin ? "WinPreview.Over" : "WinPreview.Over1"))
            {
                while (true)
                {
                    var info2 = BaseSingleton<PlayerController>.Instance.anim.GetCurrentAnimatorStateInfo(5);
                    if (!info2.IsName(isWin ? "WinPreview.Over" : "WinPreview.Over1"))
                    {
                        isSkipAnimtion = true;
                        break;
                    }
                    yield return null;
                }
            }
            yield return null;
        }
        call();
    }

    void ClickSkipAnimtion(GameObject go)
    {
        // PlayEndPose checks this flag once per frame and runs its callback on the next check.
        isSkipAnimtion = true;
    }
    #endregion

    #region 技能指示器

    void SetArrow(bool isShow)
    {
        // Fades the _TintColor alpha of the indicator's first two child renderers to 0.5 to show
        // the arrow or to 0 to hide it, over 1 s in unscaled time so it works while the game is
        // paused.
        currentPlayer.indicatorParticle.Play();
        var t = currentPlayer.indicatorParticle.transform;

        var materail = t.GetChild(0).GetComponent<ParticleSystemRenderer>().material;
        var color = materail.GetColor("_TintColor");
        DOTween.ToAlpha(() => color, c =>
        {
            materail.SetColor("_TintColor", c);
        }, isShow ? 0.5f : 0, 1).SetEase(Ease.Linear).SetUpdate(true);

        var materail2 = t.GetChild(1).GetComponent<ParticleSystemRenderer>().material;
        var color2 = materail2.GetColor("_TintColor");
        DOTween.ToAlpha(() => color2, c =>
        {
            materail2.SetColor("_TintColor", c);
        }, isShow ? 0.5f : 0, 1).SetEase(Ease.Linear).SetUpdate(true);
    }

    //使用技能 停止选中 这里等待剧情需要 技能选取
    private bool isBreak;
    /// <summary>
    /// Aim marker made from currentPlayer.lockMove on first use and moved to each hit point;
    /// destroyed 0.4 s or more after the skill is used.
    /// </summary>
    GameObject eff;

    /// <summary>
    /// Height set once in Start and used as the look target height by every aiming loop.
    /// </summary>
    float playerPos_Y;
    /// <summary>
    /// Aims a skill while the game is paused. Each loop reads input every frame in unscaled time,
    /// and isBreak ends it. Then it resumes the game, runs the callback and tears down the
    /// indicators.
    /// </summary>
    IEnumerator SkillIndicatorShow(BaseSkill.SkillData data, Action useSkillCall, bool isMapSkill = false)
    {
        // Kills the wave button's loops, which PlayNextWaveAnim restarts after aiming; every other
        // tween (drops, revivals, hints) runs on.
        nextWave.transform.FindChild("Eff").DOKill();
        // Clears the battle view, coin hints and the red map overlay so they don't cover the
        // aiming view.
        LocalModel.Instance.ClearBattleView();
        ClearCoinTips();
        ClearMapRed();
        if (!isMapSkill)
        {
            // The animator switches to unscaled time so the mecha keeps turning while the game is
            // paused; it goes back to Normal after aiming.
            currentPlayer.anim.updateMode = AnimatorUpdateMode.UnscaledTime;
            currentPlayer.SetRange(data.Radius);
            currentPlayer.rangeParticle.Play();
            var materail = currentPlayer.rangeParticle.GetComponent<ParticleSystemRenderer>().material;
            var color = materail.GetColor("_TintColor");
            DOTween.ToAlpha(() => color, c =>
            {
                materail.SetColor("_TintColor", c);
            }, 0.5f, 1).SetEase(Ease.Linear).SetUpdate(true);
        }

        if (!isMapSkill)
        {
            SetArrow(true);
        }

        // Example: SelectMechaID 3012 starts with "3" and gives DirectionAndMoveCircle, 4xxx gives
        // Direction, and any other first digit keeps DirectionAndRange.
        MechaSkillType type = MechaSkillType.DirectionAndRange;
        if (isMapSkill)
        {
            type = MechaSkillType.MapSkill;
        }
        else if (LocalModel.Instance.SelectMechaID.ToString().Substring(0, 1) == "3")
        {
            type = MechaSkillType.DirectionAndMoveCircle;
        }
        else if (LocalModel.Instance.SelectMechaID.ToString().Substring(0, 1) == "4")
        {
            type = MechaSkillType.Direction;
        }
        var player = currentPlayer.transform;
        Tweener lookAt = null;
        RaycastHit hit;
        switch (type)
        {
            case MechaSkillType.DirectionAndRange:
                // While the button is held, each hit on the SkillMask layer turns the mecha toward
                // that point in 0.1 s. On release the loop ends when the last turn completes. A
                // release with no hit keeps the loop going.
                while (!isBreak)
                {
                    if (Input.GetMouseButton(0))
                    {
                        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                        if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("SkillMask")))
                        {
                            lookAt = player.DOLookAt(new Vector3(hit.point.x, playerPos_Y, hit.point.z), .1f).SetUpdate(true).SetEase(Ease.Linear);

                        }
                    }
                    if (Input.GetMouseButtonUp(0))
                    {
                        if (lookAt != null)
                        {
                            lookAt.OnComplete(() =>
                            {
                                isBreak = true;
                            });
                        }
                    }
                    yield return null;
                }
                break;
            case MechaSkillType.DirectionAndMoveCircle:
                while (!isBreak)
                {
                    if (Input.GetMouseButton(0))
                    {
                        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                        if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("SkillMask")))
                        {
                            var pos = new Vector3(hit.point.x, playerPos_Y, hit.point.z);
                            lookAt = player.DOLookAt(pos, .1f).SetUpdate(true).SetEase(Ease.Linear);
                            // This mode also places the aim marker at the hit point and replays
                            // its particle.
                            if (eff == null)
                            {
                                eff = Instantiate(currentPlayer.lockMove);
                            }
                            eff.transform.position = pos;
                            eff.GetComponent<ParticleSystem>().Play();
                        }
                    }
                    if (Input.GetMouseButtonUp(0))
                    {
                        if (lookAt != null)
                        {
                            lookAt.OnComplete(() =>
                            {
                                isBreak = true;
                            });
                        }
                    }
                    yield return null;
                }
                break;

            case MechaSkillType.Direction:
                while (!isBreak)
                {
                    if (Input.GetMouseButton(0))
                    {
                        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                        if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("SkillMask")))
                        {
                            var pos = new Vector3(hit.point.x, playerPos_Y, hit.point.z);
                            lookAt = player.DOLookAt(pos, .1f).SetUpdate(true).SetEase(Ease.Linear);
                        }
                    }
                    if (Input.GetMouseButtonUp(0))
                    {
                        if (lookAt != null)
                        {
                            lookAt.OnComplete(() =>
                            {
                                isBreak = true;
                            });
                        }
                    }
                    yield return null;
                }
                break;
            case MechaSkillType.MapSkill:
                // The range is set to 0 and input waits one frame. Any release then ends aiming,
                // hit or not, with the marker showing the last hit.
                currentPlayer.SetRange(0);
                yield return null;
                while (!isBreak)
                {
                    if (Input.GetMouseButton(0))
                    {
                        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                        if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("SkillMask")))
                        {
                            var pos = new Vector3(hit.point.x, playerPos_Y, hit.point.z);
                            if (eff == null)
                            {
                                eff = Instantiate(currentPlayer.lockMove);
                            }
                            eff.transform.position = pos;
                            eff.GetComponent<ParticleSystem>().Play();
                        }
                    }
                    if (Input.GetMouseButtonUp(0))
                    {
                        isBreak = true;
                    }
                    yield return null;
                }
                break;
        }
        // isBreak is reset for the next aim. The preview overlay hides, the game resumes, and the
        // wave button loops killed at the start begin again.
        isBreak = false;
        skillMapPreview.alpha = 0;
        LocalModel.Instance.RecoveryGame();
        PlayNextWaveAnim();
        if (!isMapSkill)
        {
            currentPlayer.anim.updateMode = AnimatorUpdateMode.Normal;
            // The skill fires first. The arrow fades after a scaled 0.4 s, then after another 0.4
            // s the marker is destroyed and the range set back to 0.
            useSkillCall();
            //隐藏范围
            yield return new WaitForSeconds(0.4f);
            SetArrow(false);
            currentPlayer.indicatorParticle.Stop();
            currentPlayer.rangeParticle.Stop();
            yield return new WaitForSeconds(0.4f);
            if (eff != null)
            {
                Destroy(eff);
            }
            currentPlayer.SetRange(0);
        }
        else
        {
            useSkillCall();
            //隐藏范围
            yield return new WaitForSeconds(0.4f);
            if (eff != null)
            {
                Destroy(eff);
            }
        }
    }

    public void SkillMaskPreview(BaseSkill.SkillData data, Action useSkillCall, bool isMapSkill = false)
    {
        // Shows the aiming overlay and pauses before the input loop starts. During the guide, the
        // callback also reports which kind of skill was used.
        skillMapPreview.alpha = 1;
        LocalModel.Instance.PauseGame();
        StartCoroutine(SkillIndicatorShow(data, () =>
        {
            useSkillCall();
            if (LocalModel.Instance.guideState == GuideState.UnFinished)
            {
                if (isMapSkill)
                {
                    Analytics.Event("Tutorials_0018");
                }
                else
                {
                    Analytics.Event("Tutorials_0016");
                }

            }
        }, isMapSkill));
    }

    #endregion

    #region 道具
    public void IsShowViewEffect(bool isShow)
    {
        // Turns the support skill and the prop grid on or off together.
        EnableSupportSkill(isShow);
        BaseSingleton<PropController>.Instance.grid.gameObject.SetActive(isShow);
    }

    public void RestartHappyPlay(Action OkCall)
    {
        string timeID = string.Empty;
        // The level type picks the PlayerPrefs key. Other level types leave it empty, so nothing
        // is offered unless that key exists.
        switch (LocalModel.Instance.levelType)
        {
            case LocalModel.LevelType.Wujing:
                timeID = "WujingModeTime";

                break;
            case LocalModel.LevelType.MechaLevel:
                timeID = "MechaModeTime";

                break;
            case LocalModel.LevelType.GoldLevel:
                timeID = "JinbiModeTime";
                break;
        }
        // With the key present, a dialog shows the shop entry's description with its price filled
        // in. A successful purchase saves the current time under the key, closes the UI and calls
        // OkCall. Without the key nothing happens and OkCall never runs.
        if (PlayerPrefs.HasKey(timeID))
        {
            var shopDef = ShopConfigHelper.Instance.Get(800108);
            BaseSingleton<UIManager>.Instance.OpenDialog(
                string.Format(shopDef.Desc, shopDef.Price),
                () =>
                {
                    LocalModel.Instance.CheckBuy(shopDef.Price, (ConsumeType)shopDef.ConsumeType, () =>
                        {
                            BaseSingleton<SaveDataManager>.Instance.Save(DateTime.Now.ToString(), timeID);
                            BaseSingleton<UIManager>.Instance.CloseUI();
                            if (OkCall != null)
                            {
                                OkCall();
                            }
                        }, false, shopDef.ShopPoint);
                }
            );

        }
    }



    #endregion

    #region 清怪 回金币

    void ClearEnemy()
    {
        // The sphere has radius 10 and is centred at (0, player height, 0). Any collider on the
        // Creep or Creep_Flying layer takes 900000 damage.
        var cols = Physics.OverlapSphere(Vector3.up * BaseSingleton<PlayerController>.Instance.transform.position.y, 10);
        foreach (var item in cols)
        {
            if (LayerMask.LayerToName(item.gameObject.layer) == "Creep" || LayerMask.LayerToName(item.gameObject.layer) == "Creep_Flying")
            {
                item.GetComponent<UnitCreep>().ApplyDamage(9 * 100000);
            }
        }
    }

    #endregion

    #region 怪物金币图标
    public void ClearCoinTips()
    {
        // Removes every coin hint except the first child. Destroy is deferred to the end of the
        // frame, so childCount stays the same during the loop.
        var coinTips = transform.parent.FindChild("MonsterCoin").transform;
        for (int i = 0; i < coinTips.childCount; i++)
        {
            if (i == 0)
            {
                continue;
            }
            Destroy(coinTips.GetChild(i).gameObject);
        }
    }
    #endregion

    #region 地图技能红色升天
    public void MapRed()
    {
        // Shakes the camera and fades the red overlay in over 0.5 s, then out over 0.2 s, both in
        // unscaled time.
        Image mapRed = UITools.RecursiveSearch(transform.parent, "MapRed").GetComponent<Image>();
        StartCoroutine(ShakeMap());
        mapRed.DOFade(1, 0.5f).SetEase(Ease.InOutBack).SetUpdate(true).OnComplete(() =>
        {
            mapRed.DOFade(0, 0.2f).SetUpdate(true);
        });

    }

    IEnumerator ShakeMap()
    {
        // Each frame puts the camera up to 0.04 from its starting position. The 0.7 s runs on
        // scaled deltaTime, and the camera goes back to its starting position at the end.
        var originalPos = UnityEngine.Camera.main.transform.localPosition;
        float timer = 0.0f;

        while (timer < 0.7f)
        {
            Camera.main.transform.localPosition = originalPos + UnityEngine.Random.insideUnitSphere * 0.04f;
            timer += UnityEngine.Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }

        UnityEngine.Camera.main.transform.localPosition = originalPos;
    }

    public void ClearMapRed()
    {
        Image mapRed = UITools.RecursiveSearch(transform.parent, "MapRed").GetComponent<Image>();
        // A zero-length fade hides the red overlay at once, cutting short any fade in progress.
        mapRed.DOFade(0, 0).SetUpdate(true);
    }
    #endregion

    /// <summary>
    /// One cooling tick: currentTime is the time elapsed and totalTime the full cooldown, so
    /// OnCoolingSkill shows 1 - currentTime/totalTime.
    /// </summary>
    public struct SkillCoolingData
    {
        public float currentTime;
        public float totalTime;
    }
}
