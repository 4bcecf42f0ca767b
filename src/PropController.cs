/*
 * Builds one button per configured prop in the grid. A tap opens the shop when none is in stock;
 * otherwise it reflects into the public Use method named after the button. Each Use method checks
 * its cooling flag, plays the prop's sound, saves a -1 item change through SaveData and starts
 * CoolingTime, which sets that same flag by reflection and clears it when the cooldown ends. Prop
 * 101 freezes creeps and keeps their shader and animator controller in shared dictionaries until
 * RecoveryCreep or a CreepDie event restores them. Prop 103 damages creeps after a camera shake,
 * 104 grants a resource, and 102 destroys creeps and restarts the wave.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using gamedef;
using UnityEngine.UI;
using System;
using TDTK;
using System.Reflection;
using DG.Tweening;

/// <summary>
/// OnClickProp and CoolingTime reach this object through PropController.Instance, so the reflected
/// calls and field writes land on that instance.
/// </summary>
public class PropController : BaseSingleton<PropController>
{
    public GameObject propPreview;
    public GameObject powerStart;
    public GameObject powerEffect;

    public ParticleSystem allAOEAttackEffect;
     
    public ParticleSystem Props_bingtianxuandi;
    public Transform grid;

    public GameObject BobGameObj;
    /// <summary>
    /// Centre of the 100-unit OverlapSphere that props 101 and 102 use to find creeps; it is looked
    /// up in Awake.
    /// </summary>
    Transform allClear;

    public CanvasGroup timeEffect;

    // 记录道具是否冷却中
    [HideInInspector]
    public bool cooling101 = false;
    /// <summary>
    /// These flags must keep the name "cooling" + prop ID and stay public. CoolingTime finds them
    /// with GetField, which only sees public fields by default, so a renamed flag breaks that
    /// prop's cooldown.
    /// </summary>
    [HideInInspector]
    public bool cooling102 = false;
    [HideInInspector]
    public bool cooling103 = false;
    [HideInInspector]
    public bool cooling104 = false;

    //使用减速道具碰到的怪（Shader）
    Dictionary<UnitCreep, Shader> frozenShaders = new Dictionary<UnitCreep, Shader>();
    //使用减速道具碰到的怪（颜色）
    Dictionary<UnitCreep, Color> frozenColors = new Dictionary<UnitCreep, Color>();
    //使用减速道具碰到的怪
    Dictionary<UnitCreep, RuntimeAnimatorController> frozenAnimators = new Dictionary<UnitCreep, RuntimeAnimatorController>();
    
    /// <summary>
    /// 冰冻减速道具计时
    /// </summary>
    Coroutine RecoveryCreepCor;

    /// <summary>
    /// Looks up the Grid and ClearALLCreep children that Start and props 101/102 depend on.
    /// </summary>
    void Awake()
    {
        base.Awake();
        grid = UITools.RecursiveSearch(transform, "Grid");
        allClear = UITools.RecursiveSearch(transform, "ClearALLCreep");
    }

    /// <summary>
    /// Instantiates one grid child per prop config entry and names it by the prop ID. OnClickProp,
    /// SetCount and OnClickAdd parse that name back into the ID.
    /// </summary>
    void Start()
    {
        for (int i = 0; i < ConfigLoader.Config.Prop.Property.Count; i++)
        {
            Transform t = UITools.GetChildInstantiate(i, grid);
            var def = ConfigLoader.Config.Prop.Property[i];
            t.name = def.ID.ToString();
            UITools.RecursiveSearch(t, "Icon").GetComponent<Image>().sprite = BattleUIHUD.Instance.GetSprite(def.IconName);

            Transform mask = t.FindChild("CoolingMask");
            mask.GetChild(0).GetComponent<Image>().sprite = BattleUIHUD.Instance.GetSprite(def.IconName);
            // After the guide, every prop except 104 starts masked until SetAllPropReady unmasks
            // it, while 104 shows its count at once. During the guide every prop is masked, and
            // 104 is locked through cooling104, which SetPropRead(104) clears.
            if (LocalModel.Instance.guideState == GuideState.Finished)
            {
                if (ConfigLoader.Config.Prop.Property[i].ID != 104)
                {
                    mask.gameObject.SetActive(true);
                }
                else
                {
                    mask.gameObject.SetActive(false);
                    SetCount(t);
                }
            }
            else
            {
                mask.gameObject.SetActive(true);
                powerEffect.SetActive(false);
                cooling104 = true;
            }

            t.gameObject.SetActive(true);
            UITools.AddChild(t.gameObject, grid, 1f);

            UIEventListenerForUGUI.Get(t.gameObject).onClick = OnClickProp;
        }
        // OnEnable has already started one SetAllPropReady before Start runs; this starts another
        // one for single-player games past the guide.
        if (!LocalModel.Instance.MorePlayer && LocalModel.Instance.guideState == GuideState.Finished)
        {
            StartCoroutine(SetAllPropReady());
        }
        BobGameObj = grid.RecursiveSearch("103").gameObject;
        // During the guide, one item of prop 103 is saved. The layout group is disabled so
        // positions can be set by hand, and every button is hidden at (370, 300) with zero scale.
        if (LocalModel.Instance.guideState == GuideState.UnFinished)
        { 
            SaveDataManager.Instance.SaveItemData(new SaveDataManager.ItemData(103u, 1));
            grid.GetComponent<GridLayoutGroup>().enabled = false;
            for (int i = 0; i < grid.childCount; i++)
            {
                GameObject go = grid.GetChild(i).gameObject;
                go.SetActive(false);
                go.transform.localPosition = new Vector3(370, 300, 0);
                go.transform.localScale = Vector3.zero;
            }
        }

    }

    /// <summary>
    /// Runs on every enable and relocks 101–103 until the game has started. The CreepDie
    /// subscription is paired with its removal in OnDisable.
    /// </summary>
    void OnEnable()
    {
        StartCoroutine(SetAllPropReady());
        GlobalEvent.CreepDie += CreepDie;
    }

    void OnDisable()
    {
        GlobalEvent.CreepDie -= CreepDie;
    }

    /// <summary>
    /// Freezes each creep on the Creep or Creep_Flying layer within 100 units of allClear. It stops
    /// the creep, marks it Ice, plays the ice effect and destroys its Animator after keeping the
    /// controller, so RecoveryCreep can rebuild the Animator later.
    /// </summary>
    public void Use101(object go)
    {
        if (cooling101){return;}

        Props_bingtianxuandi.Play();

        GameObject clickObj = go as GameObject;
        PropDefine def = PropConfigHelper.Instance.Get(uint.Parse(clickObj.name));

        string soundName = def.IconName;
        BaseSingleton<AudioManager>.Instance.PlayOneKeyShot((AudioManager.Type)(Enum.Parse(typeof(AudioManager.Type), soundName)));

        StartCoroutine(CoolingTime(def, clickObj.transform.FindChild("CoolingMask")));

        Collider[] colliders = Physics.OverlapSphere(allClear.position, 100);

        SaveData(clickObj.transform, def);

        for (int i = 0, len = colliders.Length; i < len; i++)
        {
            //为了兼容怪物共用碰撞器
            if (colliders[i] == null) { continue; }

            if (LayerMask.LayerToName(colliders[i].gameObject.layer) == "Creep" ||
               LayerMask.LayerToName(colliders[i].gameObject.layer) == "Creep_Flying")
            {
                UnitCreep creep = colliders[i].GetComponent<UnitCreep>();
             

                // Creeps whose Mode child is on the Obstacle layer are left out, as are creeps
                // without a RendererList and creeps already Ice.
                if (LayerMask.LayerToName(colliders[i].transform.FindChild("Mode").gameObject.layer) != "Obstacle")
                {
                    RendererList list = creep.GetComponent<RendererList>();
                    if (list == null) { continue; }
                   
                    //已经被冰冻的怪
                    if (creep.status == CreepStatus.Ice)
                    {
                        continue;
                    }
                    creep.IsStop = true;
                    creep.status = CreepStatus.Ice;
                    GameObject ice = creep.GetComponent<LoadEffect>().PlayEffect(LoadEffect.Type.Ice);
                    creep.uAnimation.animator.Stop();   

                    creep.uAnimation.animator.enabled = false;  

                    frozenAnimators.Add(creep, creep.uAnimation.animator.runtimeAnimatorController);
                    GameObject.Destroy(creep.uAnimation.animator);
                    // Only the first renderer's shader is kept; RecoveryCreep and CreepDie write
                    // it back onto every renderer in the list.
                    frozenShaders.Add(creep, list.list[0].material.shader);
                }
            }
        }
        // A second use restarts the timer. The earlier RecoveryCreep is stopped, and the new one
        // restores everything in the shared dictionaries, including creeps frozen by the earlier
        // use, def.Value seconds from now.
        if (RecoveryCreepCor != null)
        {
            Debug.LogError("关闭减速道具");
            StopCoroutine(RecoveryCreepCor);
        }

        Debug.LogError("开始减速计时");
        RecoveryCreepCor = StartCoroutine(RecoveryCreep(frozenShaders, frozenAnimators, frozenColors, def));

    }

    /// <summary>
    /// Waits def.Value seconds, then puts the saved shader back on each frozen creep's renderers.
    /// It then adds a new Animator on the first child of Mode with the saved controller and clears
    /// the Ice state. Keys that compare null, such as destroyed creeps, are skipped. The parameters
    /// are the field dictionaries themselves, so the final Clear empties the shared state.
    /// </summary>
    IEnumerator RecoveryCreep(Dictionary<UnitCreep, Shader> frozenShaders, Dictionary<UnitCreep, RuntimeAnimatorController> frozenAnimators, Dictionary<UnitCreep, Color> frozenColors, PropDefine def)
    {
        yield return new WaitForSeconds(def.Value);
        Debug.LogError("结束减速");
        foreach (var item in frozenShaders)
        {
            if (item.Key == null)
            {
                continue;
            }
            GlobalEvent.DispatchOnBuffEffectOver(item.Key.instanceID);
            RendererList rl = item.Key.GetComponent<RendererList>();
            if (rl == null) { continue; }
            foreach (var r in rl.list)
            {
                if (r == null)
                {
                    continue;
                }
                r.material.shader = item.Value;
            }
            
        }
        foreach (var item in frozenAnimators)
        {
            if (item.Key == null)
            {
                continue;
            }
            BaseSingleton<PlayerController>.Instance.CreepReset(item.Key.instanceID);
            item.Key.IsStop = false;
            item.Key.status = CreepStatus.None;
            item.Key.uAnimation.animator =
                item.Key.transform.RecursiveSearch("Mode").GetChild(0).gameObject.AddComponent<Animator>();
            item.Key.uAnimation.animator.runtimeAnimatorController = item.Value;
        }
        frozenShaders.Clear();
        frozenColors.Clear();
        frozenAnimators.Clear();
        GC.Collect();
    }
    /// <summary>
    /// Plays the AOE effect and camera shake first, then deals def.Value damage to creeps inside
    /// the sphere.
    /// </summary>
    public void Use103(object go)
    {
        if (cooling103){return;}

        GameObject clickObj = go as GameObject;
        PropDefine def = PropConfigHelper.Instance.Get(uint.Parse(clickObj.name));

        string soundName = def.IconName;
        BaseSingleton<AudioManager>.Instance.PlayOneKeyShot((AudioManager.Type)(Enum.Parse(typeof(AudioManager.Type), soundName)));

        SaveData(clickObj.transform, def);

        StartCoroutine(CoolingTime(def, clickObj.transform.FindChild("CoolingMask")));

        StartCoroutine(PlayAllAOEAttackEffect(() =>
         {
             // Vector3.up * y gives (0, y, 0), so the sphere is centred above the world origin at
             // the player's height, with radius BomDamage. For example, a player at y 2 gives a
             // centre of (0, 2, 0).
             Collider[] colliders = Physics.OverlapSphere(Vector3.up * BaseSingleton<PlayerController>.Instance.transform.position.y,
                 ConfigLoader.Config.GameConfig.Property[0].BomDamage);
             
             for (int i = 0, len = colliders.Length; i < len; i++)
             {
                 if (LayerMask.LayerToName(colliders[i].gameObject.layer) == "Creep" || LayerMask.LayerToName(colliders[i].gameObject.layer) == "Creep_Flying")
                 {
                     colliders[i].GetComponent<UnitCreep>().ApplyDamage(def.Value);
                 }
                 
             }

         }));

    }

    /// <summary>
    /// Shows propPreview for 0.1 s, then shakes the main camera by up to 0.15 units until about 0.5
    /// s of frame time has passed. Only then does it run the callback and restore the camera
    /// position.
    /// </summary>
    IEnumerator PlayAllAOEAttackEffect(Action call)
    {
        propPreview.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        propPreview.SetActive(false);
        float timer = 0;

        Vector3 originalPos = Camera.main.transform.localPosition;
        allAOEAttackEffect.Play();

        while (timer < 0.5f)
        {
            Camera.main.transform.localPosition = originalPos + UnityEngine.Random.insideUnitSphere * 0.15f;

            timer += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        call();
        Camera.main.transform.localPosition = originalPos;


        yield return new WaitForSeconds(1f);
    }


    /// <summary>
    /// Plays both power particle effects and stops the touch warning. PowerTextAnim then grants the
    /// resource 1.5 s later.
    /// </summary>
    public void Use104(object go)
    {
        if (cooling104){return;}
        powerStart.GetComponent<ParticleSystem>().Play();
        UIHUD.GetInstance().power.transform.GetChild(0).GetComponent<ParticleSystem>().Play();
        GameObject clickObj = go as GameObject;
        PropDefine def = PropConfigHelper.Instance.Get(uint.Parse(clickObj.name));

        string soundName = def.IconName;
        BaseSingleton<AudioManager>.Instance.PlayOneKeyShot((AudioManager.Type)(Enum.Parse(typeof(AudioManager.Type), soundName)));

        SaveData(clickObj.transform, def);

        BaseSingleton<BattleUIHUD>.Instance.StopTouchWarning();

        StartCoroutine(CoolingTime(def, clickObj.transform.FindChild("CoolingMask")));
        StartCoroutine(PowerTextAnim(def));
    }

    /// <summary>
    /// GainResource gets a one-entry list holding def.Value cast to int, so 50.7 becomes 50. The
    /// HUD power icon then pulses to 1.2 scale and back over two 0.2 s loops.
    /// </summary>
    IEnumerator PowerTextAnim(PropDefine def)
    {
        yield return new WaitForSeconds(1.5f);
        List<int> list = new List<int>();
        list.Add((int)def.Value);
        ResourceManager.GainResource(list, null, true);

        UIHUD.GetInstance().power.DOScale(1.2f, 0.2f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear);       
    }

    /// <summary>
    /// Enables the player's NavMesh agent and runs the time-back effect. Each creep in the 100-unit
    /// sphere that is not on an Obstacle Mode is flagged timerDestroy and destroyed, and then Spawn
    /// restarts the wave. ResetA disables the agent again 0.5 s later.
    /// </summary>
    public void Use102(object go)
    {
        if (cooling102){return;}
        GameObject clickObj = go as GameObject;
        BaseSingleton<PlayerController>.Instance.agent.enabled = true;
        PropDefine def = PropConfigHelper.Instance.Get(uint.Parse(clickObj.name));

        string soundName = def.IconName;
        BaseSingleton<AudioManager>.Instance.PlayOneKeyShot((AudioManager.Type)(Enum.Parse(typeof(AudioManager.Type), soundName)));
        SaveData(clickObj.transform, def);

        StartCoroutine(CoolingTime(def, clickObj.transform.FindChild("CoolingMask")));
        StartCoroutine(PlayEffectTime(() =>
        {

            Collider[] creepGO = Physics.OverlapSphere(allClear.position, 100);
            int count = 0;
            for (int i = 0, len = creepGO.Length; i < len; i++)
            {
                if (creepGO[i] == null) { continue; }

                if (LayerMask.LayerToName(creepGO[i].gameObject.layer) == "Creep" ||
                    LayerMask.LayerToName(creepGO[i].gameObject.layer) == "Creep_Flying")
                {
                    UnitCreep creep = creepGO[i].GetComponent<UnitCreep>();
                    if (LayerMask.LayerToName(creepGO[i].transform.FindChild("Mode").gameObject.layer) != "Obstacle")
                    {
                        // Only destroyed creeps from a wave other than the current one are
                        // counted; Spawn subtracts that count from the spawn totals.
                        if (creep.waveID != SpawnManager.GetCurrentWaveID())
                        {
                            count++;
                        }
                        creep.timerDestroy = true;
                        Destroy(creep.gameObject);
                    }
                }
            }
            BaseSingleton<PlayerController>.Instance.DispatchTimeBackCreepReset();
            if (LocalModel.Instance.levelType == LocalModel.LevelType.MechaLevel)
            {
                GlobalEvent.DispatchMechaLevelPropTwo();
            }
            StartCoroutine(Spawn(count));
        }));
        
        Invoke("ResetA", 0.5f);
    }
    
    /// <summary>
    /// Stops the spawn cooldown and every sub-wave coroutine, waits 4 s, then resets a wave and
    /// calls SpawnManager.Spawn again with spawning set to false.
    /// </summary>
    IEnumerator Spawn(int count)
    {
        SpawnManager.instance.IsTimeBack = true;
        StopCoroutine(SpawnManager.instance.startSpawnCD);
        foreach (Coroutine item in SpawnManager.instance.SpawnSubWaveCor)
        {
            StopCoroutine(item);
        }
        yield return new WaitForSeconds(4);
        int tempWave = SpawnManager.instance.CurrentWaveID;
        // When the current wave ID is at or past the end of the wave list, CurrentWaveID is
        // stepped back once before the lookup below.
        if (SpawnManager.GetCurrentWaveID() >= SpawnManager.instance.waveList.Count)
        {
            UnityEngine.Debug.LogError("出怪结束");
            SpawnManager.instance.CurrentWaveID--;
        }
        Wave wave = null;
        if (SpawnManager.GetCurrentWaveID() < SpawnManager.instance.waveList.Count &&
                SpawnManager.GetCurrentWaveID() >= 0)
        {
            wave = SpawnManager.instance.waveList[SpawnManager.GetCurrentWaveID()];

            SpawnManager.instance.CurrentWaveID--;
            SpawnManager.instance.totalSpawnCount -= count;
            //停止这一波的出怪
            SpawnManager.instance.waveClearedCount = SpawnManager.instance.CurrentWaveID + 1;
            SpawnManager.instance.activeUnitCount -= count;
        }
        else
        {
            // When the ID is out of range or negative, a new infinite wave is created and reset
            // instead of a listed one.
            wave = SpawnManager.instance.CreateInfinteWave();
        }
        // Whatever the branches above did, CurrentWaveID ends one below the value read after the
        // wait; for example, 3 becomes 2.
        SpawnManager.instance.CurrentWaveID = tempWave - 1;
        // Clears the chosen wave's spawn counters and flags so it can spawn again. Player life is
        // then taken from SpawnManager.currentHP and reported through OnLife.
        wave.subWaveSpawnedCount = 0;
        wave.activeUnitCount = 0;
        wave.spawned = false;
        wave.cleared = false;
        GameControl.instance.playerLife = SpawnManager.instance.currentHP;
        TDTK.TDTK.OnLife(GameControl.GetPlayerLife());
        TDTK.SpawnManager.instance.spawning = false;
        SpawnManager.Spawn();
        
    }

    /// <summary>
    /// Called by name through Invoke 0.5 s after Use102. It clears the current player's navigation
    /// and target, stops the Run animation outside Mecha levels, and disables the agent that Use102
    /// enabled.
    /// </summary>
    void ResetA()
    {
        BaseSingleton<BattleUIHUD>.Instance.currentPlayer.ClearNavigation();

        if (LocalModel.Instance.levelType != LocalModel.LevelType.MechaLevel)
        {
            BaseSingleton<BattleUIHUD>.Instance.currentPlayer.anim.SetBool("Run", false);
        }
        BaseSingleton<BattleUIHUD>.Instance.currentPlayer.targetPos = Vector3.zero;
        BaseSingleton<BattleUIHUD>.Instance.currentPlayer.agent.enabled = false;
    }

    /// <summary>
    /// Runs the callback at once, shows timeEffect, waits 1 s, fades it in over 0.3 s, holds about
    /// 2 s, fades out and hides it 0.5 s later. Yielding the bool isOpen waits one frame, because
    /// Unity treats a plain value as a one-frame wait.
    /// </summary>
    IEnumerator PlayEffectTime(Action call)
    {
        bool isOpen = false;
        call();
        timeEffect.gameObject.SetActive(true);
        yield return new WaitForSeconds(1);
        timeEffect.DOFade(1, 0.3f).SetEase(Ease.Linear).OnComplete(() =>
        {
            isOpen = true;
        });
        yield return isOpen;
        yield return new WaitForSeconds(2);
        timeEffect.DOFade(0, 0.3f).SetEase(Ease.Linear).OnComplete(() =>
        {

        });
        yield return new WaitForSeconds(0.5f);
        timeEffect.gameObject.SetActive(false);
    }


    /// <summary>
    /// 等待游戏开始后解除道具冷却
    /// </summary>
    /// <returns></returns>
    private IEnumerator SetAllPropReady()
    {
        // Locks 101–103 at once; without a GameControl it stops here and they stay locked.
        // Otherwise it polls each physics step until the game starts, then unmasks and recounts
        // every button and unlocks them. cooling104 is left as it is.
        cooling101 = true;
        cooling102 = true;
        cooling103 = true;
        if (GameControl.instance == null)
        { yield break; }

        while (!GameControl.IsGameStarted())
        {
            yield return new WaitForFixedUpdate();
        }

        foreach (Transform item in grid)
        {
            item.FindChild("CoolingMask").gameObject.SetActive(false);
            SetCount(item);
        }
        cooling101 = false;
        cooling102 = false;
        cooling103 = false;
    }

    /// <summary>
    /// Unmasks and recounts the button whose name matches propNum and clears that prop's flag. An
    /// ID with no button and no flag changes nothing.
    /// </summary>
    public void SetPropRead(int propNum)
    {
        foreach (Transform item in grid)
        {
            if (item.name ==  propNum.ToString())
            {
                item.FindChild("CoolingMask").gameObject.SetActive(false);
                SetCount(item);
            }
        }
        if (propNum == 101)
        {
            cooling101 = false;
        }
        if (propNum == 102)
        {
            cooling102 = false;
        }
        if (propNum == 103)
        {
            cooling103 = false;
        }
        if (propNum == 104)
        {
            cooling104 = false;
        }
    }

    /// <summary>
    /// Calls the public method "Use" + button name. A button with no matching method does nothing.
    /// With none of the prop in stock, the tap offers it to buy, as its Add button does.
    /// </summary>
    private void OnClickProp(GameObject go)
    {
        // Each button name must parse as a uint. Having no save entry counts the same as a stock
        // of zero.
        SaveDataManager.ItemData data = SaveDataManager.Instance.GetItemData(uint.Parse(go.name));
        if (data == null || data.itemCount <= 0)
        {
            OnClickAdd(go.transform.FindChild("Add").gameObject);
            return;
        }
        Type type = typeof(PropController);

        MethodInfo mi = type.GetMethod("Use" + go.name);
        if (mi == null) { return; }

        // The button object is passed as the single argument, and each Use method casts it back to
        // GameObject.
        mi.Invoke(PropController.Instance, new object[] { go });
    }

    /// <summary>
    /// Sets the flag named "cooling" + def.ID to true. Each physics step, both mask images' fill
    /// becomes 1 minus elapsed time over def.CoolingTime, so 3 s into a 10 s cooldown the fill is
    /// 0.7. At the end the flag is cleared and the mask is hidden.
    /// </summary>
    private IEnumerator CoolingTime(PropDefine def, Transform mask)
    {
        Image progress = mask.GetComponent<Image>();
        Image progress1 = mask.GetChild(0).GetComponent<Image>();
        mask.gameObject.SetActive(true);
        Type type = typeof(PropController);
        FieldInfo fi = type.GetField("cooling" + def.ID);
        fi.SetValue(PropController.Instance, true);
        float timer = 0;
        while (timer < def.CoolingTime)
        {
            progress.fillAmount = 1 - timer / def.CoolingTime;
            progress1.fillAmount = 1 - timer / def.CoolingTime;
            timer += Time.deltaTime;

            yield return new WaitForFixedUpdate();
        }
        fi.SetValue(PropController.Instance, false);
        mask.gameObject.SetActive(false);

    }

    /// <summary>
    /// When a frozen creep dies, restores its shader, color and Animator entries matched by
    /// instanceID and removes them, so RecoveryCreep no longer touches that creep. Each loop breaks
    /// right after Remove, because continuing to enumerate a Dictionary after changing it throws.
    /// </summary>
    private void CreepDie(Unit obj)
    {
        foreach (var item in frozenShaders)
        {
            if ((item.Key != null)&&(item.Key.instanceID == obj.instanceID))
            {
                RendererList rl = item.Key.GetComponent<RendererList>();
                if (rl == null) { continue; }
                foreach (var r in rl.list)
                {
                    r.material.shader = item.Value;
                }
                frozenShaders.Remove(item.Key);
                break;
            }
        }
        foreach (var item in frozenColors)
        {
            if ((item.Key != null)&&(item.Key.instanceID == obj.instanceID))
            {
                GlobalEvent.DispatchOnBuffEffectOver(item.Key.instanceID);
                RendererList rl = item.Key.GetComponent<RendererList>();
                if (rl == null) { continue; }
                foreach (var r in rl.list)
                {
                    r.material.color = item.Value;
                }
                frozenColors.Remove(item.Key);
                break;
            }
        }
        foreach (var item in frozenAnimators)
        {
            if ((item.Key != null) && (item.Key.instanceID == obj.instanceID))
            {
                BaseSingleton<PlayerController>.Instance.CreepReset(item.Key.instanceID);
                item.Key.IsStop = false;
                item.Key.status = CreepStatus.None;
                item.Key.uAnimation.animator =
                    item.Key.transform.RecursiveSearch("Mode").GetChild(0).gameObject.AddComponent<Animator>();
                item.Key.uAnimation.animator.runtimeAnimatorController = item.Value;
                frozenAnimators.Remove(item.Key);
                
                break;
            }
        }
    }

    /// <summary>
    /// Shows either the stock count or the Add button, depending on whether the saved count for the
    /// ID in the name is above zero. It also rebinds the Add button to OnClickAdd on each call.
    /// </summary>
    private void SetCount(Transform t)
    {
        Text countText = t.FindChild("Count").GetComponent<Text>();
        GameObject goObj = t.FindChild("Add").gameObject;
        UIEventListenerForUGUI.Get(goObj).onClick = OnClickAdd;
        SaveDataManager.ItemData data = SaveDataManager.Instance.GetItemData(uint.Parse(t.name));
        bool enough = data != null && data.itemCount > 0;
        goObj.SetActive(!enough);
        countText.gameObject.SetActive(enough);
        if (enough)
        {
            countText.text = data.itemCount.ToString();
        }
    }

    public void RefreshPropCount()
    {
        foreach (Transform item in grid)
        {
            SetCount(item);
        }
    }

    /// <summary>
    /// go is an Add button, so its parent's name is the prop ID. Pauses the game and opens the
    /// Package UI for the item linked through the prop's shop entry. The game resumes on OK, after
    /// recounting every button and counting a purchase, or on close.
    /// </summary>
    void OnClickAdd(GameObject go)
    {
        LocalModel.Instance.PauseGame();
        uint id = uint.Parse(go.transform.parent.name);
        PropDefine def = PropConfigHelper.Instance.Get(id);
        uint shopId = def.LinkShopID;
        ShopDefine shopDef = ShopConfigHelper.Instance.Get(shopId);
        UIManager.Instance.OpenUI("Package", new object[] { shopDef.LinkID }, false, true);
        PackageController pc = UIManager.Instance.GetCurrentUI().GetComponent<PackageController>();
        pc.OkCall = () =>
        {
            foreach (Transform item in grid)
            {
                SetCount(item);
            }

            TaskController.SaveAddCount(SaveDataManager.MissionCategory.BuyItemCount);

            LocalModel.Instance.RecoveryGame();
        };
        pc.CloseCall = () =>
        {
            LocalModel.Instance.RecoveryGame();
        };
    }

    /// <summary>
    /// Saves an ItemData of -1 for the prop, adds one to the item-use task count and refreshes that
    /// button's count.
    /// </summary>
    void SaveData(Transform t, PropDefine def)
    {
        SaveDataManager.Instance.SaveItemData(
            new SaveDataManager.ItemData(def.ID, -1));
        TaskController.SaveAddCount(SaveDataManager.MissionCategory.UseItemCount);
        SetCount(t);
    }


    /// <summary>
    /// Holds a count, value and icon name in private fields with no accessors.
    /// </summary>
    public class PropData
    {
        int count;
        float value;
        string iconName;

        public PropData(int count, float value, string iconName)
        {
            this.count = count;
            this.value = value;
            this.iconName = iconName;
        }
    }
}
