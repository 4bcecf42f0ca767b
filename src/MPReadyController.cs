/*
 * Drives the gold-mode preparation screen. Awake finds the widgets by name, and Start wires their
 * clicks. Show refreshes the 3D mecha lineup, the map-skill icon, four prop slots, the drop list
 * of level 8001 and the star badge. The saved lineup goes into LocalModel.Instance.MechaArray, and
 * its models are parked under the numbered children of mode3DContainer using MainUIController's
 * shared model cache. RecoveryMode hands those models back to MainUIController.mechaPoint.
 * MoreMechaSwitch calls SetGoldGame, ShowMode, RecoveryMode, Show and SetStepIconByMainMecha on
 * this instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using gamedef;

public class MPReadyController : MonoBehaviour
{
    GameObject back;
    Text rank;
    Transform incomeContainer;
    Transform propContainer;
    GameObject equipMecha;
    GameObject startGame;
    Image packageIcon;
    Image packageTag;
    Image mapSkillIcon;
    GameObject package;
    MapSkillSwitchView mapSkillSwitchView;
    GameObject plane;
    GameObject tips;
    MoreMechaSwitch mechaSwitch;
    public Transform mode3DContainer;
    /// <summary>
    /// Indexed from two stars: entry 0 is for StarCount 2, entry 1 for StarCount 3, and so on.
    /// </summary>
    public List<Sprite> stepIcons;

    Image step;

    void Awake()
    {
        Transform main = transform.FindChild("Main");
        back = UITools.RecursiveSearch(main, "Back").gameObject;
        equipMecha = UITools.RecursiveSearch(main, "EquipMecha").gameObject;
        startGame = UITools.RecursiveSearch(main, "Start").gameObject;
        packageIcon = UITools.RecursiveSearch(main, "PackageIcon").GetComponent<Image>();
        packageTag = UITools.RecursiveSearch(main, "PackageTag").GetComponent<Image>();
        mapSkillIcon = UITools.RecursiveSearch(main, "MapSkillIcon").GetComponent<Image>();
        incomeContainer = UITools.RecursiveSearch(main, "IncomeContainer");
        propContainer = UITools.RecursiveSearch(main, "PropContainer");
        rank = UITools.RecursiveSearch(transform, "Rank").GetComponent<Text>();
        package = UITools.RecursiveSearch(main, "Package").gameObject;
        mapSkillSwitchView = UITools.RecursiveSearch(transform, "MapSkillSwitch").GetComponent<MapSkillSwitchView>();
        plane = UITools.RecursiveSearch(transform, "Plane").gameObject;
        tips = UITools.RecursiveSearch(transform, "Tips").gameObject;
        mechaSwitch = UITools.RecursiveSearch(transform, "MechaSwitch").GetComponent<MoreMechaSwitch>();
        mode3DContainer = transform.FindChild("3DMode/Container");//3D展示

        step = UITools.RecursiveSearch(transform, "Step").GetComponent<Image>();

        LocalModel.Instance.SetUIToScreen(startGame.transform, 34 , 0, 0);
        LocalModel.Instance.SetUIToScreen(package.transform, 34, 0, 0);
        LocalModel.Instance.SetUIToScreen(mechaSwitch.transform, 0, 0, 0);
        LocalModel.Instance.SetUIToScreen(mapSkillSwitchView.transform, 0, 0, 0);

    
    }

    void Start()
    {
        //在此播放载入歌曲
        BaseSingleton<AudioManager>.Instance.PlayBackground(AudioManager.Type.battleReady,true);

        // Leaving restores the main-menu music and re-shows the main screen's selected mecha.
        // RecoveryMode returns every borrowed model before closing, so the models are back under
        // mechaPoint when the main UI resumes.
        UIEventListenerForUGUI.Get(back).onClick = delegate (GameObject g)
        {
            //在此载入主界面歌曲
            BaseSingleton<AudioManager>.Instance.PlayBackground(AudioManager.Type.bgmain, true);
            BaseSingleton<MainUIController>.Instance.select.gameObject.SetActive(true);
            RecoveryMode();
            UIManager.Instance.CloseUI();
        };

        UIEventListenerForUGUI.Get(package).onClick = delegate (GameObject p) 
        {
            // OkCall is set on whatever GetCurrentUI returns right after OpenUI, so the
            // just-opened Package window is expected to be current. Confirming there re-runs Show
            // to pick up changed gear.
            UIManager.Instance.OpenUI("Package", new object[] { 7u });
            PackageController package = UIManager.Instance.GetCurrentUI().GetComponent<PackageController>();
            package.OkCall = delegate () 
            {
                Show();
            };
        };


        UIEventListenerForUGUI.Get(packageIcon.gameObject).onClick = delegate (GameObject p)
        {
            UIManager.Instance.OpenUI("Package", new object[] { 7u });
            PackageController package = UIManager.Instance.GetCurrentUI().GetComponent<PackageController>();
            package.OkCall = delegate ()
            {
                Show();
            };
        };

        UIEventListenerForUGUI.Get(startGame).onClick = OnClickStartGame;
        UIEventListenerForUGUI.Get(equipMecha).onClick = OnClickEquipMecha;
        UIEventListenerForUGUI.Get(mapSkillIcon.gameObject).onClick = OnClickMapSkill;

        Show();
        ShowRank();
    }

    void ShowRank()
    {
        // Random.Range with integers excludes the upper bound, so each draw lies in 1..99998. The
        // PlayerPrefs key only decides which of the two draws is displayed.
        int hpRank = UnityEngine.Random.Range(1, 99999);
        int initRank = UnityEngine.Random.Range(1, 99999);
        rank.text = PlayerPrefs.HasKey("%") ? (hpRank < 0 ? 1 : hpRank).ToString() : initRank.ToString();
    }

    public void Show()
    {
        SetMode();
        mapSkillIcon.sprite = BaseSingleton<MainUIController>.Instance.GetSprite(BaseSingleton<MainUIController>.Instance.SelectMapSkill.IconName);

        InitProp();
        LevelDefine levelDef = LevelConfigHelper.Instance.Get(8001);
        SetLevelDrop(levelDef);
        SetStepIconByMainMecha(BaseSingleton<SaveDataManager>.Instance.GetMoreMechaData());
    }

    void SetMode()
    {
        // With the "MorePlayer" key the saved lineup is staged in 3D; otherwise any models still
        // in the slots are handed back.
        if (PlayerPrefs.HasKey("MorePlayer"))
        {
            List<SaveDataManager.MoreMechaData> list = BaseSingleton<SaveDataManager>.Instance.GetMoreMechaData();
            SetGoldGame(list);
        }
        else
        {
            RecoveryMode();   
        }
    }
    public void SetGoldGame(List<SaveDataManager.MoreMechaData> list)
    {
        // A fresh three-element array is built on each call, so slots missing from the list stay
        // 0. Indices map in reverse: index 0 fills MechaArray[2] and index 2 fills MechaArray[0].
        // An index outside 0..2 throws IndexOutOfRangeException.
        LocalModel.Instance.MechaArray = new uint[3];
        foreach (SaveDataManager.MoreMechaData data in list)
        {
            MechaDefine mechaDef = MechaConfigHelper.Instance.Get(data.mechaID);
            LocalModel.Instance.MechaArray[2 - data.index] = mechaDef.ID;
            ShowMode(mechaDef, data.index);
        }
        
    }

    public void ShowMode(MechaDefine mechaDef, int index)
    {
        // Models are cached by Sort in MainUIController.mechaObj, so all IDs of one Sort share a
        // single instance. A cached one is moved into slot index with its rotation reset. An
        // uncached one is loaded from "UI/Mecha/<ResName>", instantiated and cached.
        if (BaseSingleton<MainUIController>.Instance.mechaObj.ContainsKey(mechaDef.Sort))
        {
            GameObject obj = BaseSingleton<MainUIController>.Instance.mechaObj[mechaDef.Sort];
            UITools.AddChild(obj, mode3DContainer.FindChild(index.ToString()), 1.0f);
            obj.transform.localRotation = Quaternion.identity;
            obj.SetActive(true);
        }
        else
        {
            GameObject temp = Resources.Load<GameObject>("UI/Mecha/" + mechaDef.ResName);
            GameObject go = GameObject.Instantiate(temp);
            UITools.AddChild(go, mode3DContainer.FindChild(index.ToString()), 1.0f);
            BaseSingleton<MainUIController>.Instance.mechaObj.Add(mechaDef.Sort, go);
            go.SetActive(true);
        }
    }

    public void RecoveryMode()
    {
        // Each of the three slots with at least two children gives up its last child, the staged
        // model, to mechaPoint. That child stays visible only if its name equals the main screen's
        // selected object's name, so the mecha shown there does not vanish.
        for (int i = 0; i < 3; i++)
        {
            Transform container = mode3DContainer.GetChild(i);
            if (container.childCount < 2) continue;
            Transform t = container.GetChild(container.childCount - 1);
            UITools.AddChild(t.gameObject, BaseSingleton<MainUIController>.Instance.mechaPoint, 1.0f);
            t.localRotation = Quaternion.identity;
            if(BaseSingleton<MainUIController>.Instance.select.name != t.name)
                t.gameObject.SetActive(false);
        }
    }

    void InitProp()
    {
        // Prop IDs 101 to 104 fill four slots. Each slot is renamed to its prop ID, so OnClickProp
        // can read the ID back from the icon's parent.
        for (int i = 0; i < 4; i++)
        {
            Transform item = UITools.GetChildInstantiate(i, propContainer);
            UITools.AddChild(item.gameObject, propContainer, 1.0f);
            PropDefine propDef = PropConfigHelper.Instance.Get((uint)(101 + i));
            item.name = propDef.ID.ToString();

            item.FindChild("Icon").GetComponent<Image>().sprite = BaseSingleton<MainUIController>.Instance.GetSprite(propDef.IconName);
            UIEventListenerForUGUI.Get(item.FindChild("Icon").gameObject).onClick = OnClickProp;
            SaveDataManager.ItemData itemData = BaseSingleton<SaveDataManager>.Instance.GetItemData(propDef.ID);
            Text count = item.FindChild("Count").GetComponent<Text>();
            GameObject buy = item.FindChild("Buy").gameObject;
            // Buy shows when there is no item record or the count is zero or less. Otherwise the
            // count label shows, so itemData is non-null wherever its count is read.
            buy.SetActive((itemData == null || itemData.itemCount <= 0));
            count.gameObject.SetActive(!buy.activeSelf);
            if (!buy.activeSelf)
            {
                count.text = itemData.itemCount.ToString();
            }
        }
        // Toggling the GridLayoutGroup off and on makes it lay the reused or new slots out again.
        propContainer.GetComponent<GridLayoutGroup>().enabled = false;
        propContainer.GetComponent<GridLayoutGroup>().enabled = true;
    }

    void SetLevelDrop(LevelDefine levelDef)
    {
        if (levelDef == null || levelDef.LevelDropItem.Length == 0) return;

        List<RewardItem> itemList = new List<RewardItem>();
        // Each '/'-separated entry is read as "<id>=<type...>:<rate>|<count>". For example,
        // "1001=1:0.5|3" gives itemID 1001, type 1 (the first character after '='), rate 0.5 and
        // count 3. An entry without ':' or '|' throws IndexOutOfRangeException, and a non-numeric
        // part throws FormatException.
        string[] items = levelDef.LevelDropItem.Split('/');
        for (int i = 0; i < items.Length; i++)
        {
            RewardItem rItem = new RewardItem();
            rItem.itemID = uint.Parse(items[i].Split('=')[0]);

            string[] pairs = items[i].Split(':');
            rItem.count = int.Parse(pairs[1].Split('|')[1]);
            rItem.rate = float.Parse(pairs[1].Split('|')[0]);
            rItem.type = (RewardItem.Type)int.Parse(items[i].Split('=')[1].Substring(0,1));
            itemList.Add(rItem);
        }

        for (int i = 0; i < itemList.Count; i++)
        {
            Transform item = UITools.GetChildInstantiate(i, incomeContainer);
            UITools.AddChild(item.gameObject, incomeContainer, 1.0f);
            item.gameObject.SetActive(true);
            // Only Item and Prop rewards get an icon and a tooltip; any other type leaves the slot
            // active with its earlier contents.
            switch (itemList[i].type)
            {
                case RewardItem.Type.Item:
                    ItemDefine itemDef = ItemConfigHelper.Instance.Get(itemList[i].itemID);
                    SetItem(item, itemDef.Icon, itemDef.Name, itemDef.Desc, i);
                    break;
                case RewardItem.Type.Prop:
                    PropDefine propDef = PropConfigHelper.Instance.Get(itemList[i].itemID);
                    SetItem(item, propDef.IconName, propDef.Name, propDef.Desc, i);
                    break;
            }
        }
        incomeContainer.GetComponent<GridLayoutGroup>().enabled = false;
        incomeContainer.GetComponent<GridLayoutGroup>().enabled = true;
    }

    void OnClickProp(GameObject go)
    {
        uint id = uint.Parse(go.transform.parent.name);
        PropDefine propDef = PropConfigHelper.Instance.Get(id);
        uint shopID = propDef.LinkShopID;
        ShopDefine shopDef = ShopConfigHelper.Instance.Get(shopID);
        // The prop's linked shop entry supplies the Package argument. Both confirming and closing
        // rebuild the prop slots, so the counts reflect any purchase.
        UIManager.Instance.OpenUI("Package", new object[] { shopDef.LinkID });
        PackageController package = UIManager.Instance.GetCurrentUI().GetComponent<PackageController>();
        package.OkCall = InitProp;
        package.CloseCall = InitProp;
    }

    void SetItem(Transform t,string icon , string name, string des,int index)
    {
        t.FindChild("Icon").GetComponent<Image>().sprite = BaseSingleton<MainUIController>.Instance.GetSprite(icon);
        // Pressing a reward fills the shared tips panel with this reward's icon, name and
        // description and places it 1.2 world units above the slot; releasing hides it. Each
        // closure keeps its own parameters.
        UIEventListenerForUGUI.Get(t.gameObject).onUp = delegate (GameObject p) { tips.SetActive(false); };
        UIEventListenerForUGUI.Get(t.gameObject).onDown = delegate (GameObject p) 
        {
            UITools.RecursiveSearch(tips.transform, "Icon").GetComponent<Image>().sprite = BaseSingleton<MainUIController>.Instance.GetSprite(icon);
            UITools.RecursiveSearch(tips.transform, "Name").GetComponent<Text>().text = name;
            UITools.RecursiveSearch(tips.transform, "Desc").GetComponent<Text>().text = des;
            tips.transform.position = p.transform.position + new Vector3(0, 1.2f, 0);
            tips.SetActive(true);
        };
    }

    void OnClickStartGame(GameObject go)
    {
        //机甲个数不足弹提示窗口return
        if (BaseSingleton<SaveDataManager>.Instance.GetMoreMechaData().Count == 0)
        {
            BaseSingleton<UIManager>.Instance.OpenDialog("至少装备一个机甲才能玩耍!!!");
            return;
        }

        // Plane stays active until HappyPlayUIController runs the callback passed below, which
        // hides it again.
        plane.SetActive(true);

        HappyPlayUIController happy = this.transform.parent.GetComponentInChildren<HappyPlayUIController>();
        happy.ClickOnAnyBtn("JinbiModeTime", happy.jinbiTimeTxet, "Gold",delegate() {
            plane.SetActive(false);
        });

        //成就任务
        TaskController.SaveAddCount(SaveDataManager.MissionCategory.GoldMore);   

    }

    void OnClickEquipMecha(GameObject go)
    {
        mechaSwitch.gameObject.SetActive(true);
    }

    void OnClickMapSkill(GameObject go)
    {
        mapSkillSwitchView.gameObject.SetActive(true);
    }

    Sprite GetStepIcon(int star)
    {
        // Star 2 maps to entry 0. A star count below 2, or past the end of stepIcons, yields a
        // null sprite.
        if (stepIcons.Count > (star - 2) && star - 2 >= 0)
        {
            return stepIcons[star - 2];
        }
        return null;
    }
    public void SetStepIconByMainMecha(List<SaveDataManager.MoreMechaData> list)
    {
        // The first list entry is treated as the main mecha. The badge hides when the list is
        // empty or there is no saved record for that mecha.
        if (list == null || list.Count <= 0)
        {
            step.gameObject.SetActive(false);
            return;
        }
        SaveDataManager.MechaData  mechaData  = BaseSingleton<SaveDataManager>.Instance.GetMechaData(list[0].mechaID);
        if (mechaData == null)
        { 
            step.gameObject.SetActive(false);
            return;
        }
        step.sprite = GetStepIcon(mechaData.StarCount);
        step.gameObject.SetActive(true);
    }
    
}
