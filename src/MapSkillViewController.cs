/*
 * Builds the map skill screen: one cell per map skill definition in a grid, a staggered entrance
 * animation, and red badges for skills the player can afford to buy or upgrade. Start places the
 * grid, then InitPlay fills and shows the cells, preselects the current skill and starts the
 * PlayAnim coroutine, which calls CheckSkill once every move has been started. The back button
 * closes the UI, and after the guide has finished Start also hands package types from the SDK
 * manager to LocalModel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MapSkillViewController : MonoBehaviour {
    public List<Transform> buttonAnim = new List<Transform>();
    public Sprite[] icons;
    Transform grid;
    GameObject back;
    [HideInInspector]
    public GameObject currentSelect;
    void Awake()
    {
        grid = transform.FindChild("Grid");
        back = UITools.RecursiveSearch(transform, "Back").gameObject;
    }
    void Start () {
        LocalModel.Instance.SetUIToScreen(grid, -50, 0, 0);
        
        InitPlay(() => { CheckSkill(); });
        UIEventListenerForUGUI.Get(back).onClick = (GameObject go) =>
          {              
             BaseSingleton<UIManager>.Instance.CloseUI();
          };
        if (LocalModel.Instance.guideState == GuideState.Finished)
        {
            // A zero D1 value gives None and any other value gives MapSkill, while D2 is cast
            // straight to the package enum.
            LocalModel.EPackageType mapSkill = BaseSingleton<SDKManager>.Instance.getAuditPackageD1 == 0 ? LocalModel.EPackageType.None : LocalModel.EPackageType.MapSkill;
            LocalModel.EPackageType audit = (LocalModel.EPackageType)BaseSingleton<SDKManager>.Instance.getAuditPackageD2;
            LocalModel.Instance.SDKPackage(mapSkill, audit, LocalModel.EPackageType.None, null, LocalModel.EPackageType.None);
        }
    }
    void InitPlay(System.Action initOver)
    {
        for (int i = 0; i < BaseSingleton<MainUIController>.Instance.MapSkillDefList.Count; i++)
        {
            Transform btn = UITools.GetChildInstantiate(i, grid);
            btn.name = BaseSingleton<MainUIController>.Instance.MapSkillDefList[i].ID.ToString();
            UITools.AddChild(btn.gameObject, grid, 1);
        }
        int x = 0;
        // x walks the definition list in step with the grid's children, so the cell at child
        // position n shows definition n; this holds only while the children stay in list order.
        foreach (Transform child in grid)
        {
            child.gameObject.SetActive(true);
            child.GetComponent<MapSkillCell>().Show(BaseSingleton<MainUIController>.Instance.MapSkillDefList[x]);
            if (BaseSingleton<MainUIController>.Instance.SelectMapSkill.ID.ToString() == child.name)
            {
                SelectSkill(child.GetComponent<MapSkillCell>());
            }
            x++;
        }
        StartCoroutine(PlayAnim(initOver));
    }
    IEnumerator PlayAnim(System.Action initOver)
    {
        yield return new WaitForSeconds(0.01f);
        var navigation = UITools.RecursiveSearch(transform, "Navigation").transform;
        navigation.DOLocalMoveY(navigation.localPosition.y - 67, 0.5f);
        // After a fixed update the layout group is switched off so it no longer sets child
        // positions; each child's laid-out position is kept as its tween target before it is moved
        // down to y -1100.
        yield return new WaitForFixedUpdate();
        var group = grid.GetComponent<UnityEngine.UI.GridLayoutGroup>();
        group.enabled = false;
        var targets = new List<Vector2>();
        foreach (Transform child in grid)
        {
            var rect = child.GetComponent<RectTransform>();
            var target = rect.anchoredPosition;
            targets.Add(target);
            var pos = rect.anchoredPosition;
            pos.y = -1100;
            child.GetComponent<RectTransform>().anchoredPosition = pos;
        }
        foreach (var item in buttonAnim)
        {
            if (item != null)
            {
                item.localScale = Vector3.zero;
            }
        }
        var time = 0.4f;
        var btnTime = 0.3f;

        int index1 = 0;
        for (int i = 0; i < grid.childCount; i++)
        {
            var rect = grid.GetChild(i).GetComponent<RectTransform>();
            // index1 is shared by all OnComplete callbacks, so each finished move scales up the
            // next buttonAnim entry in completion order. With 0.4 s moves started 0.2 s apart, at
            // 0, 0.2, 0.4 s and so on, the moves overlap.
            rect.DOAnchorPos(targets[i], time)
                .SetEase(Ease.OutBack)
                .OnComplete(() =>
                {
                            buttonAnim[index1]
                                   .DOScale(1, btnTime)
                                  .SetEase(Ease.OutBack);

                            index1++;
                        });
            
            yield return new WaitForSeconds(time / 2);
        }
        // initOver runs right after the last wait, while the last move and the button scaling it
        // triggers may still be running.
        if (initOver != null)
            initOver();
    }
    public Sprite GetSprite(string iconName)
    {
        // Returns the first sprite whose name matches, or null when none does.
        foreach (var item in icons)
        {
            if (item.name == iconName)
            {
                return item;
            }
        }
        return null;
    }
    void SelectSkill(MapSkillCell skill)
    {
        skill.OnClickSkill(skill.gameObject);
    }
    public void CheckSkill()
    {
        foreach (var item in BaseSingleton<MainUIController>.Instance.MapSkillDefList)
        {
            var button = UITools.RecursiveSearch(grid, item.ID.ToString());
            var buy = UITools.RecursiveSearch(button.transform, "buyRed").gameObject;
            var up = UITools.RecursiveSearch(button.transform, "upRed").gameObject;
            buy.SetActive(false);
            up.SetActive(false);
            if (BaseSingleton<SaveDataManager>.Instance.GetMapSkillData(item.ID) != null)
            {
                var mapSkillData = BaseSingleton<SaveDataManager>.Instance.GetMapSkillData(item.ID);
                // The level is the skill ID with its first digit dropped; for an ID of 1203 the
                // substring is "203", giving level 203.
                var nowLevel = int.Parse(mapSkillData.SkillID.ToString().Substring(1));
                var lastLevel = SkillConfigHelper.Instance.GetMax(item.Sort);
                var maxLevel = int.Parse(lastLevel.ID.ToString().Substring(1));
                if (nowLevel < maxLevel)
                {
                    // The upgrade cost comes from the config entry whose ID is one above the list
                    // definition's ID, and its Consume text is read as amount/type; for "500/1"
                    // the amount is 500 and the type is ConsumeType value 1.
                    var upDate = SkillConfigHelper.Instance.Get(item.ID + 1);
                    var consumeTemp = upDate.Consume.Split('/');
                    ConsumeType consume = (ConsumeType)(int.Parse(consumeTemp[1]));
                    if (consume == ConsumeType.Gold)
                    {
                        var money = BaseSingleton<SaveDataManager>.Instance.GetItemData(40001);
                        // The amount is parsed as float and truncated, so "99.9" needs 99; gold
                        // checks item 40001, diamond item 40002, and other consume types leave the
                        // badge off.
                        if (money.itemCount >= (int)float.Parse(consumeTemp[0]))
                        {
                            up.SetActive(true);
                        }
                    }
                    else if (consume == ConsumeType.Diamond)
                    {
                        var dimand = BaseSingleton<SaveDataManager>.Instance.GetItemData(40002);
                        if (dimand.itemCount >= (int)float.Parse(consumeTemp[0]))
                        {
                            up.SetActive(true);
                        }
                    }
                }
            }
            else
            {
                // Without save data for the skill, the definition's own cost decides the buy badge
                // instead of the upgrade badge.
                var consumeTemp = item.Consume.Split('/');
                ConsumeType consume = (ConsumeType)(int.Parse(consumeTemp[1]));
                if (consume == ConsumeType.Gold)
                {
                    var money = BaseSingleton<SaveDataManager>.Instance.GetItemData(40001);
                    if (money.itemCount >= (int)float.Parse(consumeTemp[0]))
                    {
                        buy.SetActive(true);
                    }
                }
                else if (consume == ConsumeType.Diamond)
                {
                    var dimand = BaseSingleton<SaveDataManager>.Instance.GetItemData(40002);
                    if (dimand.itemCount >= (int)float.Parse(consumeTemp[0]))
                    {
                        buy.SetActive(true);
                    }
                }
            }
        }

    }

	
}
