/*
 * Runs the mecha detail screen, where the player inspects, buys, levels up, maxes out and evolves
 * (raises the stars of) the mecha chosen in MainUIController. FindUI caches every widget in Awake
 * and Start wires the clicks. OnEnable borrows MainUIController's shared 3D model (select) and
 * reparents it under this panel; OnClickBack and OnDestroy put it back. Show redraws the whole
 * panel for one MechaDefine. Each purchase handler goes through LocalModel.CheckBuy, writes the
 * new state to SaveDataManager, then pushes the new definition back into MainUIController through
 * RefreshMechaView. CheckMecha recomputes the red-dot hints on every head icon.
 */
using DG.Tweening;
using gamedef;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MechaController : BaseSingleton<MechaController>
{
    /// <summary>
    /// Static, so any screen can ask the live panel to redraw through DispatchRefreshMechaView
    /// without holding a reference to it; Start subscribes RefreshView and OnDestroy unsubscribes
    /// it.
    /// </summary>
    public static event Action RefreshMecha;

    private GameObject back;
    private Transform headIcon;
    private Image step;
    private Transform star;

    private Transform mechaInfor;
    private Image mechaName;
    private Text mechaLevel;
    private Text mechaDes;
    private Image skillIcon;
    private Image skillName;
    private Text skillLevel;
    private Text coolTime;
    private Text skillDes;

    private GameObject radarImage;
    private GameObject radarTip;
    private RadarController radar;

    private Transform allSkill;
    private Transform skillTips;
    private Text tipDesc;

    private Transform model;
    /// <summary>
    /// Rotation of the model holder captured in FindUI; OnSelectMecha restores it so each newly
    /// selected mecha starts facing the same way.
    /// </summary>
    private Quaternion modelOrgin;
    private Transform one;
    private Transform max;
    private Transform evolute;
    private Transform buy;
    private GameObject upOne;
    private GameObject upMax;
    private GameObject buyMecha;
    private Image upOneImage;
    private Image evolutionImage;
    private Image buyImage;
    private Text upOneCost;
    private Text upMaxCost;
    private Text evolutionCost;
    private Text buyCost;
    private GameObject evolution;
    private Transform evoluteData;

    /// <summary>
    /// Where MainUIController's shared model lived before this panel borrowed it, recorded in
    /// OnEnable and used to hand it back.
    /// </summary>
    private Transform oldParent;
    /// <summary>
    /// Head icon whose first child (the selection frame) is currently white; OnSelectMecha blackens
    /// it before lighting the new one.
    /// </summary>
    private GameObject currentSelect;

    /// <summary>
    /// World position of the shared model when the panel opened, restored on back or destroy.
    /// </summary>
    private Vector3 mechaPos;
    private ParticleSystem effect;
    private ParticleSystem unlockEffect;
    /// <summary>
    /// Head icons of mechas with no save data, rebuilt by InitHeadIcon and used to push those icons
    /// to the end of the grid.
    /// </summary>
    private List<GameObject> noBuyMecha = new List<GameObject>();
    private int evoluteCount = 0;

    private GameObject levelMax;
    private ParticleSystem initEffect;
    private ParticleSystem maxEffect;
    private ParticleSystem stepEffect;
    /// <summary>
    /// Public, so Unity serializes it and it can be filled in the Inspector; GetStepIcon indexes it
    /// by star count minus 2.
    /// </summary>
    public List<Sprite> stepIcon;

    /// <summary>
    /// Last definition passed to Show, so RefreshView can redraw without being told which mecha.
    /// </summary>
    private MechaDefine currentDef;

    public static void DispatchRefreshMechaView()
    {
        // Null check guards the case where no panel is alive and nothing has subscribed.
        if (RefreshMecha != null) RefreshMecha();
    }

    private void Awake()
    {
        // Runs the singleton base setup before FindUI, so the instance is registered before any
        // widget lookups happen.
        base.Awake();
        FindUI();
    }

    private void FindUI()
    {
        // Every lookup goes by GameObject name, so renaming a node in the prefab breaks the
        // matching field; sub-panel lookups are scoped to their parent because several parents
        // share child names such as "CostType" and "Text".
        back = UITools.RecursiveSearch(transform, "Back").gameObject;
        headIcon = UITools.RecursiveSearch(transform, "HeadIcon");
        step = UITools.RecursiveSearch(transform, "Step").GetComponent<Image>();
        star = UITools.RecursiveSearch(transform, "Star");

        mechaInfor = UITools.RecursiveSearch(transform, "MechaInfor");
        mechaName = UITools.RecursiveSearch(mechaInfor, "Name").GetComponent<Image>();
        mechaLevel = UITools.RecursiveSearch(mechaInfor, "MechaLevel").GetComponent<Text>();
        mechaDes = UITools.RecursiveSearch(mechaInfor, "MechaDes").GetComponent<Text>();
        Transform skillInfor = UITools.RecursiveSearch(mechaInfor, "SkillInfor");
        skillIcon = UITools.RecursiveSearch(skillInfor, "SkillIcon").GetComponent<Image>();
        skillName = UITools.RecursiveSearch(skillInfor, "SkillName").GetComponent<Image>();
        skillLevel = UITools.RecursiveSearch(skillInfor, "SkillLevel").GetComponent<Text>();
        coolTime = UITools.RecursiveSearch(skillInfor, "CoolTime").GetComponent<Text>();
        skillDes = UITools.RecursiveSearch(skillInfor, "SkillDes").GetComponent<Text>();

        radarImage = UITools.RecursiveSearch(transform, "RadarImage").gameObject;
        radarTip = UITools.RecursiveSearch(transform, "TipsButton").gameObject;
        radar = UITools.RecursiveSearch(transform, "Radar").GetComponent<RadarController>();

        allSkill = UITools.RecursiveSearch(transform, "AllSkill");
        skillTips = UITools.RecursiveSearch(transform, "SkillTips");
        // The skill tooltip starts hidden and only appears while a skill icon is held down.
        if (skillTips.gameObject.activeSelf) skillTips.gameObject.SetActive(false);
        tipDesc = UITools.RecursiveSearch(skillTips, "Desc").GetComponent<Text>();

        model = UITools.RecursiveSearch(transform, "Model");
        modelOrgin = model.localRotation;

        initEffect = UITools.RecursiveSearch(transform, "eff_taji01_1").GetComponent<ParticleSystem>();
        maxEffect = UITools.RecursiveSearch(transform, "eff_taji_max_1").GetComponent<ParticleSystem>();

        one = UITools.RecursiveSearch(transform, "One");
        upOne = UITools.RecursiveSearch(one, "UpOne").gameObject;
        upOneImage = UITools.RecursiveSearch(one, "CostType").GetComponent<Image>();
        upOneCost = UITools.RecursiveSearch(one, "Text").GetComponent<Text>();

        max = UITools.RecursiveSearch(transform, "Max");
        upMax = UITools.RecursiveSearch(max, "UpMax").gameObject;
        upMaxCost = UITools.RecursiveSearch(max, "Cost").GetComponent<Text>();

        levelMax = UITools.RecursiveSearch(transform, "LevelMax").gameObject;

        buy = UITools.RecursiveSearch(transform, "Buy");
        buyMecha = UITools.RecursiveSearch(buy, "BuyMecha").gameObject;
        buyImage = UITools.RecursiveSearch(buy, "CostType").GetComponent<Image>();
        buyCost = UITools.RecursiveSearch(buy, "Text").GetComponent<Text>();

        evolute = UITools.RecursiveSearch(transform, "Evolute");
        evolution = UITools.RecursiveSearch(evolute, "Evolution").gameObject;
        evoluteData = UITools.RecursiveSearch(evolute, "Data");
        // Evolution material slots start hidden; InitEvolution switches on only as many as the
        // mecha needs.
        for (int i = 0; i < evoluteData.childCount; i++)
        {
            evoluteData.GetChild(i).gameObject.SetActive(false);
        }

        // Child order under "Effect" matters: child 0 plays after an evolution, child 1 after an
        // unlock or level up.
        effect = UITools.RecursiveSearch(transform, "Effect").GetChild(0).GetComponent<ParticleSystem>();
        unlockEffect = UITools.RecursiveSearch(transform, "Effect").GetChild(1).GetComponent<ParticleSystem>();
        stepEffect = step.transform.GetChild(0).GetComponent<ParticleSystem>();

        // Shifts the info panel 30 units lower than its prefab position and puts the max-level
        // badge at a fixed -272.
        LocalModel.Instance.SetUIToScreen(mechaInfor, mechaInfor.localPosition.y - 30);
        LocalModel.Instance.SetUIToScreen(levelMax.transform, -272);
    }

    private void Start()
    {
        // Clicks go through UIEventListenerForUGUI, which gives each GameObject one onClick,
        // onDown, onUp and onSelect slot, so assigning replaces any earlier handler.
        UIEventListenerForUGUI.Get(back).onClick = OnClickBack;
        UIEventListenerForUGUI.Get(evolution).onClick = OnClickEvolution;
        UIEventListenerForUGUI.Get(buyMecha).onClick = OnClickBuyMecha;

        // Radar stats show only while the radar is pressed: onDown opens the tip, onUp hides it.
        UIEventListenerForUGUI.Get(radarImage).onDown = RadarTipShow;
        UIEventListenerForUGUI.Get(radarImage).onUp = RadarTipClose;

        // Every skill slot gets press-and-hold handlers; which skill a slot shows is read later
        // from the slot's name, set by InitSkill.
        for (int i = 0; i < allSkill.childCount; i++)
        {
            UIEventListenerForUGUI.Get(allSkill.GetChild(i).gameObject).onDown = SkillTipShow;
            UIEventListenerForUGUI.Get(allSkill.GetChild(i).gameObject).onUp = SkillTipClose;
        }

        UIEventListenerForUGUI.Get(upOne).onClick = OnClickLevelUP;
        UIEventListenerForUGUI.Get(upMax).onClick = OnClickMax;

        // Slides the bottom button bar (parent of Buy) up 650 units and the top bar (parent of
        // Back) down 62 units over half a second as an entrance animation.
        Transform mainUIParent = buy.transform.parent.transform;
        mainUIParent.transform.DOLocalMoveY(mainUIParent.transform.localPosition.y + 650, 0.5f);
        Transform mainUIParent2 = back.transform.parent.transform;
        mainUIParent2.transform.DOLocalMoveY(mainUIParent2.transform.localPosition.y - 62, 0.5f);
        // Paired with the removal in OnDestroy; without it the static event would keep calling
        // into a destroyed panel.
        RefreshMecha += RefreshView;

        if (LocalModel.Instance.guideState == GuideState.UnFinished)
        {
            // During the unfinished guide, any nonzero C1 audit value collapses to package type 1
            // and zero stays 0, while C2 is cast directly.
            LocalModel.EPackageType package1 = (LocalModel.EPackageType)(BaseSingleton<SDKManager>.Instance.getAuditPackageC1 == 0 ? 0 : 1);
            LocalModel.EPackageType package2 = (LocalModel.EPackageType)BaseSingleton<SDKManager>.Instance.getAuditPackageC2;
            LocalModel.Instance.SDKPackage(package1, package2);
        }
    }

    /// <summary>
    /// 升星信息初始化
    /// </summary>
    private void InitEvolution(MechaDefine mechaDef)
    {
        // Hides every slot first so slots left over from a previously shown mecha don't stay
        // visible.
        for (int i = 0; i < evoluteData.childCount; i++)
        {
            evoluteData.GetChild(i).gameObject.SetActive(false);
        }

        // UpStarType and UpStarCount are parallel '/'-separated lists. For example "a/b" with
        // "5/10" means 5 of item a and 10 of item b. Slot i shows entry i, so evoluteData needs at
        // least as many children as there are ids.
        string[] ids = mechaDef.UpStarType.Split('/');
        string[] counts = mechaDef.UpStarCount.Split('/');
        // Only lists with two or more entries are shown; a single-entry or empty config leaves
        // every slot hidden.
        if (ids.Length <= 1 || counts.Length <= 1)
        {
            return;
        }
        for (int i = 0; i < ids.Length; i++)
        {
            Transform item = evoluteData.GetChild(i);
            Image icon = UITools.RecursiveSearch(item, "Icon").GetComponent<Image>();
            Text count = UITools.RecursiveSearch(item, "Count").GetComponent<Text>();
            gamedef.ItemDefine itemDef = ItemConfigHelper.Instance.Get(uint.Parse(ids[i]));
            icon.sprite = (BaseSingleton<MainUIController>.Instance.GetSprite(itemDef.Icon));
            SaveDataManager.ItemData saveData = BaseSingleton<SaveDataManager>.Instance.GetItemData(itemDef.ID);
            // An item the player has never owned has no save record and counts as 0.
            int currentCount = 0;
            if (saveData != null)
            {
                currentCount = saveData.itemCount;
            }
            // Shows "owned/required", e.g. holding 3 of a required 5 reads "3/5".
            count.text = currentCount + "/" + counts[i];
            // A material that is still short is drawn black; both branches open the BuyItem screen
            // for that item when tapped.
            if (currentCount < int.Parse(counts[i]))
            {
                icon.color = Color.black;
                UIEventListenerForUGUI.Get(item.gameObject).onClick = delegate
                {
                    BaseSingleton<UIManager>.Instance.OpenUI("BuyItem", new object[] { new BuyItem.ToCommitData(itemDef.ID.ToString(), BuyItem.DataType.ItemType) });
                };
            }
            else
            {
                icon.color = Color.white;
                UIEventListenerForUGUI.Get(item.gameObject).onClick = delegate
                {
                    BaseSingleton<UIManager>.Instance.OpenUI("BuyItem", new object[] { new BuyItem.ToCommitData(itemDef.ID.ToString(), BuyItem.DataType.ItemType) });
                };
                ++evoluteCount;
            }
            item.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 获取头像
    /// </summary>
    private void InitHeadIcon()
    {
        // Rebuilds the head-icon grid from scratch on every call: one icon per mecha in the config
        // dictionary, read with keys 0 to Count-1.
        noBuyMecha.Clear();
        Dictionary<int, MechaDefine> mechaList = MechaConfigHelper.Instance.GetAllMecha();
        int count = mechaList.Count;
        for (int i = 0; i < count; i++)
        {
            // Reuses child i of the grid if it exists or instantiates one, so repeated calls don't
            // keep adding icons.
            GameObject obj = UITools.GetChildInstantiate(i, headIcon).gameObject;
            UITools.AddChild(obj, headIcon);
            obj.GetComponent<Image>().sprite = (BaseSingleton<MainUIController>.Instance.GetSprite(mechaList[i].HeadIcon));
            // The icon's name holds its index; OnSelectMecha parses it to know which mecha to
            // switch to, and CheckMecha finds red dots by it.
            obj.name = i.ToString();

            SaveDataManager.MechaData mechaData = BaseSingleton<SaveDataManager>.Instance.GetMechaData(mechaList[i].Sort);
            // Owned mechas show in full colour, unowned ones as black silhouettes and are queued
            // to move to the end.
            if (mechaData != null)
            {
                obj.GetComponent<Image>().color = Color.white;
            }
            else
            {
                obj.GetComponent<Image>().color = Color.black;
                noBuyMecha.Add(obj);
            }
            UIEventListenerForUGUI.Get(obj).onSelect = OnSelectMecha;
            // The selection frame (child 0) lights up on the icon whose index equals the selected
            // mecha's Sort.
            if (BaseSingleton<MainUIController>.Instance.SelectData.selectMecha.Sort == int.Parse(obj.name))
            {
                obj.transform.GetChild(0).GetComponent<Image>().color = Color.white;
                currentSelect = obj;
            }
            else
            {
                obj.transform.GetChild(0).GetComponent<Image>().color = Color.black;
            }
        }
        // Moving each unowned icon to the last sibling in turn keeps their relative order while
        // putting all owned mechas first.
        for (int i = 0; i < headIcon.childCount; i++)
        {
            for (int j = 0; j < noBuyMecha.Count; j++)
            {
                if (headIcon.GetChild(i).gameObject == noBuyMecha[j])
                    headIcon.GetChild(i).SetAsLastSibling();
            }
        }
        // Toggling the GridLayoutGroup off and on makes it lay out again after the sibling
        // reordering.
        headIcon.GetComponent<GridLayoutGroup>().enabled = false;
        headIcon.GetComponent<GridLayoutGroup>().enabled = true;
        CheckMecha();
    }

    private void OnEnable()
    {
        // Must run before Show, because Show reparents the shared model under this panel and the
        // original parent and position would be lost.
        oldParent = BaseSingleton<MainUIController>.Instance.select.parent;
        mechaPos = BaseSingleton<MainUIController>.Instance.select.position;
        InitHeadIcon();
        Show(BaseSingleton<MainUIController>.Instance.SelectData.selectMecha);
    }

    private void OnDestroy()
    {
        BaseSingleton<MainUIController>.Instance.SetMechaPosition(oldParent.gameObject);
        BaseSingleton<MainUIController>.Instance.select.position = mechaPos;

        UITools.AddChild(BaseSingleton<MainUIController>.Instance.select.gameObject, oldParent);

        // Walks the children backwards because each move out of model shifts the indices of the
        // ones after it.
        for (int i = model.childCount - 1; i >= 0; i--)
        {
            UITools.AddChild(model.GetChild(i).gameObject, oldParent);
        }
        RefreshMecha -= RefreshView;
    }

    /// <summary>
    /// Redraws everything for one mecha: button state, model, name, level, active skill, stars,
    /// passive skills and the three prices. Most configs feed derived IDs; see the worked examples
    /// below.
    /// </summary>
    public void Show(MechaDefine data)
    {
        currentDef = data;
        radar.SetRadarPoint();
        // Chooses which of buy, level-up, max and evolve panels are visible before the values in
        // them are filled.
        CheckMechaBaseInfor(data);

        BaseSingleton<MainUIController>.Instance.select.gameObject.SetActive(true);
        UITools.AddChild(BaseSingleton<MainUIController>.Instance.select.gameObject, model, 150);
        BaseSingleton<MainUIController>.Instance.select.localRotation = Quaternion.identity;
        mechaName.sprite = (BaseSingleton<MainUIController>.Instance.GetSprite(data.NameIcon));
        // Level is the last two digits of the mecha ID, shown against a fixed 30; ID 2015 gives
        // 15/30.
        mechaLevel.text = string.Format("等级:{0}/{1}", data.ID % 100, 30);
        mechaDes.text = data.Desc;

        SkillDefine skillDef = SkillConfigHelper.Instance.Get(data.LinkSkillID);
        skillName.sprite = BaseSingleton<MainUIController>.Instance.GetSprite(skillDef.NameIcon);
        // Skill level drops the first digit of the skill ID; ID 1005 becomes "005", shown as 5.
        skillLevel.text = string.Format("等级:{0}/{1}", int.Parse(skillDef.ID.ToString().Substring(1)), skillDef.MaxLevel);
        skillIcon.sprite = BaseSingleton<MainUIController>.Instance.GetSprite(skillDef.IconName);
        skillDes.text = skillDef.Desc;
        coolTime.text = string.Format("冷却时间 :  {0}秒", skillDef.CoolingTime);

        // An unowned mecha shows its default star count; an owned one shows the saved count.
        int currentStar = BaseSingleton<SaveDataManager>.Instance.GetMechaData(data.ID) == null ?
            data.DefaultStar : BaseSingleton<SaveDataManager>.Instance.GetMechaData(data.ID).StarCount;
        SetStar(currentStar);
        // Step icon index is stars minus 2: 3 stars picks stepIcon[1]; 1 star gives -1 and
        // GetStepIcon returns null.
        step.sprite = GetStepIcon(currentStar - 2);
        if (currentStar > 3)
        {
            stepEffect.gameObject.SetActive(true);
            stepEffect.Play();
        }
        else
        {
            stepEffect.gameObject.SetActive(false);
        }
        InitSkill(data, skillDef);
        // Buy price comes from the shop entry made of the first digit of the mecha ID plus "01";
        // ID 2015 gives shop 201. A missing entry leaves the previous buy price on screen.
        uint shopID = uint.Parse(data.ID.ToString().Substring(0, 1) + "01");
        ShopDefine shopDef = ShopConfigHelper.Instance.Get(shopID);
        if(shopDef != null)
        {
            ShowPrice(buyCost, shopDef.ConsumeType, shopDef.Price);
            ShowPriceIcon(buyImage, (ConsumeType)shopDef.ConsumeType);
        }
        
        // Consume is "price/type": "500/1" fills the level-up cost with 500 and consume type 1.
        // Without a '/' the old cost stays.
        string[] strs = data.Consume.Split('/');
        if (strs.Length > 1)
        {
            ShowPrice(upOneCost, int.Parse(strs[1]), float.Parse(strs[0]));
            ShowPriceIcon(upOneImage, (ConsumeType)int.Parse(strs[1]));
        }

        // The one-tap max price uses a shop ID from the thousands digit: ID 2015 gives 2 * 10000 +
        // 1 = 20001.
        uint maxID = data.ID / 1000 * 10000 + 1;
        ShopDefine maxShopDef = ShopConfigHelper.Instance.Get(maxID);
        ShowPrice(upMaxCost, maxShopDef.ConsumeType, maxShopDef.Price);
        // Red dots are recomputed last so they reflect the save data as it now stands.
        CheckMecha();
    }

    private void InitSkill(MechaDefine data, SkillDefine skillDef)
    {
        // Slots 1 to 3 hold the three passive skill tiers; the tier base is PassiveSkillID with
        // its lowest four digits zeroed. For PassiveSkillID 30002 the slots get 30001, 30002 and
        // 30003, and those up to 30002 are lit (unlocked) while 30003 is black.
        for (uint i = 1; i <= 3; i++)
        {
            skillDef = SkillConfigHelper.Instance.Get(data.PassiveSkillID / 10000 * 10000 + i);
            allSkill.GetChild((int)i).GetComponent<Image>().sprite = BaseSingleton<MainUIController>.Instance.GetSprite(skillDef.IconName);
            // Stores the skill ID in the slot's name, which SkillTipShow parses on press.
            allSkill.GetChild((int)i).gameObject.name = string.Format("{0}", data.PassiveSkillID / 10000 * 10000 + i);
            if (skillDef.ID <= data.PassiveSkillID)
            {
                allSkill.GetChild((int)i).GetComponent<Image>().color = Color.white;
            }
            else
            {
                allSkill.GetChild((int)i).GetComponent<Image>().color = Color.black;
            }
        }
        // Slot 0 always shows the support skill and is never dimmed.
        skillDef = SkillConfigHelper.Instance.Get(data.LinkSupportSkillID);
        allSkill.GetChild(0).GetComponent<Image>().sprite = BaseSingleton<MainUIController>.Instance.GetSprite(skillDef.IconName);
        allSkill.GetChild(0).gameObject.name = string.Format("{0}", data.LinkSupportSkillID);
    }

    private void ShowPrice(Text txt, int consume, float price)
    {
        // Gold and Diamond show the bare number. RMB appends the currency unit. Any other type
        // leaves the text unchanged.
        switch (consume)
        {
            case (int)ConsumeType.Gold:
                txt.text = string.Format("{0}", price);
                break;
            case (int)ConsumeType.Diamond:
                txt.text = string.Format("{0}", price);
                break;
            case (int)ConsumeType.RMB:
                txt.text = string.Format("{0} 元", price);
                break;
        }
    }

    private void ShowPriceIcon(Image image, ConsumeType consume)
    {
        // RMB prices carry their unit in the text, so the currency icon is hidden; other types use
        // the sprite named after the enum value.
        if (consume == ConsumeType.RMB)
        {
            image.gameObject.SetActive(false);
        }
        else
        {
            image.gameObject.SetActive(true);
            image.sprite = BaseSingleton<MainUIController>.Instance.GetSprite(consume.ToString());
        }
    }

    private void OnSelectMecha(GameObject go)
    {
        // Asks MainUIController to switch the active mecha by the icon's index and redraw when it
        // finishes, then also redraws at once with whatever selectMecha holds now.
        BaseSingleton<MainUIController>.Instance.SwitchMecha(int.Parse(go.name), delegate
        {
            Show(BaseSingleton<MainUIController>.Instance.SelectData.selectMecha);
        }, MainUIController.Position.Mid);
        if (currentSelect != null)
            currentSelect.transform.GetChild(0).GetComponent<Image>().color = Color.black;
        go.transform.GetChild(0).GetComponent<Image>().color = Color.white;
        currentSelect = go;
        Show(BaseSingleton<MainUIController>.Instance.SelectData.selectMecha);
        // Undoes any rotation the player gave the previous mecha.
        model.localRotation = modelOrgin;
    }

    private void OnClickBack(GameObject go)
    {
        // Same restore steps as OnDestroy, done before CloseUI so the shared model is back in
        // place when the main UI reappears.
        BaseSingleton<MainUIController>.Instance.SetMechaPosition(oldParent.gameObject);
        BaseSingleton<MainUIController>.Instance.select.position = mechaPos;
        UITools.AddChild(BaseSingleton<MainUIController>.Instance.select.gameObject, oldParent);

        for (int i = model.childCount - 1; i >= 0; i--)
        {
            UITools.AddChild(model.GetChild(i).gameObject, oldParent);
        }
        BaseSingleton<UIManager>.Instance.CloseUI();
    }

    private void OpenPackage(GameObject go)
    {
        // Opens the package screen when evolution materials are short, then refreshes red dots.
        BaseSingleton<UIManager>.Instance.OpenUI("Package", new object[] { 33u });
        CheckMecha();
    }

    private void RadarTipShow(GameObject go)
    {
        radarTip.SetActive(true);
        OnTipsDown(go);
    }

    private void RadarTipClose(GameObject go)
    {
        radarTip.SetActive(false);
    }

    private void SkillTipShow(GameObject go)
    {
        // Places the tooltip 1.3 world units above the pressed skill icon.
        skillTips.transform.position = go.transform.position + new Vector3(0, 1.3f, 0);
        // The icon's name must already hold a skill ID, so InitSkill has to have run for this
        // mecha before the first press.
        SkillDefine skillDef = SkillConfigHelper.Instance.Get(uint.Parse(go.name));
        tipDesc.text = skillDef.Desc;
        skillTips.transform.FindChild("Icon").GetComponent<Image>().sprite = BaseSingleton<MainUIController>.Instance.GetSprite(skillDef.IconName);
        skillTips.transform.FindChild("Icon/Name").GetComponent<Text>().text = skillDef.Name;
        skillTips.gameObject.SetActive(true);
    }

    private void SkillTipClose(GameObject go)
    {
        skillTips.gameObject.SetActive(false);
    }

    private void OnTipsDown(GameObject go)
    {
        // Expects a "TipsButton" child under the pressed radar image and fills its four stats from
        // the selected mecha.
        Transform radarTips = go.transform.FindChild("TipsButton");
        radarTips.gameObject.SetActive(true);
        MechaDefine def = BaseSingleton<MainUIController>.Instance.SelectData.selectMecha;

        UITools.RecursiveSearch(radarTips, "Value1").GetComponent<Text>().text = def.MaxHP.ToString();
        UITools.RecursiveSearch(radarTips, "Value2").GetComponent<Text>().text = def.ATK.ToString();
        // Crit and attack rate are fractions shown as percentages: 0.15 reads "15%".
        UITools.RecursiveSearch(radarTips, "Value3").GetComponent<Text>().text = def.Crit * 100f + "%";
        UITools.RecursiveSearch(radarTips, "Value4").GetComponent<Text>().text = def.AttackRate * 100f + "%";
    }

    /// <summary>
    /// Evolution spends every required material or nothing. The first check loop returns to the
    /// package screen on the first material that is missing or short, before any save data changes.
    /// </summary>
    private void OnClickEvolution(GameObject go)
    {
        MechaDefine def = BaseSingleton<MainUIController>.Instance.SelectData.selectMecha;
        string[] ids = def.UpStarType.Split('/');
        string[] counts = def.UpStarCount.Split('/');
        for (int i = 0; i < ids.Length; i++)
        {
            SaveDataManager.ItemData saveData = BaseSingleton<SaveDataManager>.Instance.GetItemData(uint.Parse(ids[i]));
            if (saveData == null)
            {
                OpenPackage(go);
                return;
            }
            else
            {
                if (saveData.itemCount < int.Parse(counts[i]))
                {
                    OpenPackage(go);
                    return;
                }
            }
        }

        // Sets the mecha straight to its target star count at the same level ID.
        BaseSingleton<SaveDataManager>.Instance.SaveMechaData(new SaveDataManager.MechaData(def.ID, def.TargetStar));
        for (int i = 0; i < ids.Length; i++)
        {
            // Deducts materials by saving a negative amount; with counts "5/10" the items change
            // by -5 and -10.
            BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(uint.Parse(ids[i]), -int.Parse(counts[i])));
        }
        RefreshMechaView(def);
        Show(def);
        effect.Play();
    }

    /// <summary>
    /// 检查机甲信息
    /// </summary>
    private void CheckMechaBaseInfor(MechaDefine data)
    {
        // Chooses one of four panel layouts: buy (not owned), level max, evolve, or ordinary
        // level-up.
        SaveDataManager.MechaData mechaData = BaseSingleton<SaveDataManager>.Instance.GetMechaData(data.ID);
        if (mechaData == null)
        {
            // An unowned mecha returns here, so it is never written as the saved selection.
            NotHasThisMecha();
            return;
        }
        else
        {
            HasThisMecha();
            initEffect.Play();
        }
        // The owned mecha's ID is saved under "SelectMecha".
        BaseSingleton<SaveDataManager>.Instance.Save(data.ID.ToString(), "SelectMecha");
        int starCount = mechaData.StarCount;
        // Level is the ID modulo 100, compared with the configured maximum for this mecha's Sort.
        int currentLevel = (int)data.ID % 100;
        int maxLevel = MechaConfigHelper.Instance.GetMechaMaxLevel(data.Sort);
        if (currentLevel >= maxLevel)
        {
            ThisMechaHasMax();
            maxEffect.Play();
            return;
        }
        // Evolve is offered only when stars are above the default but below the target; with
        // default 1 and target 3, 2 stars shows evolve while 1 or 3 shows level-up.
        if (starCount < data.TargetStar && starCount != data.DefaultStar)
        {
            ThisMechaCanEvolution();
            initEffect.Play();
            // Material slots are filled from MainUIController's current selection, not from the
            // data argument.
            InitEvolution(BaseSingleton<MainUIController>.Instance.SelectData.selectMecha);
        }
        else
        {
            ThisMechaNotEvolution();

            initEffect.Play();
        }
    }

    /// <summary>
    /// These state methods don't touch the buy panel; HasThisMecha runs first and has already
    /// hidden it.
    /// </summary>
    private void ThisMechaNotEvolution()
    {
        one.gameObject.SetActive(true);
        max.gameObject.SetActive(true);
        evolute.gameObject.SetActive(false);
        levelMax.SetActive(false);
        initEffect.gameObject.SetActive(true);
        maxEffect.gameObject.SetActive(false);
    }

    private void ThisMechaCanEvolution()
    {
        one.gameObject.SetActive(false);
        max.gameObject.SetActive(true);
        evolute.gameObject.SetActive(true);
        levelMax.SetActive(false);
        initEffect.gameObject.SetActive(true);
        maxEffect.gameObject.SetActive(false);
    }

    private void ThisMechaHasMax()
    {
        one.gameObject.SetActive(false);
        max.gameObject.SetActive(false);
        evolute.gameObject.SetActive(false);
        // Enlarges the badge by half and tweens it back to scale 1 over 0.3 s for a pop-in.
        levelMax.transform.localScale *= 1.5f;
        levelMax.SetActive(true);
        DG.Tweening.Tween T = levelMax.transform.DOScale(1, 0.3f);
        T.SetAutoKill(true);
        maxEffect.gameObject.SetActive(true);
        initEffect.gameObject.SetActive(false);
    }

    private void HasThisMecha()
    {
        buy.gameObject.SetActive(false);
        one.gameObject.SetActive(true);
        max.gameObject.SetActive(true);
        evolute.gameObject.SetActive(false);
        levelMax.SetActive(false);
        initEffect.gameObject.SetActive(true);
        maxEffect.gameObject.SetActive(false);
    }

    private void NotHasThisMecha()
    {
        buy.gameObject.SetActive(true);
        one.gameObject.SetActive(false);
        max.gameObject.SetActive(false);
        evolute.gameObject.SetActive(false);
        levelMax.SetActive(false);
        maxEffect.gameObject.SetActive(true);
        initEffect.gameObject.SetActive(false);
        maxEffect.Play();
    }

    private void SetStar(int starCount)
    {
        for (int i = 0; i < star.childCount; i++)
        {
            // Lights the first starCount stars; SetStar(3) whitens children 0 to 2 and blackens
            // the rest.
            if (i <= starCount - 1)
            {
                star.GetChild(i).GetComponent<Image>().color = Color.white;
            }
            else
            {
                star.GetChild(i).GetComponent<Image>().color = Color.black;
            }
        }
    }

    private void OnClickLevelUP(GameObject go)
    {
        // Re-reads the definition from config by the selected ID rather than using the cached
        // selection object.
        MechaDefine data = MechaConfigHelper.Instance.Get(BaseSingleton<MainUIController>.Instance.SelectData.selectMecha.ID);
        SaveDataManager.MechaData saveData = BaseSingleton<SaveDataManager>.Instance.GetMechaData(data.ID);

        string[] strs = data.Consume.Split('/');
        float price = float.Parse(strs[0]);
        ConsumeType consume = (ConsumeType)(int.Parse(strs[1]));
        LocalModel.Instance.CheckBuy(price, consume, delegate
        {
            // Leveling up stores the next ID (2014 becomes 2015) and keeps the saved star count.
            BaseSingleton<SaveDataManager>.Instance.SaveMechaData(new SaveDataManager.MechaData(data.ID + 1, saveData.StarCount));
            MechaDefine newDef = MechaConfigHelper.Instance.Get(data.ID + 1);
            TaskController.SaveAddCount(SaveDataManager.MissionCategory.UpLevelMechaCount);
            int newLevel = (int)newDef.ID % 100;
            TaskController.SaveUpToLevel(SaveDataManager.MissionCategory.UpToLevelMecha, newLevel);
            // Reaching the configured max level also bumps the two max-level mission counters.
            if (newLevel >= MechaConfigHelper.Instance.GetMechaMaxLevel(newDef.Sort))
            {
                TaskController.SaveAddCount(SaveDataManager.MissionCategory.MaxLevelMechaCount);
                TaskController.SaveAddCount(SaveDataManager.MissionCategory.UpMechaMaxCount);
            }

            BaseSingleton<TipController>.Instance.OpenTips(TipController.ImageType.UpDateLvel, string.Empty);
            RefreshMechaView(newDef);
            Show(newDef);
            unlockEffect.Play();
            BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.mechaLevel);
            CheckMecha();
        });
    }

    private void OnClickMax(GameObject go)
    {
        MechaDefine data = BaseSingleton<MainUIController>.Instance.SelectData.selectMecha;
        // One-tap max jumps to the highest definition for this Sort and sets stars to the lowest
        // tier's default plus 2.
        uint lowMechaID = MechaConfigHelper.Instance.GetLowMecha(data.Sort).ID;
        MechaDefine lowMechaDef = MechaConfigHelper.Instance.Get(lowMechaID);
        int maxStar = lowMechaDef.DefaultStar + 2;
        uint maxMechaID = MechaConfigHelper.Instance.GetAllMaxMecha(data.Sort).ID;

        uint shopID = data.ID / 1000 * 10000 + 1;
        ShopDefine shopDef = ShopConfigHelper.Instance.Get(shopID);
        float price = shopDef.Price;
        ConsumeType consume = (ConsumeType)shopDef.ConsumeType;

        // Stops more taps on the button while the purchase is pending; both callbacks passed to
        // CheckBuy turn it back on.
        go.GetComponent<Image>().raycastTarget = false;
        LocalModel.Instance.CheckBuy(price, consume, delegate
        {
            go.GetComponent<Image>().raycastTarget = true;
            BaseSingleton<SaveDataManager>.Instance.SaveMechaData(new SaveDataManager.MechaData(maxMechaID, maxStar));
            TaskController.SaveAddCount(SaveDataManager.MissionCategory.UpLevelMechaCount);
            int newLevel = (int)maxMechaID % 100;
            TaskController.SaveUpToLevel(SaveDataManager.MissionCategory.UpToLevelMecha, newLevel);
            TaskController.SaveAddCount(SaveDataManager.MissionCategory.MaxLevelMechaCount);
            TaskController.SaveAddCount(SaveDataManager.MissionCategory.UpMechaMaxCount);
            MechaDefine def = MechaConfigHelper.Instance.Get(maxMechaID);
            RefreshMechaView(def);
            Show(def);
            unlockEffect.Play();
            BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.mechaLevel);
        }, false, shopDef.ShopPoint, delegate
        {
            go.GetComponent<Image>().raycastTarget = true;
        });
    }

    private void OnClickBuyMecha(GameObject go)
    {
        MechaDefine data = BaseSingleton<MainUIController>.Instance.SelectData.selectMecha;
        // Same shop ID rule as in Show: first digit of the mecha ID plus "01".
        uint shopID = uint.Parse(data.ID.ToString().Substring(0, 1) + "01");
        ShopDefine shopDef = ShopConfigHelper.Instance.Get(shopID);
        LocalModel.Instance.CheckBuy(shopDef.Price, (ConsumeType)shopDef.ConsumeType, delegate
        {
            // A new purchase starts at the definition's default star count.
            BaseSingleton<SaveDataManager>.Instance.SaveMechaData(new SaveDataManager.MechaData(data.ID, data.DefaultStar));
            RefreshMechaView(data);
            // Rebuilds the head icons so the newly owned mecha turns white and moves among the
            // owned ones.
            InitHeadIcon();
            Show(data);
            BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.UnlockMecha);
            unlockEffect.Play();
        }, false, shopDef.ShopPoint);
    }

    private void RefreshView()
    {
        // Redraws with the last shown definition when another screen fires the static event.
        Show(currentDef);
    }

    /// <summary>
    /// Replaces the selected mecha in MainUIController's selection and in MechaDefList at the
    /// selected index, so other screens see the new level or stars, then redraws.
    /// </summary>
    private void RefreshMechaView(MechaDefine def)
    {
        MainUIController mainCtrol = BaseSingleton<MainUIController>.Instance;
        mainCtrol.SelectData.selectMecha = def;
        mainCtrol.MechaDefList[mainCtrol.SelectData.index] = def;
        Show(mainCtrol.SelectData.selectMecha);
        // Forces a full garbage collection after each change to the mecha.
        GC.Collect();
    }

    private Sprite GetStepIcon(int star)
    {
        // Any index outside the list, including negative stars, gives null, which leaves the step
        // image without a sprite.
        if (stepIcon.Count > star && star >= 0)
            return stepIcon[star];
        return null;
    }

    /// <summary>
    /// 检查可以升星或者升级的UI提示
    /// </summary>
    private void CheckMecha()
    {
        // Clears then recomputes the red dot on every head icon, walking MechaDefList in order.
        int index = 0;
        foreach (var item in BaseSingleton<MainUIController>.Instance.MechaDefList)
        {
            // Head icons are matched to MechaDefList by name, the list index, since InitHeadIcon
            // moves unowned icons to the end and the child order can differ from the list order.
            headIcon.FindChild(index + "/red").gameObject.SetActive(false);
            if (BaseSingleton<SaveDataManager>.Instance.GetMechaData(item.ID) != null)
            {
                SaveDataManager.MechaData saveData = BaseSingleton<SaveDataManager>.Instance.GetMechaData(item.ID);
                // Level here is the saved level ID without its first digit; 2015 becomes 15.
                int level = int.Parse(saveData.LevelID.ToString().Substring(1));
                int maxLevel = MechaConfigHelper.Instance.GetMechaMaxLevel(item.Sort);

                if (level < maxLevel)
                {
                    // In the evolve window a single material already at its required count turns
                    // the dot on.
                    if (saveData.StarCount < item.TargetStar && saveData.StarCount != item.DefaultStar)
                    {
                        string[] ids = item.UpStarType.Split('/');
                        string[] counts = item.UpStarCount.Split('/');
                        for (int i = 0; i < ids.Length; i++)
                        {
                            SaveDataManager.ItemData itemData = BaseSingleton<SaveDataManager>.Instance.GetItemData(uint.Parse(ids[i]));
                            if (itemData != null && itemData.itemCount >= int.Parse(counts[i]))
                                headIcon.FindChild(index + "/red").gameObject.SetActive(true);
                        }
                    }
                    // Also flags the mecha when the held amount of the consume item covers the
                    // level-up price; the price is truncated, so "99.5" needs 99.
                    string[] strs = item.Consume.Split('/');
                    ConsumeType consume = (ConsumeType)(int.Parse(strs[1]));
                    if (consume == ConsumeType.Coin)
                    {
                        // Coin prices are checked against item 40001u, Diamond prices against item
                        // 40002u; other types never light the dot.
                        SaveDataManager.ItemData itemData = BaseSingleton<SaveDataManager>.Instance.GetItemData(40001u);
                        if (itemData.itemCount >= (int)float.Parse(strs[0]))
                            headIcon.FindChild(index + "/red").gameObject.SetActive(true);
                    }
                    else if (consume == ConsumeType.Diamond)
                    {
                        SaveDataManager.ItemData itemData = BaseSingleton<SaveDataManager>.Instance.GetItemData(40002u);
                        if (itemData.itemCount >= (int)float.Parse(strs[0]))
                            headIcon.FindChild(index + "/red").gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                // Unowned mechas show the dot when the player holds enough for the buy price from
                // the same first-digit-plus-"01" shop entry.
                uint shopID = uint.Parse(item.ID.ToString().Substring(0, 1) + "01");
                ShopDefine shopDef = ShopConfigHelper.Instance.Get(shopID);
                ConsumeType consume = (ConsumeType)shopDef.ConsumeType;
                if (consume == ConsumeType.Coin)
                {
                    SaveDataManager.ItemData itemData = BaseSingleton<SaveDataManager>.Instance.GetItemData(40001u);
                    if (itemData.itemCount >= (int)shopDef.Price)
                        headIcon.FindChild(index + "/red").gameObject.SetActive(true);
                }
                else if (consume == ConsumeType.Diamond)
                {
                    SaveDataManager.ItemData itemData = BaseSingleton<SaveDataManager>.Instance.GetItemData(40002u);
                    if (itemData.itemCount >= (int)shopDef.Price)
                        headIcon.FindChild(index + "/red").gameObject.SetActive(true);
                }
            }
            // The index keeps counting MechaDefList entries, so it matches the icon names set in
            // InitHeadIcon.
            index++;
        }
    }
}
