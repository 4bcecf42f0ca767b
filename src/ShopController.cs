/*
 * Runs the shop screen. On start it slides its panels in, wires the bottom tab buttons and shows
 * the third tab. It then fills a grid with one ShopItem per shop definition of the selected tab,
 * loading those definitions by ID range and caching them per tab. A separate limited-time package
 * rotates through an ID list read from game config. Its remaining time is restored from save data
 * in Start, counted down each frame in Update, and written back with the current clock in
 * OnDisable. ShopItem instances call back into GetSprite for their icons, and the SaveData
 * overloads turn package contents into saved props, items and mechas.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using gamedef;
using System;

public class ShopController : BaseSingleton<ShopController>
{
    private Transform bottom;

    private Transform grid;

    private ScrollRect scroll;

    private GameObject back;

    private Transform limitPackage;

    private Image limitIcon;

    private Text limitTime;

    private Image limitPriceIcon;

    private Text limitPrice;

    /// <summary>
    /// Set by CheckLimitPackage during Start and then changed by its callbacks and by Update;
    /// shopID and remainTime together decide which limited package is shown and for how long.
    /// </summary>
    private SaveDataManager.ShopLimitData limitData;

    /// <summary>
    /// GetSprite searches this array by sprite name; tab, shop, currency and limited-package icons
    /// must exist here under the exact names the code builds, or the lookup yields null.
    /// </summary>
    public Sprite[] icons;

    /// <summary>
    /// Remembers the highlighted tab button and the TabType parsed from its name, so the previous
    /// tab can be reset before the next one is highlighted.
    /// </summary>
    public class CurrentSelect
    {
        private GameObject selectTab;

        private TabType selectTabType;

        public GameObject SelectTab
        {
            get { return selectTab; }

            set { selectTab = value; }
        }

        public TabType SelectTabType
        {
            get { return selectTabType; }

            set { selectTabType = value; }
        }
    }

    /// <summary>
    /// Ordinals matter: GetShopDefine builds each tab's first config ID from ordinal + 1, and
    /// ShopItem casts ShopDefine.ShopType to this enum, so members must not be reordered; tab
    /// button names must also start with these member names.
    /// </summary>
    public enum TabType
    {
        Gold,

        Energy,

        Prop,

        Recharge,

        Package,

        Item,
    }

    private CurrentSelect Select;

    /// <summary>
    /// Filled lazily by GetShopDefine; SetViewInfo sorts these cached lists in place each time a
    /// tab is shown.
    /// </summary>
    private Dictionary<TabType, List<ShopDefine>> shopDefineDic = new Dictionary<TabType, List<ShopDefine>>();

    /// <summary>
    /// Orders definitions ascending by ShopSort.
    /// </summary>
    private class ShopCompare : IComparer<ShopDefine>
    {
        public int Compare(ShopDefine x, ShopDefine y)
        {
            return x.ShopSort - y.ShopSort;
        }
    }

    void Awake()
    {
        base.Awake();
        bottom = transform.FindChild("Bottom");
        grid = UITools.RecursiveSearch(transform, "Content");
        scroll = UITools.RecursiveSearch(transform, "Scroll View").GetComponent<ScrollRect>();
        back = UITools.RecursiveSearch(transform, "Back").gameObject;

        limitPackage = UITools.RecursiveSearch(transform, "LimitTimePackage");
        limitIcon = UITools.RecursiveSearch(limitPackage, "Bg").GetComponent<Image>();
        limitTime = UITools.RecursiveSearch(limitPackage, "Time").GetComponent<Text>();
        limitPriceIcon = UITools.RecursiveSearch(limitPackage, "PriceIcon").GetComponent<Image>();
        limitPrice = UITools.RecursiveSearch(limitPackage, "Price").GetComponent<Text>();

        Select = new CurrentSelect();
    }

    void Start()
    {
        LocalModel.Instance.SetUIToScreen(scroll.transform, 0, 0, 0);
        LocalModel.Instance.SetUIToScreen(transform.FindChild("Right"), 0, 0, 0);

        StartAnimation();

        BaseSingleton<AudioManager>.Instance.PlayBackground(AudioManager.Type.bgShop, true);

        // Back restores the main background music before closing, undoing the shop music started
        // just above.
        UIEventListenerForUGUI.Get(back).onClick = (go) =>
        {
            BaseSingleton<AudioManager>.Instance.PlayBackground(AudioManager.Type.bgmain, true);
            BaseSingleton<UIManager>.Instance.CloseUI();
        };
        // Listeners are wired before the initial selection; index 2 picks the third child of
        // Bottom, and Select.SelectTab is still null so no earlier tab is reset.
        InitBottomButton();
        OnClickTag(bottom.GetChild(2).gameObject);

        // Runs before the icon click handler is attached, because that handler reads
        // limitData.shopID to open the matching package.
        CheckLimitPackage();
        UIEventListenerForUGUI.Get(limitIcon.gameObject).onClick = (p) =>
        {
            ShopDefine def = ShopConfigHelper.Instance.Get(limitData.shopID);
            BaseSingleton<UIManager>.Instance.OpenUI("Package", new object[] { def.LinkID });
        };

        // When the shop opens over these screens, their Plane child under the shared parent is
        // hidden.
        if (BaseSingleton<UIManager>.Instance.FindUI("MechaDeploy"))
        {
            transform.parent.FindChild("MechaDeploy/Plane").gameObject.SetActive(false);
        }
        if (BaseSingleton<UIManager>.Instance.FindUI("MPReady"))
        {
            transform.parent.FindChild("MPReady/Plane").gameObject.SetActive(false);
        }


        StartCoroutine(CheakUI());
    }


    IEnumerator CheakUI()
    {
        yield return new WaitForSeconds(1);

    }

    private void StartAnimation()
    {
        // Four panels slide by fixed offsets over 0.5 seconds; SetUpdate(true) makes DOTween
        // ignore Time.timeScale, so the intro still plays when time is scaled to zero.
        scroll.gameObject.transform.DOLocalMoveX(scroll.transform.localPosition.x + 888f, 0.5f).SetUpdate(true);
        back.transform.parent.DOLocalMoveY(back.transform.parent.localPosition.y - 77f, 0.5f).SetUpdate(true);
        bottom.DOLocalMoveY(bottom.transform.localPosition.y + 107f, 0.5f).SetUpdate(true);

        GameObject right = UITools.RecursiveSearch(transform, "Right").gameObject;
        right.transform.DOLocalMoveX(right.transform.localPosition.x - 501f, 0.5f).SetUpdate(true);
    }

    void OnDisable()
    {
        // Stamping the current time lets the next CheckLimitPackage measure how long the shop was
        // closed against the saved remainTime.
        limitData.currentTime = DateTime.Now;
        BaseSingleton<SaveDataManager>.Instance.SaveShopLimitData(limitData);
    }

    private void InitBottomButton()
    {
        // Every direct child of Bottom becomes a tab button routed to OnClickTag.
        foreach (Transform obj in bottom)
        {
            UIEventListenerForUGUI.Get(obj.gameObject).onClick = OnClickTag;
        }
    }

    private void OnClickTag(GameObject go)
    {
        if (Select.SelectTab != null)
        {
            SetTagImage(false);
        }
        Select.SelectTab = go;
        // Drops the last three characters of the button name and parses the rest as a TabType; a
        // name that isn't a member name followed by exactly three characters makes Enum.Parse
        // throw.
        Select.SelectTabType = (TabType)System.Enum.Parse(typeof(TabType), go.name.Substring(0, go.name.Length - 3));
        SetTagImage(true);
        SetViewInfo();
    }


    private void SetTagImage(bool result)
    {
        // Selected tabs get the Button_Y background and the icon named after the button with _H
        // appended; unselected tabs get Button_B and the bare button name.
        Select.SelectTab.GetComponent<Image>().sprite = GetSprite(result ? "Button_Y" : "Button_B");
        Select.SelectTab.transform.GetChild(0).GetComponent<Image>().sprite = GetSprite((result ? Select.SelectTab.name + "_H" : Select.SelectTab.name));
    }

    public Sprite GetSprite(string iconName)
    {
        // Linear scan returning the first sprite with a matching name, or null when none matches.
        foreach (var it in icons)
        {
            if (it.name == iconName)
            {
                return it;
            }
        }
        return null;
    }

    private void SetViewInfo()
    {
        // Hides every existing grid child first, so rows left over from a longer previous tab
        // don't stay visible.
        foreach (Transform obj in grid)
        {
            obj.gameObject.SetActive(false);
        }
        ScrollReset();

        List<ShopDefine> defList = GetShopDefine(Select.SelectTabType);
        defList.Sort(new ShopCompare());
        for (int i = 0; i < defList.Count; ++i)
        {
            Transform item = UITools.GetChildInstantiate(i, grid);
            UITools.AddChild(item.gameObject, grid);
            item.gameObject.SetActive(true);
            item.GetComponent<ShopItem>().Show(defList[i]);
        }

        // Moves masked (already bought) items to the end. After a move the next sibling shifts
        // into slot i, so i steps back to re-check it and count shrinks so moved items aren't
        // revisited. Example: children A(masked), B(masked), C, D: A moves last, B shifts to slot
        // 0 and moves too, then C and D are checked and the loop stops at count 2.
        for (int count = grid.childCount, i = 0; i < count; ++i)
        {
            if (grid.GetChild(i).GetComponent<ShopItem>().isMask)
            {
                grid.GetChild(i).SetAsLastSibling();
                count--;
                i--;
            }
        }

        var grids = grid.GetComponent<GridLayoutGroup>();
        // Uses integer division on rows, e.g. 7 items with 3 columns gives (7-1)/3 = 2 rows of
        // cell height plus spacing beyond the first.
        var height = (defList.Count - 1) / grids.constraintCount * (grids.cellSize.y + grids.spacing.y);
        var sizeDelta = scroll.content.sizeDelta;
        sizeDelta.y = height;
        scroll.content.sizeDelta = sizeDelta;
    }

    private void ScrollReset()
    {
        // 1 is the top of a vertical scroll, so each tab starts at its first row.
        scroll.verticalNormalizedPosition = 1;
    }

    private List<ShopDefine> GetShopDefine(TabType type)
    {
        // The cached list itself is returned, so the caller's Sort reorders the cache.
        if (shopDefineDic.ContainsKey(type))
        {
            return shopDefineDic[type];
        }
        else
        {
            shopDefineDic.Add(type, new List<ShopDefine>());
            // Concatenates ordinal + 1 with a seven-digit suffix: Gold (0) gives 10000001 and
            // Package (4) gives 50000001.
            uint firstID = uint.Parse(((int)type + 1) + ("0000001"));
            // Reads consecutive IDs and stops at the first one the config doesn't have, so a gap
            // hides everything after it; at most 100 entries load per tab.
            for (int i = 0; i < 100; i++)
            {
                uint curID = firstID + (uint)i;
                ShopDefine def = ShopConfigHelper.Instance.Get(curID);
                if (def == null)
                    break;
                shopDefineDic[type].Add(def);
            }

            return shopDefineDic[type];
        }
    }

    private void CheckLimitPackage()
    {
        GameConfigDefine gameConfigDef = ConfigLoader.Config.GameConfig.Property[0];
        // The config value is a '/'-separated list of shop IDs giving the rotation order.
        string[] shopidList = gameConfigDef.ShopLimitPackage.Split('/');
        limitData = BaseSingleton<SaveDataManager>.Instance.GetShopLimitData();

        double durTime = 0;
        // Both callbacks read the duration the call writes to durTime: the first treats the part
        // beyond remainTime as whole and partial ShopLimitTime periods and advances the rotation,
        // the second just subtracts it from remainTime.
        BaseSingleton<TimeController>.Instance.CheckShopLimitPackage(out durTime,
          limitData.currentTime, limitData.remainTime,
          () =>
          {
              double overTimeDur = durTime - limitData.remainTime;
              // Example: ShopLimitTime 3600, overTimeDur 5000 gives overCount 1 then 2, so the
              // package moves two slots ahead and remainTime becomes 3600 - 5000 % 3600.
              int overCount = (int)overTimeDur / (int)gameConfigDef.ShopLimitTime;
              overCount++;
              limitData.remainTime = gameConfigDef.ShopLimitTime - (float)overTimeDur % gameConfigDef.ShopLimitTime;
              int currentIndex = Array.IndexOf(shopidList, limitData.shopID.ToString());
              // Wraps around the list; with three IDs, current index 2 and overCount 2 gives (2 +
              // 2) % 3 = 1. An ID not in the list gives IndexOf -1, so counting starts just before
              // the first entry.
              int nextIdx = (overCount + currentIndex) % shopidList.Length;
              limitData.shopID = uint.Parse(shopidList[nextIdx]);

              ShowLimitPackage(limitData.shopID);
          },
          () =>
          {
              limitData.remainTime -= (float)durTime;
              ShowLimitPackage(limitData.shopID);
          }
          );
    }

    void ShowLimitPackage(uint shopID)
    {
        ShopDefine shopDefine = ShopConfigHelper.Instance.Get(shopID);
        limitIcon.sprite = GetSprite(shopDefine.IconName);
        // Non-RMB prices show a currency icon whose sprite name is the ConsumeType member name;
        // RMB prices hide that icon and add a unit suffix to the text instead.
        if (shopDefine.ConsumeType != (int)ConsumeType.RMB)
        {
            limitPriceIcon.gameObject.SetActive(true);
            limitPriceIcon.sprite = GetSprite(((ConsumeType)shopDefine.ConsumeType).ToString());
            limitPrice.text = shopDefine.Price.ToString();
        }
        else
        {
            limitPriceIcon.gameObject.SetActive(false);
            limitPrice.text = string.Format("{0} 元", shopDefine.Price.ToString());
        }
    }

    void Update()
    {
        LimitCountDown();
    }

    private void LimitCountDown()
    {
        // Counts down by frame time and shows whole minutes and seconds; remainTime 125.4 shows 02
        // and 05.
        if (limitData.remainTime > 0)
        {
            limitData.remainTime -= Time.deltaTime;
            limitTime.text = string.Format("( 限时  {0:D2}:{1:D2} )", (int)limitData.remainTime / 60, (int)limitData.remainTime % 60);
        }
        else
        {
            // When time runs out, the next ID in the list is shown with a full ShopLimitTime; an
            // ID not in the list gives IndexOf -1, which increments to 0 and restarts at the first
            // entry.
            GameConfigDefine gameConfigDef = ConfigLoader.Config.GameConfig.Property[0];
            string[] shopidList = gameConfigDef.ShopLimitPackage.Split('/');
            int currentIndex = Array.IndexOf(shopidList, limitData.shopID.ToString());
            currentIndex++;
            if (currentIndex == shopidList.Length)
            {
                currentIndex = 0;
            }
            limitData.shopID = uint.Parse(shopidList[currentIndex]);
            limitData.remainTime = gameConfigDef.ShopLimitTime;

            ShowLimitPackage(limitData.shopID);
        }
    }



    public void SaveData(uint id, int count)
    {
        // Checks the ID against prop, item and mecha config in that order. Props and items are
        // saved as item data with the given count, a mecha is saved at its DefaultStar with the
        // count ignored, and an ID found in none of them saves nothing.
        PropDefine propDef = PropConfigHelper.Instance.Get(id);
        if (propDef == null)
        {
            ItemDefine itemDef = ItemConfigHelper.Instance.Get(id);
            if (itemDef == null)
            {
                MechaDefine mechaDef = MechaConfigHelper.Instance.Get(id);
                if (mechaDef != null)
                {
                    BaseSingleton<SaveDataManager>.Instance.SaveMechaData(new SaveDataManager.MechaData(id, mechaDef.DefaultStar));
                }
            }
            else
            {
                BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(id, count));
            }
        }
        else
        {
            BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(id, count));
        }
    }

    public void SaveData(PackageDefine def)
    {
        if (def == null)
            return;
        // Prop and item lists hold "id=count" entries separated by '/'. Each entry goes through
        // the ID overload, so the config lookup there, not the list it came from, decides how it
        // is saved; entries not in this form make the parsing throw.
        if (!string.IsNullOrEmpty(def.LinkPropID))
        {
            string[] propIDs = def.LinkPropID.Split('/');
            for (int i = 0; i < propIDs.Length; i++)
            {
                string[] propCounts = propIDs[i].Split('=');
                SaveData(uint.Parse(propCounts[0]), int.Parse(propCounts[1]));
            }
        }
        if (!string.IsNullOrEmpty(def.LinkItemID))
        {
            string[] itemIDs = def.LinkItemID.Split('/');
            for (int i = 0; i < itemIDs.Length; i++)
            {
                string[] itemCounts = itemIDs[i].Split('=');
                SaveData(uint.Parse(itemCounts[0]), int.Parse(itemCounts[1]));
            }
        }
        if (!string.IsNullOrEmpty(def.LinkMechaID))
        {
            // Mecha entries are bare IDs separated by '/', each passed with count 1.
            string[] mechaIDs = def.LinkMechaID.Split('/');
            for (int i = 0; i < mechaIDs.Length; i++)
            {
                SaveData(uint.Parse(mechaIDs[i]), 1);
            }
        }
    }
}
