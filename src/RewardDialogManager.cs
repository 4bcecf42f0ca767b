/*
 * Shows a reward dialog from the arguments on its UIArgs component and lets the player claim the
 * reward. Start calls GetPackage to read the reward type, the state, and either a package id or an
 * item string. Show then sets the title, the claim button look and the state. It fills a paged
 * grid with four cells a page and a flat grid with one cell per reward. The paging dots follow the
 * scroll page through SetPoint. Claiming calls the static SavePackage and SaveData, which write
 * rewards to SaveDataManager. At most one of def and infor is ever set, and each method returns at
 * once on null or empty input, so only the set source stores anything.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using gamedef;
using DG.Tweening;

public class RewardDialogManager : MonoBehaviour
{
    private GameObject back;
    private Image title;
    /// <summary>
    /// grid holds pages of four cells each and gains one page per four entries; newGrid holds one
    /// cell per entry with no paging.
    /// </summary>
    private Transform grid, newGrid;
    /// <summary>
    /// Holds one dot per page of grid, with dot n standing for page n.
    /// </summary>
    private Transform point;
    private GameObject getReward;
    private GameObject hasGet;
    /// <summary>
    /// 0:六星宝箱,1:玩家签到，2：每日活动，3：宝箱，4每日任务，5：终身成就
    /// </summary>
    public List<Sprite> titleIcon;
    /// <summary>
    /// 0:有签到 1:无签到
    /// </summary>
    public List<Sprite> pointIcon;

    public List<Sprite> mechaIcon;

    /// <summary>
    /// def is set when the third UI argument is a package id, infor when it is an item string;
    /// GetPackage decides which.
    /// </summary>
    private PackageDefine def;
    public Action okCall,closeCall;
    private RewardType rewardType;
    private RewardState rewardState;
    private ScrollPage page;
    private string infor;
    /// <summary>
    /// The definition found most recently while parsing. InitItem and InitNewItem read the one that
    /// matches their ModelType, so it must be assigned just before those calls.
    /// </summary>
    private PropDefine prop;
    private ItemDefine item;
    private MechaDefine mecha;
    private ParticleSystem effect;
    /// <summary>
    /// 0：openBox，1:openOther
    /// </summary>
    public List<Sprite> btnIcon;
    private Image btnImage;
    private Transform body;
    private enum  ModelType {
        Prop,
        Item,
        Mecha,
    }
    /// <summary>
    /// GetTitleIcon picks a sprite from titleIcon by this enum's integer value. SetRewardType and
    /// Start group the values to choose the button sprite and the layout.
    /// </summary>
    public enum RewardType
    {
        GetStarReward,
        Sign,
        Activity,
        Box,
        DailyTask,
        Achievement,
    }

    /// <summary>
    /// Finds each part by its child name under this object.
    /// </summary>
    void Awake()
    {
        back = UITools.RecursiveSearch(transform, "Close").gameObject;
        body = UITools.RecursiveSearch(transform,"Body");
        title = UITools.RecursiveSearch(transform, "Title").GetComponent<Image>();
        grid = UITools.RecursiveSearch(transform, "Grid");
        point = UITools.RecursiveSearch(transform, "Point");
        getReward = UITools.RecursiveSearch(transform, "GetReward").gameObject;
        hasGet = UITools.RecursiveSearch(transform, "HasGet").gameObject;
        page = UITools.RecursiveSearch(transform, "Scroll View").GetComponent<ScrollPage>();
        effect = UITools.RecursiveSearch(transform, "eff_clickLibao").GetComponent<ParticleSystem>();
        btnImage = UITools.RecursiveSearch(getReward.transform, "Image").GetComponent<Image>();
        newGrid = UITools.RecursiveSearch(transform, "newGrid");

        // Set here, before Start builds any cell, because each cell's Awake reads it to find the
        // dialog's Tips object.
        instance = this;
    }
   
    void Start ()
	{
	    BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.OpenPackage);
	    // Close hides the dialog through UIManager and then runs closeCall, if one is set.
	    UIEventListenerForUGUI.Get(back).onClick = delegate(GameObject p)
	    {
	        BaseSingleton<UIManager>.Instance.CloseUI();
	        if (closeCall != null)
	            closeCall();
	    };

        UIEventListenerForUGUI.Get(getReward).onClick = delegate
        {
            SavePackage(def);
            SaveData(infor);

            //抛出事件 红点使用
            GlobalEvent.DispatchPackageBuySuccess();
            BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.GetReward);

            // After a claim, Body gives way to NewBody, and a tap on Bg only closes the dialog;
            // nothing is saved a second time there.
            transform.FindChild("Body").gameObject.SetActive(false);
            transform.FindChild("NewBody").gameObject.SetActive(true);
            UIEventListenerForUGUI.Get(transform.FindChild("Bg").gameObject).onClick = delegate(GameObject go)
            {
                BaseSingleton<UIManager>.Instance.CloseUI();
            };

            // okCall runs after the rewards are saved and the event has been sent.
            if (okCall != null)
                okCall();
        };
		// The arguments must be read before Show, which uses rewardType, rewardState, def and
		// infor.
		GetPackage();
	    // The toggle runs OnDisable and then OnEnable, so SetPoint is removed and added again and
	    // stays subscribed once.
	    gameObject.SetActive(false);
        gameObject.SetActive(true);
        Show(def);
        if (rewardType == RewardType.Box)
        {
            // For Box, Body shrinks to a fifth of its scale and then grows to scale 1 over 0.2 s;
            // for example, 1 goes to 0.2 and back to 1.
            body.localScale *= 0.2f;
            Tween tween =body.DOScale(1, 0.2f);
            tween.SetAutoKill(true);
        }

       

        // For these types the flat grid is shown at once and a tap on the background closes, and
        // claims when the reward can be got, so the claim button under Body is never reached.
        if (rewardType == RewardType.Achievement || rewardType == RewardType.DailyTask || rewardType == RewardType.Sign || rewardType == RewardType.Box)
        {
            body.gameObject.SetActive(false);
            transform.FindChild("NewBody").gameObject.SetActive(true);
            UIEventListenerForUGUI.Get(transform.FindChild("Bg").gameObject).onClick = delegate(GameObject go)
            {
                if (rewardState == RewardState.CanGet)
                {
                    SavePackage(def);
                    SaveData(infor);
                    BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.GetReward);
                    if (okCall != null)
                        okCall();
                }
                // The dialog closes in every state; only CanGet saves the reward first.
                BaseSingleton<UIManager>.Instance.CloseUI();
            };
        }
	}

    /// <summary>
    /// OnEnable and OnDisable pair up, so SetPoint is subscribed exactly once while the dialog is
    /// active.
    /// </summary>
    void OnEnable()
    {
        page.OnPageChanged += SetPoint;
    }

    void OnDisable()
    {
        page.OnPageChanged -= SetPoint;
    }

    /// <summary>
    /// Expects Args[0] to be a RewardType, Args[1] a RewardState, and Args[2] either a boxed uint
    /// package id or an item string. If anything in the try throws, such as the uint cast failing
    /// on a string, the catch reads Args[2] as a string and def stays null. Without a UIArgs
    /// component, none of these fields are set.
    /// </summary>
    private void GetPackage()
    {
        UIArgs uiArgs = GetComponent<UIArgs>();
        if (uiArgs != null)
        {
            try
            {
                rewardType = (RewardType) uiArgs.Args[0];
                rewardState = (RewardState) uiArgs.Args[1];
                uint id = (uint) uiArgs.Args[2];
                def = PackageConfigHelper.Instance.Get(id);
            }
            catch (Exception)
            {
                rewardType = (RewardType)uiArgs.Args[0];
                rewardState = (RewardState)uiArgs.Args[1];
                infor = (string)uiArgs.Args[2];
            }
            
        }
    }

    /// <summary>
    /// Waits 0.2 s of scaled game time, then plays the particle effect.
    /// </summary>
    IEnumerator PlayEffect()
    {
        yield return new WaitForSeconds(0.2f);
        effect.Play();
    }

    /// <summary>
    /// Type and state are applied before the cells are built. SetPoint(0) runs last so that the
    /// dots created during building exist and the first page is marked.
    /// </summary>
    private void Show(PackageDefine def)
    {
        SetRewardType(rewardType);
        SetRewardState(rewardState);
        if (def != null)
        {
            SetItemInfor(def);
        }
        else
        {
            SetItemInfor(infor);
            
        }
        SetPoint(0);
    }

    /// <summary>
    /// Item string form is "id/count" entries joined by '|'. For example, "7/3|9" gives id 7 with
    /// count "3" and id 9 with count "1". Each id is tried as a prop, then an item, then a mecha,
    /// and the first match wins; ids found in none are skipped. A cell's place comes from the
    /// entry's position i, and skipped entries still count toward i. A non-numeric id makes
    /// uint.Parse throw.
    /// </summary>
    private void SetItemInfor(string itemInfor)
    {
        int index = 0;
        string[] items = itemInfor.Split('|');
        for (int i = 0; i < items.Length; i++)
        {
            string[] item = items[i].Split('/');
            PropDefine prop = PropConfigHelper.Instance.Get(uint.Parse(item[0]));
            if (prop != null)
            {
                this.prop = prop;
                InitItem(ref index,i, item,ModelType.Prop);
                InitNewItem(i, item, ModelType.Prop);
            }
            else
            {
                ItemDefine itemDef = ItemConfigHelper.Instance.Get(uint.Parse(item[0]));
                if (itemDef != null)
                {
                    this.item = itemDef;
                    InitItem(ref index,i, item,ModelType.Item);
                    InitNewItem(i, item, ModelType.Item);
                }
                else
                {
                    MechaDefine mechaDef = MechaConfigHelper.Instance.Get(uint.Parse(item[0]));
                    if (mechaDef != null)
                    {
                        this.mecha = mechaDef;
                      InitItem(ref index,i,item,ModelType.Mecha);
                        InitNewItem(i, item, ModelType.Mecha);
                        // A single mecha reward replaces the flat grid with its big picture, taken
                        // from mechaIcon by its BigIcon name.
                        if (items.Length == 1)
                        {
                            newGrid.gameObject.SetActive(false);
                            GameObject mechaImage = UITools.RecursiveSearch(transform, "MechaImage").gameObject;
                            mechaImage.SetActive(true);
                            mechaImage.GetComponent<Image>().sprite = GetMechaIcon(this.mecha.BigIcon);
                          
                        }

                    }
                }
            }
        }
        // Each child of grid is a page, so the scroll is elastic only when there is more than one
        // page.
        if (grid.childCount > 1)
        {
            page.GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Elastic;
        }
        else
        {
            page.GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Clamped;
        }
    }

    /// <summary>
    /// Builds cell i of newGrid from whichever of prop, item or mecha matches model. The count is
    /// "1" when the entry has no count part. Mecha entries leave des empty.
    /// </summary>
    private void InitNewItem(int i,string[] data,ModelType model)
    {
        Transform childInstantiate = UITools.GetChildInstantiate(i, newGrid);
        UITools.AddChild(childInstantiate.gameObject, newGrid);

        string iconName = string.Empty;
        string itemName = string.Empty;
        string number = string.Empty;
        string des= string.Empty;

        if (data.Length <= 1)
            number = "1";
        else
            number = data[1];
        switch (model)
        {
            case ModelType.Prop:
                iconName = prop.IconName;
                itemName = prop.Name;
                des = prop.Desc;
                break;
            case ModelType.Item :
                iconName = item.Icon;
                itemName = item.Name;
                des = item.Desc;
                break;
            case ModelType.Mecha :
                 iconName = mecha.HeadIcon;
                itemName = mecha.Name;
                break;
        }

        childInstantiate.gameObject.SetActive(true);
        childInstantiate.GetComponent<RewardItemInfor>().Show(iconName,itemName,number,des);

    }
    /// <summary>
    /// Puts entry i into slot i % 4 of the page at index. A page holds 4 entries; when i is past
    /// the page, index moves on and a new page and a new page dot are added, and the content is
    /// widened by one cell. For example, 9 entries give 3 pages with 4, 4 and 1 entries.
    /// </summary>
    private void InitItem(ref int index,int i,string[] data,ModelType model)
    {
        Transform childTransform;
        // Entries arrive in order, so i / 4 exceeds index by at most one, and only when i is a
        // multiple of 4. For example, i = 4 moves index from 0 to 1.
        if (i / 4 > index)
        {
            index++;
            childTransform = UITools.GetChildInstantiate(index, grid);
            UITools.AddChild(childTransform.gameObject, grid);
            Transform pointTransform = UITools.GetChildInstantiate(index, point);
            UITools.AddChild(pointTransform.gameObject, point);

            // The content widens by one cell per added page. Turning the layout group off and on
            // makes it lay out again at the new size.
            Vector2 cellSize = grid.GetComponent<GridLayoutGroup>().cellSize;
            grid.GetComponent<RectTransform>().sizeDelta += new Vector2(cellSize.x, 0);
            grid.GetComponent<GridLayoutGroup>().enabled = false;
            grid.GetComponent<GridLayoutGroup>().enabled = true;
            // Slots in a new page start hidden and only filled ones are shown again, so a last
            // page with 1 entry shows 1 slot.
            for (int j = 0; j < childTransform.childCount; j++)
            {
                childTransform.GetChild(j).gameObject.SetActive(false);
            }
        }
        // Page 0 is never created here, so grid must already hold a first page before the first
        // call.
        childTransform = grid.GetChild(index);
        Transform childInstantiate = UITools.GetChildInstantiate(i % 4,childTransform);

        UITools.AddChild(childInstantiate.gameObject, childTransform);

        string iconName = string.Empty;
        string itemName = string.Empty;
        string number = string.Empty;
        string des = string.Empty;

        // An entry without a count part shows "1"; for example, "9" gives count "1".
        if (data.Length <= 1)
            number = "1";
        else
            number = data[1];
        switch (model)
        {
            case ModelType.Prop:
                iconName = prop.IconName;
                itemName = prop.Name;
                des = prop.Desc;
                break;
            case ModelType.Item:
                iconName = item.Icon;
                itemName = item.Name;
                des = item.Desc;
                break;
            case ModelType.Mecha:
                iconName = mecha.HeadIcon;
                itemName = mecha.Name;
                break;
        }

        childInstantiate.gameObject.SetActive(true);
        childInstantiate.GetComponent<RewardItemInfor>().Show(iconName,itemName, number,des);
    }

    /// <summary>
    /// Package form: each of LinkPropID, LinkItemID and LinkMechaID is "id=count/id=count…". All
    /// three share the running entry count and page index; ids missing from their config are
    /// skipped, as SavePackage skips them.
    /// </summary>
    private void SetItemInfor(PackageDefine def)
    {
        if (def == null) return;
        int index = 0;
        int count = 0;
        if (!string.IsNullOrEmpty(def.LinkPropID))
        {
            string[] propItems = def.LinkPropID.Split('/');
            for (int i = 0; i < propItems.Length; i++)
            {
                string[] propItem = propItems[i].Split('=');
                PropDefine prop = PropConfigHelper.Instance.Get(uint.Parse(propItem[0]));
                if (prop == null) continue;
                this.prop = prop;
                InitItem(ref index,count, propItem,ModelType.Prop);
                InitNewItem(count,propItem,ModelType.Prop);
                // count grows only for entries that are shown, so cells stay packed without gaps
                // across all three lists.
                count++;
            }
        }
        if (!string.IsNullOrEmpty(def.LinkItemID))
        {
            string[] itemItems = def.LinkItemID.Split('/');
            for (int i = 0; i < itemItems.Length; i++)
            {
                string[] itemItem = itemItems[i].Split('=');
                ItemDefine itemDef = ItemConfigHelper.Instance.Get(uint.Parse(itemItem[0]));
                if (itemDef == null) continue;
                this.item = itemDef;
                InitItem(ref index,count, itemItem,ModelType.Item);
                InitNewItem(count, itemItem, ModelType.Item);
                count++;
            }
        }
        if (!string.IsNullOrEmpty(def.LinkMechaID))
        {
            string[] mechaItems = def.LinkMechaID.Split('/');
            for (int i = 0; i < mechaItems.Length; i++)
            {
                string[] mechaItem = mechaItems[i].Split('=');
                MechaDefine mechaDef = MechaConfigHelper.Instance.Get(uint.Parse(mechaItems[i]));
                if (mechaDef == null) continue;
                this.mecha = mechaDef;
                InitItem(ref index,count, mechaItem,ModelType.Mecha);
                InitNewItem(count, mechaItem, ModelType.Mecha);
                count++;
            }
        }
        if (grid.childCount > 1)
        {
            page.GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Elastic;
        }
        else
        {
            page.GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Clamped;
        }
    }

    /// <summary>
    /// pageIndex is the zero-based current page. With zero or one page dot, the first dot is hidden and
    /// the method returns, so the dots show only when there are several pages.
    /// </summary>
    private void SetPoint(int pageIndex)
    {
        if (point.childCount <= 1)
        {
            foreach (Transform child in point)
            {
                child.gameObject.SetActive(false);
                return;
            }
        }
        foreach (Transform child in point)
        {
            child.gameObject.SetActive(true);
        }
        // The dot whose sibling index equals pageIndex gets pointIcon[0], and every other dot gets
        // pointIcon[1].
        foreach (Transform child in point)
        {
            if (child.GetSiblingIndex() == pageIndex)
            {
                child.GetComponent<Image>().sprite = GetPointIcon(true);
                continue;
            }
            child.GetComponent<Image>().sprite = GetPointIcon(false);
        }
    }

    /// <summary>
    /// Starts the delayed effect for every state. CannotGet keeps Close and shows the claim button
    /// blackened, with raycasts off on it and its first child, so it cannot be pressed. CanGet
    /// hides Close, leaving the claim button as the way out of Body. Claimed shows the HasGet mark
    /// and hides the button. Any other state changes nothing apart from the effect.
    /// </summary>
    private void SetRewardState(RewardState rewardState)
    {
        StartCoroutine(PlayEffect());
        switch (rewardState)
        {
            case RewardState.CannotGet:
                back.SetActive(true);
                hasGet.SetActive(false);
                getReward.SetActive(true);
                getReward.GetComponent<Image>().color = Color.black;
                getReward.GetComponent<Image>().raycastTarget = false;
                getReward.transform.GetChild(0).GetComponent<Image>().color = Color.black;
                getReward.transform.GetChild(0).GetComponent<Image>().raycastTarget = false;
                return;
            case RewardState.CanGet:
                back.SetActive(false);
                hasGet.SetActive(false);
                getReward.SetActive(true);
                getReward.GetComponent<Image>().color = Color.white;
                getReward.GetComponent<Image>().raycastTarget = true;
                getReward.transform.GetChild(0).GetComponent<Image>().color = Color.white;
                getReward.transform.GetChild(0).GetComponent<Image>().raycastTarget = true;
                return;
            case RewardState.Claimed:
                back.SetActive(true);
                hasGet.SetActive(true);
                getReward.SetActive(false);
                return;
        }
    }

    /// <summary>
    /// The title can become null when titleIcon is too short. Box, Achievement and DailyTask use
    /// btnIcon[0]; the other types use btnIcon[1].
    /// </summary>
    private void SetRewardType(RewardType rewardType)
    {
        title.sprite = GetTitleIcon(rewardType);
        if (rewardType == RewardType.Box || rewardType == RewardType.Achievement || rewardType == RewardType.DailyTask)
        {
            btnImage.sprite = GetButtonSprite(true);
        }
        else
        {
            btnImage.sprite = GetButtonSprite(false);
        }
    }

    /// <summary>
    /// Stores rewards given in the item string form, without needing a dialog. Props and items go
    /// to SaveItemData with their count, or 1 when no count is given. A mecha is saved at its
    /// DefaultStar and any count is ignored. Ids found in no config are skipped, and a null or
    /// empty string stores nothing.
    /// </summary>
    public static void SaveData(string itemInfor)
    {
        if (string.IsNullOrEmpty(itemInfor)) return;
        string[] items = itemInfor.Split('|');
        for (int i = 0; i < items.Length; i++)
        {
            string[] item = items[i].Split('/');
            PropDefine prop = PropConfigHelper.Instance.Get(uint.Parse(item[0]));
            if (prop != null)
            {
                BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(uint.Parse(item[0]), int.Parse(item.Length > 1 ? item[1] : "1")));
            }
            else
            {
                ItemDefine itemDef = ItemConfigHelper.Instance.Get(uint.Parse(item[0]));
                if (itemDef != null)
                {
                    BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(uint.Parse(item[0]), int.Parse(item.Length > 1 ? item[1] : "1")));
                }
                else
                {
                    MechaDefine mechaDef = MechaConfigHelper.Instance.Get(uint.Parse(item[0]));
                    if (mechaDef != null)
                    {
                        BaseSingleton<SaveDataManager>.Instance.SaveMechaData(new SaveDataManager.MechaData(mechaDef.ID,mechaDef.DefaultStar));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stores a package's rewards. Prop and item entries are "id=count", with count 1 when absent.
    /// Each LinkMechaID entry is parsed whole as an id and saved at the mecha's DefaultStar.
    /// Entries whose id is found in no config are skipped.
    /// </summary>
    public static void SavePackage(PackageDefine def)
    {
        if (def == null) return;

        if (!string.IsNullOrEmpty(def.LinkPropID))
        {
            string[] propItems = def.LinkPropID.Split('/');
            for (int i = 0; i < propItems.Length; i++)
            {
                string[] propItem = propItems[i].Split('=');
                PropDefine prop = PropConfigHelper.Instance.Get(uint.Parse(propItem[0]));
                if (prop == null) continue;
                BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(uint.Parse(propItem[0]), int.Parse(propItem.Length > 1 ? propItem[1] : "1")));
            }
        }
        if (!string.IsNullOrEmpty(def.LinkItemID))
        {
            string[] itemItems = def.LinkItemID.Split('/');
            for (int i = 0; i < itemItems.Length; i++)
            {
                string[] itemItem = itemItems[i].Split('=');
                ItemDefine itemDef = ItemConfigHelper.Instance.Get(uint.Parse(itemItem[0]));
                if (itemDef == null) continue;
                BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(uint.Parse(itemItem[0]), int.Parse(itemItem.Length > 1 ? itemItem[1] : "1")));
            }
        }
        if (!string.IsNullOrEmpty(def.LinkMechaID))
        {
            string[] mechaItems = def.LinkMechaID.Split('/');
            for (int i = 0; i < mechaItems.Length; i++)
            {
                MechaDefine mechaDef = MechaConfigHelper.Instance.Get(uint.Parse(mechaItems[i]));
                if (mechaDef == null) continue;
                BaseSingleton<SaveDataManager>.Instance.SaveMechaData(new SaveDataManager.MechaData(mechaDef.ID,mechaDef.DefaultStar));
            }
        }
    }



    /// <summary>
    /// Returns null when the list is empty or too short; for example, Achievement (5) needs at
    /// least six sprites.
    /// </summary>
    private Sprite GetTitleIcon(RewardType rewardType)
    {
        if (titleIcon.Count>0)
        {
            if ((int)rewardType >=titleIcon.Count)
            {
                return null;
            }

            return titleIcon[(int)rewardType];
        }
        return null;
    }

    /// <summary>
    /// pointIcon must hold two sprites: index 0 for the current page and index 1 for all others.
    /// </summary>
    private Sprite GetPointIcon(bool isSelect)
    {
        if (isSelect)
        { 
            return pointIcon[0];
        }
        return pointIcon[1];
    }

    /// <summary>
    /// btnIcon must hold two sprites; true picks index 0 and false picks index 1.
    /// </summary>
    private Sprite GetButtonSprite(bool isBox)
    {
        if (isBox)
        {
            return btnIcon[0];
        }
        else
        {
            return btnIcon[1];
        }
    }

    /// <summary>
    /// Returns the first sprite whose name exactly equals the given name, or null when none does.
    /// </summary>
    private Sprite GetMechaIcon(string itemName)
    {
        foreach (Sprite sprite in mechaIcon)
        {
            if (sprite.name == itemName)
            {
                return sprite;
            }
        }
        return null;
    }

    /// <summary>
    /// Each dialog's Awake points this at itself.
    /// </summary>
    public static RewardDialogManager instance;
}
