/*
 * Shows a pausing tip panel for monsters in monsterList that SaveDataManager has not yet recorded,
 * and only in levelIN levels. ShowMonsterTips walks the list and starts ShowMonsterView for each
 * unseen monster, half a second apart. Show fills in the name and description, rebuilds the model
 * under Model, starts a looping hand hint and pauses the game. A press on the panel hides it,
 * resumes the game, and adds one button per monster id under MonsterTipsBtn whose click calls Show
 * again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using gamedef;

public class MonsterAddTips : MonoBehaviour ,IPointerDownHandler {
    private Text monName;
    private Text desc;
    private Transform model;
    private string currentMonster;
    private Transform hand;
    /// <summary>
    /// Resting hand position, cached in Awake after FindUI; Show resets the hand to it before each
    /// tween so the offsets don't pile up.
    /// </summary>
    private Vector3 pos;
    private bool overGame = false;
    private GameObject btn;
    private Tween handTween;
    public List<string> monsterList = new List<string>();

    private void Awake()
    {
        FindUI();
        pos = hand.localPosition;
    }

    private void FindUI()
    {
        monName = UITools.RecursiveSearch(transform, "MonsterName").GetComponent<Text>();
        desc = UITools.RecursiveSearch(transform, "Desc").GetComponent<Text>();
        model = UITools.RecursiveSearch(transform, "Model");
        hand = UITools.RecursiveSearch(transform, "Hand");
        btn = UITools.RecursiveSearch(transform.parent, "MonsterTipsBtn").gameObject;
    }

    public IEnumerator ShowMonsterTips()
    {
        // Awake has not run if the panel was never active, so the lookups are made here.
        if(monName == null)
        {
            FindUI();
        }

        if(LocalModel.Instance.levelType != LocalModel.LevelType.levelIN)
        {
            yield break;
        }
        
        for(int i=0; i< monsterList.Count; i++)
        {
            if(!BaseSingleton<SaveDataManager>.Instance.CheckMonster(monsterList[i]))
            {
                gameObject.SetActive(true);
                StartCoroutine(ShowMonsterView(monsterList[i]));
                yield return new WaitForSeconds(0.5f);
            }
        }
    }

    IEnumerator ShowMonsterView(string monsterName)
    {
        // The monster name must be a numeric config id, since uint.Parse throws otherwise; ids
        // with no config entry are skipped.
        MonsterDefine def = MonsterConfigHelper.Instance.Get(uint.Parse(monsterName));
        if(def == null)
        {
            yield break;
        }
        Show(monsterName);
        yield return new WaitForSeconds(0.2f);
    }

    private void Show(string monsterName)
    {
        MonsterDefine def = MonsterConfigHelper.Instance.Get(uint.Parse(monsterName));
        if (def == null)
        {
            return;
        }
        this.gameObject.SetActive(true);
        currentMonster = monsterName;
        monName.text = def.Name;
        desc.text = def.Desc;

        LocalModel.Instance.ClearBattleView();
        if (model.childCount > 0)
        {
            // Unity defers Destroy to the end of the frame, so childCount stays the same while
            // this loop runs.
            for (int i = 0; i < model.childCount; i++)
            {
                GameObject.Destroy(model.GetChild(i).gameObject);
            }
        }
        
        GameObject go = GameObjectPool.CreateObject("Monster", def.ResName, "Creep");
        UITools.AddChild(go, model, 250);
        // Position is read as "x,y,z", so "0,-50,0" places the model at (0, -50, 0).
        string[] pos = def.Position.Split(',');
        go.transform.localPosition = new Vector3(float.Parse(pos[0]), float.Parse(pos[1]), float.Parse(pos[2]));
        if (monsterName == "9001" || monsterName == "9002" || monsterName == "9003" || monsterName == "9004")
        {
            go.transform.localScale = Vector3.one * 100;
        }
        
        if(monsterName == "9901" || monsterName == "9902" || monsterName == "9903")
        {
            go.transform.localScale = Vector3.one * 100;
        }

        go.transform.localRotation = Quaternion.AngleAxis(180, Vector3.up);
        hand.localPosition = this.pos;
        // Moves the hand 12 left and 12 up over 0.5 s and back, forever, on unscaled time so it
        // keeps moving while the game is paused.
        handTween = hand.DOLocalMove(hand.transform.localPosition + new Vector3(-12, 12, 0), 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear).SetUpdate(true);

        LocalModel.Instance.PauseGame();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        this.gameObject.SetActive(false);
        LocalModel.Instance.RecoveryGame();
        LocalModel.Instance.ResetView();
        btn.SetActive(true);
        handTween.Kill();

        // Buttons are named by monster id, so each monster gets only one button.
        for (int i=0; i<btn.transform.childCount; i++)
        {
            if(btn.transform.GetChild(i).gameObject.name == currentMonster)
            {
                return;
            }
        }

        Transform trans = UITools.GetChildInstantiate(GetUseItem(btn.transform), btn.transform);
        trans.gameObject.SetActive(true);
        trans.gameObject.name = currentMonster;
        UITools.AddChild(trans.gameObject, btn.transform);
        trans.gameObject.AddComponent<ButtonScale>();
        // The click reads the button's name, so it reopens the tip for that monster.
        UIEventListenerForUGUI.Get(trans.gameObject).onClick = delegate (GameObject p) {
            Show(trans.gameObject.name);
        };
    }

    /// <summary>
    /// Counts only active children, so three children with one inactive gives 2.
    /// </summary>
    private int GetUseItem(Transform trans)
    {
        int num = 0;
        for(int i=0; i<trans.childCount; i++)
        {
            if(trans.GetChild(i).gameObject.activeSelf)
            {
                num++;
            }
        }

        return num;
    }
}
