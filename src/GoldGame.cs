/*
 * Sets up and starts the gold level. Awake switches the level type to GoldLevel, but only if the
 * scene has a PlayerContainer; otherwise it restores the previous type. Start then runs the
 * loading sequence, which activates one player slot for each non-zero mecha ID, fills PlayerList
 * to match the slots, and builds and orders the HUD portraits. The game itself begins only on the
 * GoldLevelStartGame event, which shows the battle UI and spawns the first wave a second later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using TDTK;

public class GoldGame : MonoBehaviour {

    private Transform playList;

    void Awake()
    {
        // The previous type is kept so that it can be restored when this scene has no
        // PlayerContainer; Start then sees that type and skips gold mode.
        LocalModel.LevelType lastLevelType = LocalModel.Instance.levelType;
        LocalModel.Instance.levelType = LocalModel.LevelType.GoldLevel;
        playList = UITools.RecursiveSearch(transform.root, "PlayerContainer");
        if (playList == null)
        {
            LocalModel.Instance.levelType = lastLevelType;
            return;
        }
        foreach (Transform t in playList)
        {
            t.gameObject.SetActive(false);
        }

        Debug.LogError("金币关卡模式");
        uint[] mechas = LocalModel.Instance.MechaArray;
        // The last entry becomes the initial selection; an empty array leaves the selection as it
        // was.
        if (mechas.Length > 0)
            LocalModel.Instance.SelectMechaID = mechas[mechas.Length - 1];
    }
    void Start()
    {
        if(LocalModel.Instance.levelType == LocalModel.LevelType.GoldLevel)
            StartCoroutine(InitGoldLevelMode());
    }

    void OnEnable()
    {
        GlobalEvent.GoldLevelStartGame += GoldLevelStartGame;
    }

    void OnDisable()
    {
        GlobalEvent.GoldLevelStartGame -= GoldLevelStartGame;
    }

    private void GoldLevelStartGame()
    {
        UITools.RecursiveSearch(transform, "CanvasMain").FindChild("AllUI").gameObject.SetActive(true);

        foreach (Transform item in BaseSingleton<BattleUIHUD>.Instance.mechaDie.transform.parent)
        {
            item.gameObject.SetActive(true);
        }

        StartCoroutine(PlayGame());
    }

    IEnumerator PlayGame()
    {
        yield return new WaitForSeconds(1);
        SpawnManager.Spawn();
        
    }

    private IEnumerator InitGoldLevelMode()
    {
        UIMainControl.Instance.enabled = false;
        Camera.main.transform.FindChild("Mask").gameObject.SetActive(true);
        UITools.RecursiveSearch(transform, "CanvasMain").FindChild("AllUI").gameObject.SetActive(false);
        UITools.RecursiveSearch(transform, "CanvasMain").FindChild("FunctionUI").gameObject.SetActive(false);
        UITools.RecursiveSearch(transform, "MechaLoading").gameObject.SetActive(true);
        LocalModel localMode = LocalModel.Instance;
        localMode.PlayerList.Clear();
        // Slots are matched to mecha IDs by position, so the counts must be equal; if they differ,
        // the loading screen stays up and nothing is created.
        if (playList.childCount != localMode.MechaArray.Length)
        {
            Debug.LogError(string.Format("战斗里面PlayerContainer数量={0}//LocalMode传入数量={1}", playList.childCount, localMode.MechaArray.Length));
            yield break;
        }

        //预创建机甲
        for (int i = 0; i < localMode.MechaArray.Length; i++)
        {
            if (localMode.MechaArray[i] != 0)
            {
                // SelectMechaID is updated before the slot is activated, and each slot gets the ID
                // of its own array entry.
                localMode.SelectMechaID = localMode.MechaArray[i];

                playList.GetChild(i).gameObject.SetActive(true);
                PlayerController p = playList.GetChild(i).GetComponent<PlayerController>();
                localMode.PlayerList.Add(p);
                // The 0.5 s and 0.3 s waits stagger the entrance of each mecha: first the effect,
                // then the model, then the sound.
                yield return new WaitForSeconds(0.5f);
                p.resurrectionEffect.Play();
                yield return new WaitForSeconds(0.3f);
                p.mode.GetChild(0).gameObject.SetActive(true);
                BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.HeroComing);
            }
            else
            {
                // A null placeholder keeps each PlayerList index equal to its slot index, so empty
                // slots do not shift later entries.
                localMode.PlayerList.Add(null);
            }

            yield return new WaitForFixedUpdate();
        }
       
        Debug.LogError("Mecha Initialization!!");
       
        yield return new WaitForSeconds(0.7f);
        Camera.main.transform.FindChild("Mask").gameObject.SetActive(false);
        UIMainControl.Instance.enabled = true;
        UITools.RecursiveSearch(transform, "MechaLoading").gameObject.SetActive(false);
        UITools.RecursiveSearch(transform, "CanvasMain").FindChild("FunctionUI").gameObject.SetActive(true);
        InitUIObject();
      
        UITools.RecursiveSearch(transform, "GoldTimer").gameObject.SetActive(true);
    }

    private void InitUIObject()
    {
        //关闭不需要的显示
        BaseSingleton<BattleUIHUD>.Instance.nextWave.SetActive(false);
        UITools.RecursiveSearch(UIHUD.GetInstance().transform, "Wave").gameObject.SetActive(false);
        UITools.RecursiveSearch(UIHUD.GetInstance().transform, "KillCount").gameObject.SetActive(true);
        Transform parentTemp = BaseSingleton<PlayerController>.Instance.transform.parent.transform;

        //将机甲头像按照实例生成的显示上去
        int index = 0;
        for (int i = 0; i < LocalModel.Instance.MechaArray.Length; i++)
        {
            if (LocalModel.Instance.MechaArray[i] != 0)
            {
                // Portraits are numbered by index, which counts only occupied slots, while the
                // player lookup below uses the slot number i.
                Transform t = UITools.GetChildInstantiate(index, BaseSingleton<BattleUIHUD>.Instance.mechaDie.transform.parent);
                UITools.AddChild(t.gameObject, BaseSingleton<BattleUIHUD>.Instance.mechaDie.transform.parent, 1);
                t.GetComponent<BattleMechaHead>().mechaDef = MechaConfigHelper.Instance.Get(LocalModel.Instance.MechaArray[i]);
              

                // The player container's children follow the slots, so slot i holds this
                // portrait's player wherever the empty slots are. The portrait is still hidden
                // with AllUI here, so its health bar is looked up among inactive children too.
                parentTemp.GetChild(i).GetComponent<PlayerController>().headSlider = t.gameObject.GetComponentInChildren<Slider>(true);
                index++;
            }
        }
        // The portraits are listed before any moves: moving a child while walking the parent's
        // children by index would skip one and visit another twice.
        foreach (Transform t in BaseSingleton<BattleUIHUD>.Instance.mechaDie.transform.parent.Cast<Transform>().ToList())
        {
            BattleMechaHead b = t.GetComponent<BattleMechaHead>();
            int i = 0;
            foreach(PlayerController p in LocalModel.Instance.PlayerList)
            {
                if (p != null)
                {
                    if (b.mechaDef.ID == p.data.def.ID)
                    {
                        // The last character of the player's name is read as the portrait's
                        // position: a player named "Player2" moves its portrait to index 2. The
                        // name must end in a digit, and the first matching ID wins.
                        t.SetSiblingIndex(int.Parse(p.name.Substring(p.name.Length - 1)));
                        break;
                    }
                }
                i++;
            }
        }
    }
}
