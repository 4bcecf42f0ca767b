/*
 * Draws one category row on the tower screen; the row's GameObject name is its category number and
 * feeds every save and config lookup. ShowTower wires click handlers on the six level slots and
 * redraws each slot from saved TowerData as locked, maxed or upgradable. It also starts a looping
 * hint on slots whose next upgrade the player can pay for. Clicking a slot opens the controller's
 * upgrade window with the saved tower's definition, or with the first level's definition when
 * nothing is saved. InitModel places a copy of the category's cached model under the Model node.
 */
using gamedef;
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TowerDetails : MonoBehaviour
{
    private Image bg;
    private Transform towerName;
    private Transform oneLevel;
    private Transform twoLevel;
    private Transform threeLevel;
    private Transform fourLevel;
    private Transform fiveLevel;
    private Transform sixLevel;

    private Transform levelUp;
    private Transform model;

    private Dictionary<int, Transform> dic = new Dictionary<int, Transform>();
    // The looping hint tween of each slot, started once and kept across redraws.
    private Dictionary<int, Tween> redTween = new Dictionary<int, Tween>();

    void Awake()
    {
        bg = UITools.RecursiveSearch(transform, "BG").GetComponent<Image>();
        model = UITools.RecursiveSearch(transform, "Model");
        levelUp = UITools.RecursiveSearch(transform, "LevelUp");
        towerName = UITools.RecursiveSearch(transform, "TowerName");
    }

    //主要是注册代码和引用层级结构下的信息
    void Init()
    {

        // Runs on every ShowTower. Assigning clickCall replaces any earlier handler, so repeated
        // redraws do not stack handlers.
        for (int i = 0; i < levelUp.childCount; i++)
        {
            InitBtnCall(levelUp.GetChild(i));
        }
    }

    private void InitBtnCall(Transform item)
    {
        GameObject tower = UITools.RecursiveSearch(item, "Button").gameObject;
        PointerEvent.Get(tower).clickCall = (GameObject p) =>
        {
             // The sibling index is read at click time, giving a slot from 0 to 5.
             OnClickUpLevel(item.transform.GetSiblingIndex());
        };
    }

    private void OnClickUpLevel(int index)
    {
        TowerDefine def = null;
        // Saved towers are keyed by category*10 + slot+1, so row "2", slot 3 gives 24.
        SaveDataManager.TowerData td = SaveDataManager.Instance.GetTowerData(int.Parse(gameObject.name) * 10 + index + 1);
        // With nothing saved, the definition ID is category*100000 + (slot+1)*100 + 1, so row "2",
        // slot 3 gives 200401.
        if (td == null)
        {
            //显示活着已购买的塔防最低的等级信息
            def = TowerConfigHelper.Instance.Get(uint.Parse(gameObject.name) * 100000 + (uint)((index + 1) * 100) + 1);
        }
        else
        {
            def = TowerConfigHelper.Instance.Get(td.towerID);
        }
        // The window is activated before ShowUpLevelWindow fills it.
        TowerController.Instance.window.gameObject.SetActive(true);
        TowerController.Instance.window.ShowUpLevelWindow(def);
        AudioManager.Instance.PlaySound(AudioManager.Type.OpenTowerWindow);
    }

    public void ShowTower()
    {
        Init();
        // levelUp needs at least six children, one per slot.
        for (int i = 0; i < 6; i++)
        {
            InitTowerState(i);
        }
        InitTowerTotal();
    }

    /// <summary>
    /// 初始化塔防Model
    /// </summary>
    public void InitModel()
    {
        TowerDefine def = TowerConfigHelper.Instance.GetLowTower(int.Parse(gameObject.name));
        GameObject towerModel = TowerController.Instance.ShowModel(def.Name);
        UITools.AddChild(towerModel, model, 300);
        // The model is turned 180 degrees about the vertical axis.
        towerModel.transform.localRotation = Quaternion.AngleAxis(180, Vector3.up);
    }

    /// <summary>
    /// 初始化最上层的塔的级别和图标
    /// </summary>
    void InitTowerTotal()
    {
        TowerDefine def = TowerConfigHelper.Instance.GetLowTower(int.Parse(gameObject.name));
        Image color = towerName.GetComponent<Image>();
        Image icon = towerName.GetChild(0).GetComponent<Image>();
        icon.sprite = TowerController.Instance.GetSprite(def.NameIcon);
        // The background, the name frame and the name icon are all reset to full white.
        bg.color = Color.white;
        color.color = Color.white;
        icon.color = Color.white;
    }

    /// <summary>
    /// 初始化小分类
    /// </summary>
    /// <param name="index"></param>
    void InitTowerState(int index)
    {
        // All six slots show the head icon of the category's lowest tower; the slot key uses the
        // same scheme as OnClickUpLevel.
        TowerDefine def = TowerConfigHelper.Instance.GetLowTower(int.Parse(gameObject.name));
        Image color = UITools.RecursiveSearch(levelUp.GetChild(index), "Image").GetComponent<Image>();
        Image icon = UITools.RecursiveSearch(levelUp.GetChild(index), "HeadIcon").GetComponent<Image>();
        Text level = UITools.RecursiveSearch(levelUp.GetChild(index), "Level").GetComponent<Text>();
        Transform red = UITools.RecursiveSearch(levelUp.GetChild(index), "CanUp");
        icon.sprite = TowerController.Instance.GetSprite(def.HeadIcon);
        Transform suo = UITools.RecursiveSearch(levelUp.GetChild(index), "Suo");
        GameObject max = UITools.RecursiveSearch(levelUp.GetChild(index), "Max").gameObject;
        GameObject dj = UITools.RecursiveSearch(levelUp.GetChild(index), "Dj").gameObject;
        SaveDataManager.TowerData td = SaveDataManager.Instance.GetTowerData(int.Parse(gameObject.name) * 10 + index + 1);
        // With no saved data the slot is drawn as locked: a black icon, level 0, Suo shown and the
        // hint hidden.
        if (td == null)
        {
            icon.color = Color.black;
            level.text = "0";
            red.gameObject.SetActive(false);
            suo.gameObject.SetActive(true);
            max.SetActive(false);
            dj.SetActive(true);
        }
        else
        {
            icon.color = Color.white;
            level.text = td.level.ToString();
            suo.gameObject.SetActive(false);
            TowerDefine tdTemp = TowerConfigHelper.Instance.Get(td.towerID);
            // A maxed slot shows Max and returns before any cost is checked.
            if (td.level >= tdTemp.MaxLevel)
            {
                max.SetActive(true);
                dj.SetActive(false);
                red.gameObject.SetActive(false);
                return;
            }
            else
            {
                max.SetActive(false);
                dj.SetActive(true);

                // cost[0] is the price and cost[1] is the ConsumeType value.
                string[] cost = tdTemp.Cost.Split('/');
                //判断能否升级
                if (CanAffard((ConsumeType)(int.Parse(cost[1])), int.Parse(cost[0])))
                {
                    red.gameObject.SetActive(true);
                    // A slot's looping tween starts on its first affordable redraw only; SetUpdate(true)
                    // keeps it running when the time scale is 0.
                    if (!redTween.ContainsKey(index))
                    {
                        Tween tw = red.DOLocalMoveY(0.1f, 1).SetLoops(-1, LoopType.Restart);
                        tw.SetUpdate(true);
                        redTween[index] = tw;
                    }
                }
                else
                {
                    // Hiding the hint keeps its tween in redTween, so the tween is not started
                    // again when the slot later becomes affordable.
                    red.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 是否可以支付升级消耗
    /// </summary>
    /// <param name="consume"></param>
    /// <param name="price"></param>
    /// <returns></returns>
    private bool CanAffard(ConsumeType consume, int price)
    {
        // Gold and Diamond compare the player's count of items 40001 and 40002 with the price;
        // RMB, Energy and any other type return false. HasTowerRed in TowerController applies the
        // same check.
        bool canAffard = false;
        switch (consume)
        {
            case ConsumeType.Gold:
                SaveDataManager.ItemData hasGold = SaveDataManager.Instance.GetItemData(40001u);
                if (hasGold.itemCount >= price)
                {
                    canAffard = true;
                }
                break;
            case ConsumeType.Diamond:
                SaveDataManager.ItemData hasDiamond = SaveDataManager.Instance.GetItemData(40002u);
                if (hasDiamond.itemCount >= price)
                {
                    canAffard = true;
                }
                break;
            case ConsumeType.RMB:

                break;
            case ConsumeType.Energy:

                break;
        }
        return canAffard;
    }
}
