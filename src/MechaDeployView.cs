/*
 * Runs the pre-battle deploy screen: it reads child widgets once in Awake, wires their click
 * handlers in Start, and refreshes its contents in OnEnable and whenever a sub-panel or purchase
 * finishes. On enable it records where the shared selected mecha model lives, and Show moves that
 * model under mechaPoint; the back button or OnDestroy moves it back and re-enables the
 * level-select UI. Show fills the level name, map skill icon, prop slots, star row, support slot
 * and drop list from config and save data. Starting a battle spends energy, loads a scene and sets
 * isStart so OnDestroy leaves the model where it is.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using gamedef;
using DG.Tweening;

public class MechaDeployView : MonoBehaviour
{
    /// <summary>
    /// Return button; its handler undoes the model move and closes this UI.
    /// </summary>
    private GameObject back;

    private Text levelName;
    private Text rank;

    private Transform starContainer;

    private Transform incomeContainer;

    private Transform propContainer;

    private GameObject equipMecha;
    private GameObject startGame;

    private Text energy;

    private Image support;

    private Image packageIcon;
    private Image packageTag;

    private Transform mechaPoint;

    private Image mapSkillIcon;


    /// <summary>
    /// World position and parent of MainUIController.select, captured in OnEnable before Show
    /// reparents the model, so back and OnDestroy can put it back.
    /// </summary>
    private Vector3 mechaPos;
    private Transform oldParent;

    private GameObject package;

    private MechaSwitchView mechaSwitch;
    private MapSkillSwitchView mapSkillSwitchView;
    private EquipMechaView equipMechaView;
    private GameObject getStarDes;
    private GameObject starShow;

    /// <summary>
    /// Shown while the energy refresh for starting a game is pending, and hidden again from its
    /// second callback.
    /// </summary>
    private GameObject plane;

    /// <summary>
    /// Tooltip shared by every drop slot; SetItem fills and positions it on press and hides it on
    /// release.
    /// </summary>
    private GameObject tips;

    /// <summary>
    /// Set once the battle scene load is requested; OnDestroy checks it to skip restoring the
    /// level-select UI and model.
    /// </summary>
    private bool isStart;

    /// <summary>
    /// Effect object hidden whenever a sub-panel is opened; MechaSwitchView's back button turns it
    /// on again.
    /// </summary>
    public GameObject eff;



    void Awake()
    {
        // Most widgets are searched under the "Main" child, while the sub-panels, star
        // description, plane and tips are searched from the root transform.
        Transform tran = transform.FindChild("Main");
        back = UITools.RecursiveSearch(tran, "Back").gameObject;
        equipMecha = UITools.RecursiveSearch(tran, "EquipMecha").gameObject;
        startGame = UITools.RecursiveSearch(tran, "Start").gameObject;
        support = UITools.RecursiveSearch(tran, "Support").GetComponent<Image>();
        packageIcon = UITools.RecursiveSearch(tran, "PackageIcon").GetComponent<Image>();
        packageTag = UITools.RecursiveSearch(tran, "PackageTag").GetComponent<Image>();

        mapSkillIcon = UITools.RecursiveSearch(tran, "MapSkillIcon").GetComponent<Image>();

        starContainer = UITools.RecursiveSearch(tran, "StarContainer");
        incomeContainer = UITools.RecursiveSearch(tran, "IncomeContainer");
        propContainer = UITools.RecursiveSearch(tran, "PropContainer");
        mechaPoint = UITools.RecursiveSearch(tran, "MechaPoint");

        levelName = UITools.RecursiveSearch(tran, "LevelName").GetComponent<Text>();
        rank = UITools.RecursiveSearch(tran, "Rank").GetComponent<Text>();
        energy = UITools.RecursiveSearch(tran, "Energy").GetComponent<Text>();

        package = UITools.RecursiveSearch(tran, "Package").gameObject;



        mechaSwitch = UITools.RecursiveSearch(transform, "MechaSwitch").GetComponent<MechaSwitchView>();
        mapSkillSwitchView = UITools.RecursiveSearch(transform, "MapSkillSwitch").GetComponent<MapSkillSwitchView>();
        equipMechaView = UITools.RecursiveSearch(transform, "EquipMechaSwitch").GetComponent<EquipMechaView>();

        getStarDes = UITools.RecursiveSearch(tran, "GetStarDes").gameObject;
        starShow = UITools.RecursiveSearch(transform, "StarDesc").gameObject;



        plane = UITools.RecursiveSearch(transform, "Plane").gameObject;

        tips = UITools.RecursiveSearch(transform, "Tips").gameObject;

        // The numeric arguments here are passed to SetUIToScreen as given.
        LocalModel.Instance.SetUIToScreen(startGame.transform, 34);
        LocalModel.Instance.SetUIToScreen(package.transform, 34);
        LocalModel.Instance.SetUIToScreen(mechaSwitch.transform, 0);
        LocalModel.Instance.SetUIToScreen(mapSkillSwitchView.transform, 0);

        this.eff = UITools.RecursiveSearch(transform, "eff_UIdjlibao01").gameObject;
    }

    void Start()
    {
        // Hides the level-select UI and the main UI's first child while this screen is up; both
        // are reactivated on back or on destroy without starting.
        BaseSingleton<UIManager>.Instance.GetUIInstance("LevelMode").SetActive(false);

        BaseSingleton<MainUIController>.Instance.transform.GetChild(0).gameObject.SetActive(false);
        BaseSingleton<AudioManager>.Instance.PlayBackground(AudioManager.Type.battleReady, true);

        UIEventListenerForUGUI.Get(back).onClick = (GameObject g) =>
        {
            // Restores the level-select UI, main UI and menu music, then returns the model to its
            // recorded parent and position before closing.
            BaseSingleton<UIManager>.Instance.GetUIInstance("LevelMode").SetActive(true);
            //返回 播放关卡选择界面背景音乐
            BaseSingleton<MainUIController>.Instance.transform.GetChild(0).gameObject.SetActive(true);
            BaseSingleton<AudioManager>.Instance.PlayBackground(AudioManager.Type.bgmain, true);

            BaseSingleton<MainUIController>.Instance.SetMechaPosition(oldParent.gameObject);
            BaseSingleton<MainUIController>.Instance.select.position = mechaPos;
            // Iterates backwards because each AddChild moves a child out of mechaPoint, shrinking
            // childCount and shifting the indexes of later children.
            for (int i = mechaPoint.childCount - 1; i >= 0; i--)
            {
                UITools.AddChild(mechaPoint.GetChild(i).gameObject, oldParent);
            }
            BaseSingleton<UIManager>.Instance.CloseUI();
        };
        // Opens the Package UI and re-runs Show when it reports OK, so anything bought there is
        // reflected here.
        UIEventListenerForUGUI.Get(package).onClick = (GameObject p) =>
        {
            BaseSingleton<UIManager>.Instance.OpenUI("Package", new object[] { (uint)7 });
            PackageController c = BaseSingleton<UIManager>.Instance.GetCurrentUI().GetComponent<PackageController>();
            c.OkCall = () =>
            {
                Show();
            };

        };
        UIEventListenerForUGUI.Get(packageIcon.gameObject).onClick = (GameObject p) =>
        {
            // Disables raycasts on the icon so it cannot be clicked again while the purchase is
            // pending; both the success and the failure callbacks turn them back on.
            p.GetComponent<Image>().raycastTarget = false;
            LocalModel.Instance.CheckBuy(30, ConsumeType.RMB, () =>
            {
                p.GetComponent<Image>().raycastTarget = true;
                BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(40001u, 50000));
                BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(103u, 3));
                BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(104u, 3));
                BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(102u, 3));
                BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(101u, 3));
                // After the purchase grants its items, the prop slots are rebuilt so the new
                // counts show.
                InitProp();
            }, true, 20,()=> {
                p.GetComponent<Image>().raycastTarget = true;
            });

        };
        UIEventListenerForUGUI.Get(startGame).onClick = OnClickStartGame;
        UIEventListenerForUGUI.Get(equipMecha).onClick = OnClickEquipMecha;
        UIEventListenerForUGUI.Get(support.gameObject).onClick = OnClickSupport;

        UIEventListenerForUGUI.Get(mapSkillIcon.gameObject).onClick = OnClickMapSkill;

        UIEventListenerForUGUI.Get(getStarDes).onClick = OnClickStarDesc;



    }

    private void OnClickStarDesc(GameObject go)
    {
        starShow.SetActive(true);
        eff.SetActive(false);

    }

    /// <summary>
    /// Captures the model's parent and position before Show moves it under mechaPoint; the order
    /// matters, since reading after Show would record mechaPoint itself.
    /// </summary>
    void OnEnable()
    {
        oldParent = BaseSingleton<MainUIController>.Instance.select.parent;
        mechaPos = BaseSingleton<MainUIController>.Instance.select.position;
        Show();
        ShowRank();
    }

    void OnDestroy()
    {
        // Skipped once a battle has started, so the loaded scene keeps the current state;
        // otherwise it restores the same state as the back button.
        if (!isStart)
        {
            BaseSingleton<UIManager>.Instance.GetUIInstance("LevelMode").SetActive(true);
            BaseSingleton<MainUIController>.Instance.transform.GetChild(0).gameObject.SetActive(true);
            BaseSingleton<MainUIController>.Instance.SetMechaPosition(oldParent.gameObject);
            BaseSingleton<MainUIController>.Instance.select.position = mechaPos;
            for (int i = mechaPoint.childCount - 1; i >= 0; i--)
            {
                UITools.AddChild(mechaPoint.GetChild(i).gameObject, oldParent);

            }
        }
    }

    void ShowRank()
    {
        int upRank = Random.Range(1, 99999);
        int currentRank = Random.Range(1, 99999);
        rank.text = PlayerPrefs.HasKey("%") ? (upRank < 0 ? 1 : upRank).ToString() : currentRank.ToString();
    }

    /// <summary>
    /// Called on enable, after a package OK, and by MechaSwitchView whenever the selected or
    /// support mecha changes, so it must be repeatable.
    /// </summary>
    public void Show()
    {
        MechaDefine def = MechaConfigHelper.Instance.Get(LocalModel.Instance.SelectMechaID);

        // Switches the shared model to the selected mecha and parents it under mechaPoint with a
        // reset local rotation.
        BaseSingleton<MainUIController>.Instance.SwitchMecha(def.Sort, null, MainUIController.Position.Mid);
        UITools.AddChild(BaseSingleton<MainUIController>.Instance.select.gameObject, mechaPoint);
        BaseSingleton<MainUIController>.Instance.select.localRotation = Quaternion.identity;
        BaseSingleton<MainUIController>.Instance.select.gameObject.SetActive(true);

        LevelDefine levelDef = LevelConfigHelper.Instance.Get(LocalModel.Instance.LevelID);
        levelName.text = levelDef.Name;

        mapSkillIcon.sprite = BaseSingleton<MainUIController>.Instance.GetSprite(BaseSingleton<MainUIController>.Instance.SelectMapSkill.IconName);

        InitProp();
        SetLevelStar();


        // A support mecha equal to the main mecha is cleared, both here and in LocalModel.
        if (BaseSingleton<MainUIController>.Instance.SelectSupportMechaID == BaseSingleton<MainUIController>.Instance.SelectData.selectMecha.ID)
        {
            BaseSingleton<MainUIController>.Instance.SelectSupportMechaID = 0;
            LocalModel.Instance.EquipSupportMechaID = 0;
        }
        if (BaseSingleton<MainUIController>.Instance.SelectSupportMechaID != 0)
        {
            // When a support is set, its ID is reread from the "SelectSupport" save entry and
            // written to both LocalModel and MainUIController, overriding the in-memory value.
            uint supportID = uint.Parse(BaseSingleton<SaveDataManager>.Instance.Get<string>("SelectSupport"));
            LocalModel.Instance.EquipSupportMechaID = supportID;
            MechaDefine supportDef = MechaConfigHelper.Instance.Get(supportID);
            SkillDefine supportSkillDef = SkillConfigHelper.Instance.Get(supportDef.LinkSupportSkillID);
            BaseSingleton<MainUIController>.Instance.SelectSupportMechaID = supportID;
            support.color = Color.white;
            support.sprite = BaseSingleton<MainUIController>.Instance.GetSprite(supportSkillDef.IconName);
            support.transform.FindChild("Mask").gameObject.SetActive(false);
        }
        else
        {
            // No support: the icon is made transparent and the mask shown.
            support.color = Color.clear;
            support.transform.FindChild("Mask").gameObject.SetActive(true);
        }

        SetLevelDrop(levelDef);
    }

    /// <summary>
    /// Blackens every star, then whitens the first N, where N is element 3 of the level's save data
    /// for the current difficulty; with N = 2 and three stars the row reads white, white, black.
    /// </summary>
    void SetLevelStar()
    {
        for (int i = 0; i < starContainer.childCount; i++)
        {
            starContainer.GetChild(i).GetComponent<Image>().color = Color.black;

        }
        SaveDataManager.LevelData data = BaseSingleton<SaveDataManager>.Instance.GetLevelData(LocalModel.Instance.LevelID, LocalModel.Instance.DifficultyModeType);
        int star = data.data[3];
        for (int i = 0; i < star; i++)
        {
            starContainer.GetChild(i).GetComponent<Image>().color = Color.white;
        }
    }

    /// <summary>
    /// Success path: energy refresh, then the subtract-energy animation, then sound and scene load;
    /// the failure callback only hides plane.
    /// </summary>
    void OnClickStartGame(GameObject go)
    {
        plane.SetActive(true);
        BaseSingleton<EnergyRestoreManager>.Instance.RefreshEnergy(() =>
        {
            BaseSingleton<MainUIController>.Instance.PlaySubEnergyAnim(() =>
            {
                BaseSingleton<AudioManager>.Instance.background.Stop();
                // The selected mecha's HeadIcon string must name an AudioManager.Type member, or
                // Enum.Parse throws.
                BaseSingleton<AudioManager>.Instance.PlaySound((AudioManager.Type)System.Enum.Parse(typeof(AudioManager.Type), BaseSingleton<MainUIController>.Instance.SelectData.selectMecha.HeadIcon));


                Debug.Log("因为合并场景，更改了场景加载,1006>1001");
                // Levels share scenes in groups of five: 1001–1005 load "1001", 1006–1010 load
                // "1006", 2001–2005 load "2001", 2006–2010 load "2006"; any other ID loads the
                // scene named after itself, e.g. 3001 loads "3001".
                string sName = LocalModel.Instance.LevelID.ToString();
                if (LocalModel.Instance.LevelID == 1001 || LocalModel.Instance.LevelID == 1002 || LocalModel.Instance.LevelID == 1003 || LocalModel.Instance.LevelID == 1004 || LocalModel.Instance.LevelID == 1005)
                {
                    sName = "1001";
                }
                else if (LocalModel.Instance.LevelID == 1006 || LocalModel.Instance.LevelID == 1007 || LocalModel.Instance.LevelID == 1008 || LocalModel.Instance.LevelID == 1009 || LocalModel.Instance.LevelID == 1010)
                {
                    sName = "1006";

                }
                else if (LocalModel.Instance.LevelID == 2001 || LocalModel.Instance.LevelID == 2002 || LocalModel.Instance.LevelID == 2003 || LocalModel.Instance.LevelID == 2004 || LocalModel.Instance.LevelID == 2005)
                {
                    sName = "2001";
                }
                else if (LocalModel.Instance.LevelID == 2006 || LocalModel.Instance.LevelID == 2007 || LocalModel.Instance.LevelID == 2008 || LocalModel.Instance.LevelID == 2009 || LocalModel.Instance.LevelID == 2010)
                {
                    sName = "2006";
                }
                LocalModel.Instance.LoadScene(sName);
                isStart = true;
                TaskController.SaveAddCount(SaveDataManager.MissionCategory.GoLevelCount);
            }, go.transform);
        }, () =>
        {
            plane.SetActive(false);
        });
    }

    /// <summary>
    /// Builds four slots for prop IDs 101 to 104; each slot is named after its ID so OnClickProp
    /// can read it back from the icon's parent.
    /// </summary>
    void InitProp()
    {
        for (int i = 0; i < 4; i++)
        {
            Transform prop = UITools.GetChildInstantiate(i, propContainer);
            UITools.AddChild(prop.gameObject, propContainer);
            PropDefine def = PropConfigHelper.Instance.Get((uint)(101 + i));
            prop.name = def.ID.ToString();
            prop.FindChild("Icon").GetComponent<Image>().sprite = BaseSingleton<MainUIController>.Instance.GetSprite(def.IconName);
            UIEventListenerForUGUI.Get(prop.FindChild("Icon").gameObject).onClick = OnClickProp;
            SaveDataManager.ItemData data = BaseSingleton<SaveDataManager>.Instance.GetItemData(def.ID);
            Text count = prop.FindChild("Count").GetComponent<Text>();
            GameObject buy = prop.FindChild("Buy").gameObject;
            // The Buy marker shows when the save has no entry or a count of zero or less;
            // otherwise the count label shows the stored number.
            buy.SetActive(data == null || data.itemCount <= 0);
            count.gameObject.SetActive(!buy.activeSelf);
            if (buy.activeSelf == false)
            {
                count.text = data.itemCount.ToString();
            }
        }
        // Disabling and re-enabling the GridLayoutGroup rebuilds the layout after children were
        // added or changed.
        propContainer.GetComponent<GridLayoutGroup>().enabled = false;
        propContainer.GetComponent<GridLayoutGroup>().enabled = true;
    }

    void OnClickProp(GameObject go)
    {
        // The clicked object is the Icon, so the prop ID comes from its parent slot's name set in
        // InitProp.
        uint id = uint.Parse(go.transform.parent.name);
        PropDefine def = PropConfigHelper.Instance.Get(id);
        uint shopID =def.LinkShopID;
        ShopDefine sdf = ShopConfigHelper.Instance.Get(shopID);
        // Opens the Package UI with the LinkID of the prop's linked shop entry.
        BaseSingleton<UIManager>.Instance.OpenUI("Package", new object[] { sdf.LinkID });
        PackageController c = BaseSingleton<UIManager>.Instance.GetCurrentUI().GetComponent<PackageController>();
        // A confirmed purchase refreshes the slots and counts one buy-item mission step; closing
        // only refreshes.
        c.OkCall = () =>
        {
            InitProp();
            TaskController.SaveAddCount(SaveDataManager.MissionCategory.BuyItemCount);
        };

        c.CloseCall = () =>
        {
            InitProp();
        };

    }
    private void OnClickEquipMecha(GameObject go)
    {
        mechaSwitch.gameObject.SetActive(true);
        eff.SetActive(false);

    }
    private void OnClickMapSkill(GameObject go)
    {
        mapSkillSwitchView.gameObject.SetActive(true);
        eff.SetActive(false);

    }
    private void OnClickSupport(GameObject go)
    {
        equipMechaView.gameObject.SetActive(true);
        eff.SetActive(false);
    }
    /// <summary>
    /// Parses LevelDropItem entries separated by '/', each shaped ID=T…:rate|count; "101=2:0.5|3"
    /// gives itemID 101, type 2 (first character after '='), rate 0.5 and count 3. Empty or null
    /// definitions leave the list untouched.
    /// </summary>
    void SetLevelDrop(LevelDefine levelDef)
    {
        if (levelDef == null || levelDef.LevelDropItem.Length == 0)
        {
            return;
        }
        List<RewardItem> dropRewards = new List<RewardItem>();
        string[] strs = levelDef.LevelDropItem.Split('/');
        for (int i = 0; i < strs.Length; i++)
        {
            RewardItem rItem = new RewardItem();
            rItem.itemID = uint.Parse(strs[i].Split('=')[0]);
            string[] strs2 = strs[i].Split(':');
            rItem.count = int.Parse(strs2[1].Split('|')[1]);
            rItem.rate = float.Parse(strs2[1].Split('|')[0]);
            rItem.type = (RewardItem.Type)int.Parse(strs[i].Split('=')[1].Substring(0, 1));
            dropRewards.Add(rItem);

        }
        for (int i = 0; i < dropRewards.Count; i++)
        {
            Transform t = UITools.GetChildInstantiate(i, incomeContainer);
            UITools.AddChild(t.gameObject, incomeContainer);
            t.gameObject.SetActive(true);
            // Only Item and Prop types look up an icon and tooltip; other types keep an
            // instantiated slot with nothing set on it.
            switch (dropRewards[i].type)
            {
                case RewardItem.Type.Item:
                    ItemDefine itemDef = ItemConfigHelper.Instance.Get(dropRewards[i].itemID);
                    SetItem(t, itemDef.Icon, itemDef.Name, itemDef.Desc, i);
                    break;
                case RewardItem.Type.Prop:
                    PropDefine propDef = PropConfigHelper.Instance.Get(dropRewards[i].itemID);
                    SetItem(t, propDef.IconName, propDef.Name, propDef.Desc, i);
                    break;
            }
        }
        incomeContainer.GetComponent<GridLayoutGroup>().enabled = false;
        incomeContainer.GetComponent<GridLayoutGroup>().enabled = true;

    }

    /// <summary>
    /// Holding a drop slot fills the shared tips panel with this item's icon, name and description
    /// and shows it 1.2 units above the slot; releasing hides it.
    /// </summary>
    void SetItem(Transform t, string icon, string name, string des, int index)
    {
        t.FindChild("Icon").GetComponent<Image>().sprite = BaseSingleton<MainUIController>.Instance.GetSprite(icon);
        UIEventListenerForUGUI.Get(t.gameObject).onUp = (GameObject p) =>
        {
            tips.SetActive(false);
        };
        UIEventListenerForUGUI.Get(t.gameObject).onDown = (GameObject p) =>
        {
            UITools.RecursiveSearch(tips.transform, "Icon").GetComponent<Image>().sprite = BaseSingleton<MainUIController>.Instance.GetSprite(icon);
            UITools.RecursiveSearch(tips.transform, "Name").GetComponent<Text>().text = name;
            UITools.RecursiveSearch(tips.transform, "Desc").GetComponent<Text>().text = des;
            tips.transform.position = p.transform.position + new Vector3(0, 1.2f, 0);
            tips.SetActive(true);
        };
    }
}
