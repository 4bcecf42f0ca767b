/*
 * Runs one player robot in a battle. It builds the robot's stats from config, loads its model, and
 * then, frame by frame in Update, handles click selection, NavMesh movement to a clicked ground
 * point, automatic flight after five idle seconds, and the blocking of nearby creeps. Check finds
 * creeps within AttackRadius and starts a MovePoint coroutine for each one. That coroutine walks
 * the creep to a free child slot of container and then has it attack. creepDataArray, stemCount,
 * the slot names "Point"/"Full" and movePointCoroutines are shared state that CreepReset, Reset
 * and CheckCreep keep in step. The AttackCreep coroutine swings at every blocked creep,
 * PlayAttackEffect applies creep hits to the robot, and MechaDie and Resurrection switch isDie.
 * InitMecha runs through modeCall only after the model and its Animator exist.
 */
using DG.Tweening;
using gamedef;
using System;
using System.Collections;
using System.Collections.Generic;
using Umeng;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 玩家操作。
/// </summary>
public class PlayerController : BaseSingleton<PlayerController>
{
    /// <summary>
    /// 是否展示技能的范围。
    /// </summary>
    public bool isShowSkillRange = false;

    /// <summary>
    /// 当前控制的角色是否为正在使用的角色。
    /// </summary>
    [HideInInspector]
    public bool isMain = false;

    /// <summary>
    /// Damage-over-time applied to every blocked creep on each swing in AttackCreep, but only while
    /// isDot is true.
    /// </summary>
    public TDTK.Dot dot = new TDTK.Dot(0, 0, 0);
    //玩家移动范围表现特效。
    [HideInInspector]
    public ParticleSystem rangeParticle;

    [HideInInspector]
    public ParticleSystem indicatorParticle;

    /// <summary>
    /// 玩家选中状态。
    /// </summary>
    public GameObject lockMove;

    /// <summary>
    /// 角色动画机。
    /// </summary>
    public Animator anim;

    /// <summary>
    /// Kept disabled except while travelling; agent.enabled doubles as the "moving" flag, so
    /// CheckCreep releases creeps and both MovePoint loops end as soon as it is switched on.
    /// </summary>
    [HideInInspector]
    public NavMeshAgent agent;
    /// <summary>
    /// Shared with IsClickMask and IsClickPlayer, which read the ray and hit list from the current
    /// click.
    /// </summary>
    Ray ray;
    RaycastHit[] hitList;
    /// <summary>
    /// Horizontal distance below which the robot counts as arrived at targetPos; set to 0.3 in
    /// Awake.
    /// </summary>
    float distance;
    [HideInInspector]
    bool isSelect = false;
    [HideInInspector]
    public Vector3 targetPos;
    /// <summary>
    /// Endless bobbing tween on the lock marker, killed when the robot is deselected.
    /// </summary>
    Tweener selectT;
    /// <summary>
    /// 复活特效。
    /// </summary>
    [HideInInspector]
    public ParticleSystem resurrectionEffect;

    /// <summary>
    /// 辅佐技能。
    /// </summary>
    [HideInInspector]
    public BaseSkill supportSkill;

    /// <summary>
    /// 恢复生命。
    /// </summary>
    [HideInInspector]
    public GameObject recoveryHPEff;

    /// <summary>
    /// Templates cloned by ShowNavigationIcon for a valid and an invalid move target.
    /// </summary>
    GameObject selectOK;
    GameObject selectFaild;
    /// <summary>
    /// Rest position of the lock marker, captured in Awake before any tween moves it; bobbing and
    /// deselect both use it as their base.
    /// </summary>
    Vector3 originalPos;
    [HideInInspector]
    public Transform mode;
    public bool isDot;
    [HideInInspector]
    public WinCameraToMecha playerCamera;
    /// <summary>
    /// Seconds spent standing idle; reaching 5 starts flight, and landing or starting a swing
    /// resets it to 0.
    /// </summary>
    float standTime;
    /// <summary>
    /// True once standTime has reached 5; it switches StartNavigation to the faster speed and makes
    /// arrival or skills call ModeBackToGround.
    /// </summary>
    bool isFly;
    GameObject selectLock;

    /// <summary>
    /// One entry per creep currently held by this robot, added in MovePoint and removed by
    /// CreepReset, Reset or CheckCreep.
    /// </summary>
    List<CreepData> creepDataArray = new List<CreepData>();
    [Serializable]
    public class PlayerData
    {
        /// <summary>
        /// Definition of the mecha selected in LocalModel when the data was built.
        /// </summary>
        public gamedef.MechaDefine def;
        /// <summary>
        /// 攻击间隔。
        /// </summary>
        public float AttackInterval;

        /// <summary>
        /// 攻击范围。
        /// </summary>
        public float AttackRadius;

        /// <summary>
        /// 暴击概率。
        /// </summary>
        public float Crit;

        /// <summary>
        /// 攻击力。
        /// </summary>
        public float ATK;

        /// <summary>
        /// 攻速。
        /// </summary>
        public float AttackRate;

        /// <summary>
        /// 进攻怪物数量。
        /// </summary>
        public int StopCount;

        /// <summary>
        /// 主技能名字。
        /// </summary>
        public string skillResName;

        /// <summary>
        /// Mode资源名字。
        /// </summary>
        public string ResName;

        /// <summary>
        /// 血量。
        /// </summary>
        float hp = 0;

        /// <summary>
        /// Equals the starting hp of 300, copied through the HP getter in the constructor.
        /// </summary>
        public float MaxHP;

        /// <summary>
        /// Needed by the HP setter to play the Hit animation on the owning robot.
        /// </summary>
        PlayerController player;
        /// <summary>
        /// 临时记录座驾支援数据。
        /// </summary>
        public gamedef.MechaDefine supportData;

        /// <summary>
        /// 复活所需时间。
        /// </summary>
        public float ResurrectionTime = 0;

        /// <summary>
        /// Copies the stats from the selected mecha definition. When ConfigLoader.Config is null it
        /// returns at once, so every field keeps its default and player stays unset.
        /// </summary>
        public PlayerData(PlayerController player)
        {
            if (ConfigLoader.Config == null)
            {
                return;
            }
            def = MechaConfigHelper.Instance.Get(LocalModel.Instance.SelectMechaID);
            AttackRadius = def.AttackRadius;
            // Starting health is fixed at 300 rather than read from def; MaxHP then takes the same
            // value.
            hp = 300;
            MaxHP = HP;
            AttackRate = def.AttackRate;
            ATK = def.ATK;
            Crit = def.Crit;
            // StarupSkill later loads "MechaSkill/" plus this name from Resources.
            skillResName = SkillConfigHelper.Instance.Get(def.LinkSkillID).SkillResName;
            // Definition of the equipped support mecha; StarupSkill only builds a support skill
            // when this is not null.
            supportData = MechaConfigHelper.Instance.Get(LocalModel.Instance.EquipSupportMechaID);
            ResurrectionTime = def.ResurrectionTime;
            ResName = def.ResName;
            AttackInterval = def.AttackInterval;
            StopCount = def.StopCount;
            this.player = player;
        }

        /// <summary>
        /// Lowering the value plays "Hit" on the owner's Animator, so 300 → 280 triggers it, while
        /// Resurrection raising it to MaxHP does not. There is no clamp: damage can drive it below
        /// 0, and PlayAttackEffect tests for &lt;= 0.
        /// </summary>
        public float HP
        {
            get { return hp; }
            set
            {
                if (value < hp)
                {
                    player.anim.SetTrigger("Hit");
                }
                hp = value;
            }
        }
    }

    /// <summary>
    /// Its children are the slots that blocked creeps walk to. A child named "Point" is free and
    /// one named "Full" is taken. InitMecha moves the container AttackRadius units forward.
    /// </summary>
    Transform container;

    /// <summary>
    /// A value type, so foreach hands out copies, and List.Remove in CreepReset finds an entry by
    /// comparing all three fields.
    /// </summary>
    public struct CreepData
    {
        public int InstanceID;
        public TDTK.UnitCreep Creep;
        public Transform Point;
    }

    [HideInInspector]
    public ParticleSystem attackEffect;
    /// <summary>
    /// Set when the turn toward the first blocked creep finishes and cleared when a new move
    /// starts; AttackCreep only swings while it is true.
    /// </summary>
    bool isTurnOver = false;
    /// <summary>
    /// Guards ModeFly against restarting the flight on each idle frame; cleared by landing.
    /// </summary>
    bool isFlightStarted = false;

    /// <summary>
    /// 是否在使用技能。
    /// </summary>
    bool isSkill = false;
    /// <summary>
    /// Set by MechaDie and cleared only when the resurrection slider tween completes; while true,
    /// clicks, blocking and the MovePoint loops all stop.
    /// </summary>
    public bool isDie = false;

    /// <summary>
    /// 撞击中怪物数量。
    /// </summary>
    public int stemCount;

    /// <summary>
    /// Range indicator whose first child holds rangeParticle; SetRange scales it.
    /// </summary>
    Transform rangeObj;
    BaseSkill skill;
    /// <summary>
    /// Set to InitMecha in Start and invoked once the model and its Animator are in place.
    /// </summary>
    Action modeCall;
    Slider slider;
    /// <summary>
    /// Only assigned in single-robot mode; every use checks it for null.
    /// </summary>
    public Slider headSlider;
    public PlayerData data;
    /// <summary>
    /// True from the start of a swing until its damage is applied, so each swing hurts the creeps
    /// once.
    /// </summary>
    public bool isPlay;
    /// <summary>
    /// The single ground marker currently shown; a new one destroys the previous one.
    /// </summary>
    GameObject tempSelect;
    Tweener lookAt;
    Tween flyTween;
    Tween flyRotaTween;
    /// <summary>
    /// Set while a skill forces a landing, so ModeBackToGround ignores the further per-frame calls
    /// during that skill.
    /// </summary>
    bool isSkillFallDown;
    /// <summary>
    /// Index of the last attack animation, cycled 0→1→2. Starting at 2 makes the first swing use
    /// "Attack0".
    /// </summary>
    public int indexAttack = 2;
    /// <summary>
    /// False while a landing tween runs; it blocks movement clicks, swings and further landing
    /// calls until the robot is down.
    /// </summary>
    bool isFallDown = true;

    /// <summary>
    /// Only Reset is subscribed, in OnEnable, so raising it releases every creep this robot holds.
    /// </summary>
    private event Action TimeBackCreepReset;

    /// <summary>
    /// The null check skips the call when nothing is subscribed, for example while the component is
    /// disabled.
    /// </summary>
    public void DispatchTimeBackCreepReset()
    {
        if (TimeBackCreepReset != null)
        {
            TimeBackCreepReset();
        }
    }
    /// <summary>
    /// 是否选中。
    /// </summary>
    public bool IsSelect
    {
        get { return isSelect; }
        // Shows or hides the lock marker. Selecting switches off the main UI control, hides the
        // build buttons and tower view, starts the bobbing, and in multi-robot mode makes this
        // robot the selected mecha and refreshes the HUD and skill cooling. Deselecting turns the
        // main UI control back on after 0.1 s and puts the marker back at rest.
        set
        {
            selectLock.SetActive(value);
            if (value)
            {
                //重置UIMainControl
                TDTK.UIMainControl.Instance.enabled = false;
                TDTK.UIBuildButton.GetInstance().HideAll();
                TDTK.UITowerView.Hide();
                selectT = selectLock.transform.DOLocalMoveY(originalPos.y + 0.1f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
                if (LocalModel.Instance.MorePlayer)
                {
                    LocalModel.Instance.SelectMechaID = data.def.ID;
                    BaseSingleton<BattleUIHUD>.Instance.SetCurrentPlayer();
                    Debug.LogError("当前选择机甲:" + data.def.Name);
                    RefreshSkillCooling();
                }
            }
            else
            {
                StartCoroutine(ResetUIMain());
                selectLock.transform.localPosition = originalPos;
                if (selectT != null)
                {
                    selectT.Kill();
                }
            }
            isSelect = value;
            // While the stored GuideIndex is 17 the flag is forced back to true, even after false
            // was assigned; the marker still follows the assigned value.
            if (PlayerPrefs.GetInt("GuideIndex") == 17)
            {
                isSelect = true;
            }
        }
    }

    /// <summary>
    /// Waits 0.1 s so the click that deselected the robot is not also handled by the main UI
    /// control.
    /// </summary>
    IEnumerator ResetUIMain()
    {
        yield return new WaitForSeconds(0.1f);
        TDTK.UIMainControl.Instance.enabled = true;
    }

    /// <summary>
    /// Caches child objects by fixed paths; each FindChild must find its child, or a
    /// NullReferenceException follows. The agent starts disabled so the robot stands still until
    /// StartNavigation.
    /// </summary>
    void Awake()
    {
        base.Awake();
        distance = 0.3f;
        agent = GetComponent<NavMeshAgent>();
        agent.enabled = false;
        targetPos = Vector3.zero;
        selectLock = transform.FindChild("Select/Lock").gameObject;
        container = transform.FindChild("Container");
        resurrectionEffect = transform.FindChild("ResurrectionEffect").GetComponent<ParticleSystem>();
        selectOK = transform.FindChild("SelectOK").gameObject;
        selectFaild = transform.FindChild("SelectFaild").gameObject;
        mode = transform.FindChild("Mode");
        recoveryHPEff = transform.FindChild("RecoveryHPEffect").gameObject;
        playerCamera = transform.FindChild("Camera").GetComponent<WinCameraToMecha>();
        rangeObj = transform.FindChild("Range");//玩家范围UI
        rangeParticle = rangeObj.GetChild(0).GetComponent<ParticleSystem>();
        indicatorParticle = transform.FindChild("Arrow").GetComponent<ParticleSystem>();
        indicatorParticle.Stop();

        // Read after selectLock is found and before any tween, so it is the marker's true rest
        // position.
        originalPos = selectLock.transform.localPosition;
    }
    void Start()
    {
        // Mecha levels skip every setup step, so data, slider and model stay unset;
        // ClearNavigation uses the same check.
        if (LocalModel.Instance.levelType == LocalModel.LevelType.MechaLevel)
        {
            return;
        }
        rangeParticle.Stop();
        //按需初始化玩家数据。
        modeCall = InitMecha;

        // data has to exist first, because both load paths read data.ResName.
        InitData();
        if (!LocalModel.Instance.MorePlayer)
        {
            LoadMode();
        }
        else
        {
            // With several robots the model loads through an asynchronous Resources request.
            StartCoroutine(LoadModeAsync());
        }
    }

    /// <summary>
    /// Runs after anim is set. It builds the skills, takes the first child of "Effect" as the
    /// default attack effect, places the slot container, starts AttackCreep and adds the passive
    /// skill controller.
    /// </summary>
    void InitMecha()
    {
        SetMechaHead();
        StarupSkill();
        attackEffect = (UITools.RecursiveSearch(anim.transform, "Effect").GetChild(0)).GetComponent<ParticleSystem>();
        container.localPosition = Vector3.forward * data.AttackRadius;
        UITools.DebugRangeDraw(data.AttackRadius, gameObject, Color.green);
        StartCoroutine(AttackCreep());
        gameObject.AddComponent<PassiveSkillController>();

        // The waves are scaled once a level: with several robots, by the first one only.
        if (!LocalModel.Instance.MorePlayer || LocalModel.Instance.PlayerList.Find(p => p != null) == this)
        {
            // An overrideHP of -1 means no override, so the unit's defaultHP is used. With a
            // ModeType of 2, an override of 100 becomes 200, and -1 with defaultHP 50 becomes 100.
            foreach (TDTK.Wave waveDef in TDTK.SpawnManager.instance.waveList)
            {
                foreach (TDTK.SubWave waveSub in waveDef.subWaveList)
                {
                    if (waveSub.overrideHP != -1)
                    {
                        waveSub.overrideHP *= LocalModel.Instance.ModeType;
                    }
                    else
                    {
                        waveSub.overrideHP = waveSub.unitC.defaultHP * LocalModel.Instance.ModeType;
                    }
                }
            }
        }

        GetSlider();

        // While the guide is unfinished, the Select collider of the singleton instance is switched
        // off, so that robot cannot be picked by clicks.
        if (LocalModel.Instance.guideState == GuideState.UnFinished)
        {
            BoxCollider box = UITools.RecursiveSearch(BaseSingleton<PlayerController>.Instance.transform, "Select").GetComponent<BoxCollider>();
            box.enabled = false;
        }
    }

    void SetMechaHead()
    {
        if (!LocalModel.Instance.MorePlayer)
        {
            BaseSingleton<BattleUIHUD>.Instance.mechaDie.mechaDef = data.def;
        }
    }

    /// <summary>
    /// In multi-robot mode the first robot takes the HUD template slider while it is still
    /// inactive; any later robot clones it under the same parent. Only single-robot mode also uses
    /// the head slider.
    /// </summary>
    void GetSlider()
    {
        if (LocalModel.Instance.MorePlayer)
        {
            if (!TDTK.UIHUD.GetInstance().playerSlider.gameObject.activeSelf)
            {
                slider = TDTK.UIHUD.GetInstance().playerSlider;
            }
            else
            {
                GameObject temp = Instantiate(TDTK.UIHUD.GetInstance().playerSlider.gameObject);
                UITools.AddChild(temp, TDTK.UIHUD.GetInstance().playerSlider.transform.parent);
                slider = temp.GetComponent<Slider>();
            }
        }
        else
        {
            slider = TDTK.UIHUD.GetInstance().playerSlider;
            headSlider = BaseSingleton<BattleUIHUD>.Instance.playerBloodSlider;
        }
    }


    #region 范围
    /// <summary>
    /// Uniform scale, so a range of 2 gives the indicator a scale of (2, 2, 2).
    /// </summary>
    public void SetRange(float range)
    {
        rangeObj.localScale = Vector3.one * range;
    }
    #endregion

    #region Enable 和 Disable
    /// <summary>
    /// Paired with OnDisable, so a disabled robot neither reacts to creep deaths nor resets through
    /// the event.
    /// </summary>
    void OnEnable()
    {
        GlobalEvent.CreepDie += CreepDie;
        TimeBackCreepReset += Reset;
    }

    void OnDisable()
    {
        GlobalEvent.CreepDie -= CreepDie;
        TimeBackCreepReset -= Reset;
    }
    #endregion

    /// <summary>
    /// Lets every held creep walk again, frees their slots, and empties the list, the coroutine map
    /// and the blocked count.
    /// </summary>
    public void Reset()
    {
        foreach (var creepData in creepDataArray)
        {
            creepData.Creep.IsStop = false;
            creepData.Point.name = "Point";
        }
        creepDataArray.Clear();
        movePointCoroutines.Clear();
        stemCount = 0;
    }

    /// <summary>
    /// Creep deaths arrive from every source; CreepReset ignores ids this robot does not hold.
    /// </summary>
    private void CreepDie(TDTK.Unit obj)
    {
        CreepReset(obj.instanceID);
    }

    void Update()
    {
        //测试
        if (Input.GetKeyDown(KeyCode.T))
        {
            // Pressing T kills the robot at once; the line above marks it as a test.
            MechaDie();
        }
        // A click on the CameraMask layer ends the frame early, which also skips the arrival,
        // skill and idle checks for that frame.
        if (IsClickMask())
        {
            return;
        }
        if (GetComponent<LineRenderer>() == null)
        {
            return; //怪物朝向玩家时被销毁，导致报错
        }
        // The skill range line is shown or hidden each frame from isShowSkillRange.
        GetComponent<LineRenderer>().enabled = isShowSkillRange;
        InitPlayerUI();
        CheckCreep();
        //玩家选中
        if (Input.GetMouseButtonDown(0) && !isDie && !isSkill && !LocalModel.Instance.isUseMapSkill)
        {
            // Clicks count only while the robot is alive, not casting, and no map skill is in use.
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            hitList = Physics.RaycastAll(ray);
            foreach (RaycastHit hitObj in hitList)
            {
                // A hit on the "Lock" layer whose collider is the marker's parent toggles
                // selection; returning keeps the same click from also counting as a move.
                if (LayerMask.LayerToName(hitObj.collider.gameObject.layer) == "Lock"
                    && selectLock.transform.parent.GetInstanceID() == hitObj.collider.transform.GetInstanceID())
                {
                    IsSelect = !IsSelect;
                    return;
                }
            }


            //移动
            if (IsSelect && isFallDown)
            {
                // A move needs the robot selected and not in the middle of landing. Ground hits
                // closer than 0.8 to the robot are skipped so a tap on its own feet is not a
                // destination.
                bool nextStep = false;
                foreach (RaycastHit hitObj in hitList)
                {
                    if (LayerMask.LayerToName(hitObj.collider.gameObject.layer) == "Navigation")
                    {
                        if (Vector3.Distance(this.transform.position, hitObj.point) < 0.8f)
                        {
                            continue;
                        }
                        if (PlayerPrefs.GetInt("GuideIndex") >= 17 && PlayerPrefs.GetInt("GuideIndex") <= 20)
                        {
                            //升级指引中让机甲停留在指定位置。
                            if (isStartGuide)
                            {
                                // Guide indexes 17–20 hold the robot in place once the guided move
                                // has started: the click only deselects.
                                IsSelect = false;
                                return;
                            }
                        }
                        IsSelect = false;
                        ShowNavigationIcon(true, hitObj.point);
                        isTurnOver = false;
                        // The destination height is fixed at -1.15; only x and z come from the
                        // hit.
                        targetPos = new Vector3(hitObj.point.x, -1.15f, hitObj.point.z);

                        if (flyRotaTween != null)
                        {
                            flyRotaTween.Kill();
                        }
                        StartNavigation(targetPos);
                        nextStep = true;
                        break;
                    }
                }
                // No usable ground hit. A click on UI or on a robot leaves the selection alone;
                // anything else deselects and shows the failure marker at the first hit.
                if (!nextStep)
                {
                    if (IsClickUI() || IsClickPlayer())
                    {
                        return;
                    }
                    IsSelect = false;
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit))
                    {
                        ShowNavigationIcon(false, hit.point);
                    }
                }
            }
        }
        //判断到达目的地。
        if (targetPos != Vector3.zero)
        {
            // Arrival is measured on the ground plane by replacing the target's y with the robot's
            // own. With a distance of 0.3, a target 0.2 away horizontally but 1 unit lower already
            // counts as reached.
            if (Vector3.Distance(transform.position, new Vector3(targetPos.x, transform.position.y, targetPos.z)) <= distance)
            {
                anim.SetBool("Run", false);
                if (isFly)
                {
                    ModeBackToGround();
                }
                agent.enabled = false;
                targetPos = Vector3.zero;
                if (tempSelect != null)
                {
                    Destroy(tempSelect);
                }
            }
        }
        //玩家在释放技能过程中原地不动。
        if (isSkill)
        {
            //如果玩家飞行先下落，不响应那个技能动画。
            if (isFly)
            {
                // The landing is requested once; isSkillFallDown then blocks further requests for
                // the rest of the skill.
                ModeBackToGround();
                isSkillFallDown = true;
            }

            // The robot holds still for the whole skill, and any pending destination is dropped.
            agent.enabled = false;
            targetPos = Vector3.zero;
            anim.SetBool("Run", false);
        }
        else
        {
            isSkillFallDown = false;
        }

        //判断停止时间。如果停止5秒则进入飞行状态，如果未停止或停止时间小于5秒则回到地面。
        if (targetPos == Vector3.zero && !isDie && !isSkill)
        {
            // Idle time accumulates while standing alive outside a skill. Past 5 s ModeFly is
            // called every frame and relies on isFlightStarted to start only once.
            standTime += Time.deltaTime;
            if (standTime >= 5)
            {
                isFly = true;
                ModeFly();
            }
            else
            {
                // Below 5 s isFly stays false; standTime itself is reset only by landing or a
                // swing.
                isFly = false;
            }
        }
    }


    /// <summary>
    /// 是否点击了CameraMask。
    /// </summary>
    /// <returns></returns>
    bool IsClickMask()
    {
        // Returns true only when this frame's click has its nearest hit on the CameraMask layer.
        if (Input.GetMouseButtonDown(0))
        {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                if (LayerMask.LayerToName(hit.collider.gameObject.layer) == "CameraMask")
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// 开始寻路。
    /// </summary> 
    /// <param name="target"></param>
    void StartNavigation(Vector3 target)
    {
        // From guide index 17 on, the first move marks the guided move as started and opens guide
        // 18; indexes 17–19 also send an analytics event.
        if (PlayerPrefs.GetInt("GuideIndex") >= 17)
        {
            isStartGuide = true;//是否开始模式切换的导航。
            if (PlayerPrefs.GetInt("GuideIndex") <= 19)
            {
                Umeng.Analytics.Event("Tutorials_0013");
            }
            GameGuideManager.Instance.OpenGuide(18, true, null);
        }
        // The agent is switched on before SetDestination, since a disabled NavMeshAgent cannot
        // take a path.
        agent.enabled = true;
        // Flying robots move at 5 and grounded ones at 1.5.
        if (isFly)
        {
            agent.speed = 5.0f;
        }
        else
        {
            agent.speed = 1.5f;
        }
        agent.SetDestination(target);
        anim.SetBool("Run", true);
    }

    /// <summary>
    /// 是否点击了玩家。
    /// </summary>
    /// <returns></returns>
    bool IsClickPlayer()
    {
        // In multi-robot mode, a hit whose collider shares the name of the marker's parent counts
        // as a click on a robot and deselects this one.
        if (LocalModel.Instance.MorePlayer)
        {
            foreach (RaycastHit hitObj in hitList)
            {
                if (selectLock.transform.parent.name == hitObj.collider.transform.name)
                {
                    IsSelect = false;
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// During a skill, all slots are freed and the list emptied. A robot that is standing and alive
    /// scans both creep layers. A moving or dead robot releases every live creep it holds and frees
    /// all slots.
    /// </summary>
    void CheckCreep()
    {

        if (isSkill)
        {
            stemCount = 0;
            foreach (Transform creep in container)
            {
                creep.name = "Point";
            }
            creepDataArray.Clear();
            return;
        }

        if (!agent.enabled && !isDie)
        {
            Check("Creep");
            Check("Creep_Flying");
        }
        else
        {
            stemCount = 0;
            foreach (CreepData creepData in creepDataArray)
            {
                if (creepData.Creep.status == TDTK.CreepStatus.Alive)
                {
                    creepData.Creep.IsStop = false;
                }
            }
            foreach (Transform creep in container)
            {
                creep.name = "Point";
            }
            creepDataArray.Clear();
        }
    }

    /// <summary>
    /// MovePoint handles keyed by creep instance id. CreepReset stops and removes them, and Check
    /// keeps only the newest handle per id.
    /// </summary>
    Dictionary<int, Coroutine> movePointCoroutines = new Dictionary<int, Coroutine>();
    /// <summary>
    /// Phase one walks the creep to a slot; phase two makes it attack the robot. StartCoroutine
    /// runs this body up to its first yield at once, so stemCount and creepDataArray are already
    /// updated when Check moves on to the next creep.
    /// </summary>
    public IEnumerator MovePoint(TDTK.UnitCreep creep)
    {
        Transform point = null;
        // Bosses go to slot 0 without reserving it or adding to stemCount.
        bool isBoss = creep.thisT.name.Contains("Boss");
        // All fields of the struct local get a value before it is added to the list, since Point
        // is set in both branches.
        CreepData creepData;
        creepData.InstanceID = creep.instanceID;
        creepData.Creep = creep;

        if (!isBoss)
        {
            stemCount++;
            // Takes the first child not named "Full".
            foreach (Transform item in container)
            {
                if (item.name != "Full")
                {
                    point = item;
                    break;
                }
            }
            creepData.Point = point;
        }
        else
        {
            creepData.Point = container.GetChild(0);
        }

        // With no slot found, the coroutine ends before the creep is recorded.
        if (creepData.Point == null)
            yield break;

        creepDataArray.Add(creepData);


        // Runs while the robot is alive and standing and the creep is alive.
        while (!isDie && (!agent.enabled && creepData.Creep.status == TDTK.CreepStatus.Alive))
        {
            if (creepData.Creep == null)
            {
                break;
            }
            float dist = Vector3.Distance(creepData.Point.position, creep.transform.position);
            if (!isBoss)
            {
                // The slot is marked taken inside the loop, so a creep that is already within
                // 0.005 of its slot ends the loop before its slot is marked.
                point.name = "Full";
            }
            if (dist < 0.005f)
                break;
            //朝向。
            Vector3 dir = (creepData.Point.position - creep.transform.position).normalized;
            creepData.Creep.transform.DOLookAt(new Vector3(creepData.Point.position.x, creepData.Creep.transform.position.y, creepData.Point.position.z), 0.4f);
            // The step is min(dist, moveSpeed·slowMultiplier·fixedDeltaTime), so the creep never
            // overshoots. With dist 0.1, speed 2, multiplier 1 and a step time of 0.02, it moves
            // 0.04.
            creepData.Creep.transform.Translate(dir * Mathf.Min(dist, creep.moveSpeed * creep.slowMultiplier * Time.fixedDeltaTime), Space.World);

            yield return null;
        }

        // Phase two repeats one attack per creep cooldown while the robot stands still outside a
        // skill and the creep has HP.
        while (!agent.enabled && IsSkill == false && creepData.Creep.HP > 0 && !isDie)
        {
            if (creep == null)
            {
                break;
            }
            // The creep keeps turning to face the robot between attacks.
            creep.transform.DOLookAt(transform.position, 0.4f);
            //不是纯空气墙。
            //石墙 大石屏障 冰雪牢笼 除外。
            if (creep.type == TDTK.CreepType.EveryAhost || creep.status == TDTK.CreepStatus.Ice)
            {
                break;
            }
            // Damage is applied later by PlayAttackEffect, after the creep's attack delay.
            creep.PlayAnimAttack();
            StartCoroutine(PlayAttackEffect(creep));
            yield return new WaitForSeconds(creep.GetCooldown());
        }
    }

    /// <summary>
    /// 初始化 Slider
    /// varSlider = data.HP / data.MaxHP
    /// </summary>
    void InitPlayerUI()
    {
        // Repositions the health bar over SliderPoint every frame, unless the robot is dead, the
        // game is paused, or SliderPoint is missing.
        if (isDie || Time.timeScale == 0 || UITools.RecursiveSearch(transform, "SliderPoint") == null)
        {
            return;
        }
        Vector3 pos = UITools.RecursiveSearch(transform, "SliderPoint").position;
        Vector2 castPos = UITools.WorldPosToUIPos(pos, BaseSingleton<BattleUIHUD>.Instance.canvasMain.GetComponent<Canvas>());
        slider.GetComponent<RectTransform>().anchoredPosition3D = castPos;
        slider.gameObject.SetActive(true);
        // Fill is HP over MaxHP, so 150 of 300 shows 0.5.
        slider.value = data.HP / data.MaxHP;
        if (headSlider != null)
        {
            headSlider.value = data.HP / data.MaxHP;
        }
    }

    /// <summary>
    /// 骨头自露才用协程。
    /// </summary>
    /// <returns></returns>
    IEnumerator AttackCreep()
    {
        // Never ends. It alternates between an idle wait, with no effect and attack layer 2 at
        // weight 0, and an active loop while creeps are held and no skill runs.
        while (true)
        {
            while (creepDataArray.Count <= 0)
            {
                attackEffect.Stop();
                anim.SetLayerWeight(2, 0);
                yield return null;
            }
            float last = Time.realtimeSinceStartup;

            while (creepDataArray.Count > 0 && !isSkill)
            {
                // If any held creep is gone or queued for destruction, the whole list is dropped
                // and the active loop ends at its next check.
                foreach (CreepData item in creepDataArray)
                {
                    if (item.Creep == null || item.Creep.timerDestroy)
                    {
                        creepDataArray.Clear();
                        break;
                    }
                }
                //播放攻击动画。
                anim.SetLayerWeight(2, 1);

                // Swings start only once the robot has finished turning toward its target.
                if (isTurnOver)
                {
                    AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(2);
                    //停止飞行
                    if (info.IsName("Attack.New State"))
                    {
                        // A flying single robot lands instead of swinging; a swing starts on a
                        // later pass once it is down.
                        if (isFly && !LocalModel.Instance.MorePlayer)
                        {
                            ModeBackToGround();
                        }
                        else if (isFallDown && !isPlay)
                        {
                            // A new swing resets idle time, advances indexAttack (2→0, 0→1, 1→2)
                            // and plays the matching trigger, sound and effect child.
                            standTime = 0;
                            //初始化动画。
                            if (indexAttack == 2)
                            {
                                indexAttack = 0;
                            }
                            else
                            {
                                indexAttack++;
                            }
                            anim.SetTrigger("Attack" + indexAttack);
                            PlayAttackAudio();
                            attackEffect = (UITools.RecursiveSearch(anim.transform, "Effect").GetChild(indexAttack)).GetComponent<ParticleSystem>();
                            attackEffect.Play();
                            isPlay = true;
                        }

                    }
                    // Damage lands once the swing clip passes data.AttackInterval of its length;
                    // with 0.5, that is halfway through.
                    if (info.IsName("Attack.Attack") || info.IsName("Attack.Attack2") || info.IsName("Attack.Attack3"))//动画的
                    {
                        if (info.normalizedTime >= data.AttackInterval && isPlay)
                        {
                            //玩家执行攻击动作时执行这里
                            for (int i = creepDataArray.Count - 1; i >= 0; i--)
                            {
                                CreepData creep = creepDataArray[i];
                                //低保：当机甲被怪追击过后，标记为机甲已被攻击，此怪物不会再给机甲积攒大招。
                                if (!creep.Creep.isBeAttackByMecha)
                                {
                                    // Marks the creep as having been hit by the robot.
                                    creep.Creep.isBeAttackByMecha = true;
                                }
                                creep.Creep.ApplyDamage(data.ATK);
                                if (isDot)
                                {
                                    creep.Creep.ApplyDot(dot);
                                    creep.Creep.loadEffect.PlayEffect(LoadEffect.Type.Dot);
                                }

                                if (creep.Creep.HP <= 0)
                                {
                                    // Frees the slot and stops the creep's MovePoint coroutine as
                                    // soon as this hit kills it.
                                    CreepReset(creep.InstanceID);
                                }
                            }
                            isPlay = false;
                        }

                    }
                }

                yield return new WaitForEndOfFrame();
            }
            // Leaving the active loop drops any half-finished swing, so the next one starts
            // cleanly.
            isPlay = false;
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// 机甲死亡。
    /// </summary>
    public void MechaDie()
    {
        // Repeated calls, for example from several creep hits in the same frame, do nothing after
        // the first.
        if (isDie)
        {
            return;
        }

        slider.value = 0;
        if (headSlider != null)
        {
            headSlider.value = 0;
        }
        // Setting isDie stops selection, blocking, swings and both MovePoint loops.
        isDie = true;
        anim.SetTrigger("Die");

        GlobalEvent.DispatchMechaDie(this);
        IsSelect = false;

        // Counts each death once, thanks to the guard above.
        LocalModel.Instance.MechaDieCount++;
    }

    public BaseSkill Skill
    {
        get { return skill; }
    }


    /// <summary>
    /// 骨骼技能。
    /// </summary>
    void StarupSkill()
    {
        // The main skill prefab comes from Resources under "MechaSkill/" and is parented to the
        // robot with no rotation.
        GameObject skillObj = Resources.Load<GameObject>("MechaSkill/" + data.skillResName);
        skill = Instantiate(skillObj).GetComponent<BaseSkill>();
        UITools.AddChild(skill.gameObject, transform);
        skill.transform.localRotation = Quaternion.identity;

        // A support skill is created only when the support mecha and its linked skill definition
        // both exist.
        if (data.supportData != null)
        {
            SkillDefine skillDef = SkillConfigHelper.Instance.Get(data.supportData.LinkSupportSkillID);
            if (skillDef != null)
            {
                skillObj = Resources.Load<GameObject>("SupportSkill/" + skillDef.SkillResName);
                BaseSkill temp = Instantiate(skillObj).GetComponent<BaseSkill>();
                supportSkill = temp;
                UITools.AddChild(temp.gameObject, transform);
            }
        }
        // Sent whether or not a support skill was created.
        GlobalEvent.DispatchMechaSkillInitOver();
    }

    public void Resurrection()
    {
        resurrectionEffect.Play();
        // Health is restored at once; raising HP does not play Hit.
        data.HP = data.MaxHP;
        // Only the clip named "Resurrection" drives the revival. Without such a clip, HP is
        // restored but isDie stays set and no event is sent.
        AnimationClip[] animationClips = anim.runtimeAnimatorController.animationClips;
        foreach (AnimationClip animationClip in animationClips)
        {
            if (animationClip.name == "Resurrection")
            {
                anim.SetTrigger("Resurrection");
                // The bar refills over the clip's length, and the robot comes back to life only
                // when that tween completes.
                slider.DOValue(1, animationClip.length).SetEase(Ease.Linear).OnComplete(() =>
                {
                    isDie = false;
                    GlobalEvent.DispatchMechaResurrection();
                });
                if (headSlider != null)
                {
                    headSlider.DOValue(1, animationClip.length).SetEase(Ease.Linear);
                }
                break;
            }
        }
    }

    bool IsClickUI()
    {
        return TDTK.UI.IsCursorOnUI();
    }

    public void CreepReset(int instanceID)
    {
        // The break right after Remove is required, since continuing a foreach over a List after
        // it has changed throws InvalidOperationException.
        foreach (CreepData creepData in creepDataArray)
        {
            if (instanceID == creepData.InstanceID)
            {
                // A boss shares slot 0 without reserving it and is not counted in stemCount (see
                // MovePoint), so only another creep gives its slot and its count back.
                if (!creepData.Creep.thisT.name.Contains("Boss"))
                {
                    creepData.Point.name = "Point";
                    stemCount--;
                }
                creepDataArray.Remove(creepData);
                // This assumes Check stored a coroutine handle in movePointCoroutines for every creep in
                // creepDataArray. The Dictionary indexer throws KeyNotFoundException when the key
                // is absent.
                if (movePointCoroutines[instanceID] != null)
                {
                    StopCoroutine(movePointCoroutines[instanceID]);
                }
                movePointCoroutines.Remove(instanceID);
                break;
            }
        }
    }

    Vector3 GetTextOverlayPos()
    {
        return transform.position;
    }

    /// <summary>
    /// 播放完动画后再执行攻击到掉血。
    /// </summary>
    /// <returns></returns>
    public IEnumerator PlayAttackEffect(TDTK.UnitCreep creep)
    {
       
        TDTK.ShootObject s = creep.GetShootObject();
        // Waits the creep's attack delay so the robot loses health in time with the attack
        // animation.
        yield return new WaitForSeconds(creep.uAnimation.attackDelay);
        // Hits that land during a skill are ignored.
        if (isSkill)
        {
            yield break;
        }
        // Goes through the HP setter, so every hit plays Hit; the overlay shows the damage with no
        // decimals, so 12.6 shows as "13".
        data.HP -= creep.GetDamageMax();
        new TDTK.TextOverlay(GetTextOverlayPos(), "" + creep.GetDamageMax().ToString("f0"), Color.blue, 1);
        // MechaDie's own guard makes repeated lethal hits harmless.
        if (data.HP <= 0)
        {
            MechaDie();
        }
    }

    /// <summary>
    /// 是否在使用技能的状态。
    /// </summary>
    public bool IsSkill
    {
        get { return isSkill; }
        set
        {
            isSkill = value;
        }
    }

    #region 初始化数据。
    void InitData()
    {
        data = new PlayerData(this);
    }
    #endregion

    /// <summary>
    /// Set by RemoveMode; it keeps ModeFly from starting once the game is over.
    /// </summary>
    bool isOverGame = false;
    /// <summary>
    /// 是否在对话。
    /// </summary>
    bool isStartGuide = false;
    /// <summary>
    /// 展示地面标注。
    /// </summary>
    /// <param name="result"></param>
    /// <param name="point"></param>
    void ShowNavigationIcon(bool result, Vector3 point)
    {
        // Only one marker exists at a time. It is lifted 0.05 above the hit point and pulses in
        // scale.
        if (tempSelect != null)
        {
            Destroy(tempSelect);
        }
        if (result)
            tempSelect = Instantiate(selectOK);
        else
            tempSelect = Instantiate(selectFaild);
        tempSelect.transform.position = point + Vector3.up * 0.05f;
        tempSelect.SetActive(true);
        tempSelect.transform.DOScale(0.14f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        // Each marker starts its own fade-out timer.
        StartCoroutine(DestroySelect());
    }

    /// <summary>
    /// Turns the main UI control back on after 0.5 s. Two seconds later the marker fades over 0.5 s
    /// and is destroyed, so it lasts about 3 s in all.
    /// </summary>
    IEnumerator DestroySelect()
    {
        yield return new WaitForSeconds(0.5f);
        TDTK.UIMainControl.Instance.enabled = true;
        yield return new WaitForSeconds(2);
        if (tempSelect != null)
            tempSelect.GetComponent<SpriteRenderer>().DOFade(0, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
            {
                Destroy(tempSelect);
            });
    }

    /// <summary>
    /// 加载形态。
    /// </summary>
    void LoadMode()
    {
        // The model prefab comes from Resources under "MechaPlayer/" plus ResName and keeps the
        // prefab's x scale as its uniform scale.
        GameObject source = Resources.Load<GameObject>("MechaPlayer/" + data.ResName);
        GameObject realPlayerObj = Instantiate(source);
        realPlayerObj.name = data.ResName;
        UITools.AddChild(realPlayerObj, mode, source.transform.localScale.x);
        // anim has to be set before modeCall, because InitMecha reads it straight away.
        anim = realPlayerObj.GetComponent<Animator>();
        realPlayerObj.transform.localRotation = Quaternion.identity;
        modeCall();
        AddToMode();
    }

    IEnumerator LoadModeAsync()
    {
        ResourceRequest req = Resources.LoadAsync<GameObject>("MechaPlayer/" + data.ResName);
        yield return req.isDone;
        GameObject source = req.asset as GameObject;
        GameObject realPlayerObj = Instantiate(source);
        realPlayerObj.name = data.ResName;
        UITools.AddChild(realPlayerObj, mode, source.transform.localScale.x);
        anim = realPlayerObj.GetComponent<Animator>();
        realPlayerObj.transform.localRotation = Quaternion.identity;
        //多玩家单控制时才会失活
        if (LocalModel.Instance.MorePlayer)
        {
            // In multi-robot mode the model starts hidden.
            realPlayerObj.SetActive(false);
        }
        modeCall();
        AddToMode();
    }

    /// <summary>
    /// 追加碰撞体到形态下。
    /// </summary>
    void AddToMode()
    {
        // SliderPoint (single robot only) and Select are moved under the model, so they follow its
        // flight height; RemoveMode moves them back.
        if (!LocalModel.Instance.MorePlayer)
        {
            transform.FindChild("SliderPoint").SetParent(transform.FindChild("Mode").GetChild(0).transform);
        }
        transform.FindChild("Select").SetParent(transform.FindChild("Mode").GetChild(0).transform);
    }

    /// <summary>
    /// 移除碰撞体。
    /// </summary>
    public void RemoveMode()
    {
        // Ends flight for good and hands the bar anchor and select collider back to the robot
        // root.
        isOverGame = true;
        if (isFly)
        {
            ModeBackToGround();
        }
        UITools.RecursiveSearch(transform, "SliderPoint").SetParent(transform);
        UITools.RecursiveSearch(transform, "Select").SetParent(transform);
    }

    /// <summary>
    /// 角色飞。
    /// </summary>
    void ModeFly()
    {
        // Single-robot only; once the game is over it does nothing.
        if (LocalModel.Instance.MorePlayer || isOverGame)
        {
            return;
        }
        // isFlightStarted makes the per-frame ModeFly calls from Update start the flight only once. It is
        // cleared when the robot lands.
        if (isFlightStarted)
        {
            return;
        }
        isFlightStarted = true;
        GameObject mode = transform.FindChild("Mode").GetChild(0).gameObject;
        anim.SetTrigger("Fly");
        UITools.RecursiveSearch(mode.transform, "FlyEffct").gameObject.SetActive(true);
        Transform shadow = UITools.RecursiveSearch(transform, "shadow").transform;
        // SetUpdate(true) lets every flight tween ignore Time.timeScale.
        shadow.DOScale(new Vector3(0.7f, 0.7f, 0.7f), 1f).SetUpdate(true);
        // The model rises to local height 3 over 1 s.
        flyTween = mode.transform.DOLocalMoveY(3, 1.0f).SetUpdate(true).OnComplete(() =>
        {
            // A robot that is still idle sways to 60°, then -60°, then back, with a 2 s pause
            // before each of the first two turns.
            if (targetPos == Vector3.zero)
            {
                //飞行转向
                flyRotaTween = mode.transform.DOLocalRotate(new Vector3(0, 60, 0), 1.0f).SetUpdate(true).SetDelay(2.0f)
                .OnComplete(() =>
                {
                    flyRotaTween = mode.transform.DOLocalRotate(new Vector3(0, -60, 0), 3f).SetUpdate(true).SetDelay(2.0f).OnComplete(() =>
                    {
                        flyRotaTween = mode.transform.DOLocalRotate(new Vector3(0, 0.01f, 0), 2.0f).SetUpdate(true);

                    });
                });
            }
            // This tween targets the height the model already holds, so it works as a 10 s hover
            // timer before the automatic landing.
            flyTween = mode.transform.DOLocalMoveY(3, 10.0f).SetUpdate(true).OnComplete(() =>
            {
                //如果当前在飞行状态，但是不会闲置状态，执行回到地面逻辑。
                if (targetPos == Vector3.zero)
                {
                    // The landing runs only if no destination was set meanwhile. It stops the
                    // sway, levels the model and drops it in 0.3 s.
                    if (flyRotaTween != null)
                    {
                        flyRotaTween.Kill();
                    }
                    mode.transform.localEulerAngles = new Vector3(0,0.01f,0);
                    anim.SetTrigger("FlyBack");
                    isFallDown = false;
                    shadow.DOScale(Vector3.one, 0.3f).SetUpdate(true);
                    mode.transform.DOLocalMoveY(0, 0.3f).SetUpdate(true).OnComplete(() =>
                    {
                        UITools.RecursiveSearch(mode.transform, "FlyEffct").gameObject.SetActive(false);
                        // Clearing the flags and the timer lets the idle count start again from
                        // zero.
                        isFlightStarted = false;
                        isFallDown = true;
                        standTime = 0.0f;

                    });
                    flyTween.Kill();
                }
            });
        });
    }

    /// <summary>
    /// 机甲恢复到地面。
    /// </summary>
    public void ModeBackToGround()
    {
        // Skipped in multi-robot mode, while a landing is already running, or after a skill has
        // already forced one.
        if (LocalModel.Instance.MorePlayer || !isFallDown || isSkillFallDown)
        {
            return;
        }
        isFlightStarted = false;
        GameObject mode = transform.FindChild("Mode").GetChild(0).gameObject;
        standTime = 0.0f;
        // Killing both flight tweens keeps the hover timer from starting a second landing.
        if (flyTween != null)
        {
            flyTween.Kill();
        }
        if (flyRotaTween != null)
        {
            flyRotaTween.Kill();
        }
        anim.SetTrigger("FlyBack");
        // Stays false until the 0.3 s drop completes, blocking moves and swings meanwhile.
        isFallDown = false;
        Transform shadow = UITools.RecursiveSearch(transform, "shadow").transform; ;
        shadow.DOScale(Vector3.one, 0.3f).SetUpdate(true);
        mode.transform.localEulerAngles = Vector3.zero;
        mode.transform.DOLocalMoveY(0, 0.3f).SetUpdate(true).OnComplete(() =>
        {
            UITools.RecursiveSearch(mode.transform, "FlyEffct").gameObject.SetActive(false);
            isFallDown = true;
            standTime = 0.0f;
        });
    }

    #region 检测视野内Creep
    /// <summary>
    /// 检测视野内指定层的怪物。
    /// </summary>
    /// <param name="lay"></param>
    void Check(string lay)
    {
        // Finds colliders on the named layer within AttackRadius of the robot.
        Collider[] inMyView = Physics.OverlapSphere(transform.position, data.AttackRadius, 1 << LayerMask.NameToLayer(lay));
        foreach (Collider c in inMyView)
        {
            // Skips creeps whose "Mode" child is on the Obstacle layer and stops taking new ones
            // once stemCount reaches StopCount. With StopCount 2 and three creeps in range, the
            // third is left walking.
            if (LayerMask.LayerToName(c.transform.FindChild("Mode").gameObject.layer) != "Obstacle" && (stemCount < data.StopCount))
            {
                TDTK.UnitCreep creep = c.GetComponent<TDTK.UnitCreep>();
                // The robot turns toward the first creep it blocks over 0.35 s, which sets
                // isTurnOver.
                if (stemCount == 0)
                {
                    lookAt = transform.DOLookAt(new Vector3(creep.transform.position.x, transform.position.y, creep.transform.position.z), .35f).OnComplete(() =>
                    {
                        isTurnOver = true;
                    });
                }
                bool isReady = false;

                // Creeps already in the list are not started twice.
                foreach (CreepData item in creepDataArray)
                {
                    if (item.InstanceID == creep.instanceID)
                    {
                        isReady = true;
                        break;
                    }
                }

                if (!isReady)
                {
                    // Only live creeps not queued for destruction are stopped and given a
                    // MovePoint coroutine.
                    if (creep.HP > 0 && !creep.timerDestroy)
                    {
                        Debug.LogError("阻止怪物" + creep.unitName);
                        creep.IsStop = true;
                        Coroutine coroutine = StartCoroutine(MovePoint(creep));
                        // Only the newest handle is kept for each creep id.
                        if (!movePointCoroutines.ContainsKey(creep.instanceID))
                        {
                            movePointCoroutines.Add(creep.instanceID, coroutine);
                        }
                        else
                        {
                            movePointCoroutines[creep.instanceID] = coroutine;
                        }
                    }
                }
            }
        }
    }
    #endregion

    void PlayAttackAudio()
    {
        // The first digit of the selected mecha id picks the sound; any other id plays one of
        // three attack sounds at random, since Range(0, 3) yields 0, 1 or 2.
        if (LocalModel.Instance.SelectMechaID.ToString().Substring(0, 1) == "3")
        {//小哥哥
            AudioManager.Instance.PlaySound(AudioManager.Type.xgzbAttack);
        }
        else if (LocalModel.Instance.SelectMechaID.ToString().Substring(0, 1) == "4")
        {//炮弟弟
            AudioManager.Instance.PlaySound(AudioManager.Type.ptzbAttack);
        }
        else
        {
            int rnd = UnityEngine.Random.Range(0, 3);
            switch (rnd)
            {
                case 0:
                    AudioManager.Instance.PlaySound(AudioManager.Type.mechaAttack1);
                    break;
                case 1:
                    AudioManager.Instance.PlaySound(AudioManager.Type.mechaAttack2);
                    break;
                case 2:
                    AudioManager.Instance.PlaySound(AudioManager.Type.mechaAttack3);
                    break;
            }
        }
    }

    /// <summary>
    /// 清空导航。
    /// </summary>
    public void ClearNavigation()
    {
        // Mecha levels never set up the effect or the agent, so they return here.
        if (LocalModel.Instance.levelType == LocalModel.LevelType.MechaLevel)
        {
            return;
        }
        attackEffect.Stop();
        // Releases every held creep before the robot stops moving.
        Reset();
        agent.enabled = false;
        targetPos = Vector3.zero;
        anim.SetBool("Run", false);
        if (tempSelect != null)
        {
            Destroy(tempSelect);
        }
    }

    /// <summary>
    /// Only the robot whose definition id matches this one hides its cooling display, and the HUD's
    /// cooling is cleared for it; every other robot in PlayerList shows its own.
    /// </summary>
    public void RefreshSkillCooling()
    {
        foreach (PlayerController playerController in LocalModel.Instance.PlayerList)
        {
            if (playerController != null)
            {
                if (playerController.data.def.ID != data.def.ID)
                {
                    playerController.skill.canShowCooling = true;
                }
                else
                {
                    BaseSingleton<BattleUIHUD>.Instance.ClearSkillCooling();
                    playerController.skill.canShowCooling = false;
                }
            }
        }
    }
}
