/*
 * Drives one map-skill card in a skill list. Show fills it from a skill definition and the
 * player's saved data: an unowned skill gets a buy button, an owned one an upgrade or max-level
 * state. Prices come from "amount/type" Consume strings of the current or next level. Three
 * passive icons light up as the saved level passes thresholds. Buy and upgrade clicks go through
 * LocalModel.CheckBuy; on success they save a new MapSkillData, call Show again and select the
 * card. The MapSkillViewController two levels up supplies sprites, the shared selection marker and
 * the buttonAnim list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MapSkillCell : MonoBehaviour
{
    /// <summary>
    /// Index 0 colours text for owned or reached states and index 1 for locked ones; SetColor and
    /// SetPassiveSkillColor need at least two entries.
    /// </summary>
    public Color[] textColor;
    /// <summary>
    /// Index 0 is the buy button background and index 1 its child's sprite, used only for the card
    /// named "900010".
    /// </summary>
    public Sprite[] buttonImage;

    private Transform colorDynamic;
    private Image title;
    private Text desc;
    private Image skillIcon;
    private Image skill1;
    private Image skill2;
    private Image skill3;
    private Text price;
    private Image consumeType;
    private GameObject buy;
    private ParticleSystem buyEff;
    private GameObject upgrade;
    private ParticleSystem upEffect;
    private GameObject select;
    private Text level;
    private MapSkillViewController instance;
    private int[] unlockLevel;
    private gamedef.SkillDefine def;
    private GameObject max;
    private GameObject upMax;

    private Transform UpbuttonAni;
    private Text maxPrice;
    private void Awake()
    {
        this.colorDynamic = UITools.RecursiveSearch(base.transform, "ColorDynamic");
        this.title = UITools.RecursiveSearch(base.transform, "Title").GetComponent<Image>();
        this.desc = UITools.RecursiveSearch(base.transform, "Desc").GetComponent<Text>();
        this.skillIcon = UITools.RecursiveSearch(base.transform, "SkillIcon").GetComponent<Image>();
        this.skill1 = UITools.RecursiveSearch(base.transform, "Skill1").GetComponent<Image>();
        this.skill2 = UITools.RecursiveSearch(base.transform, "Skill2").GetComponent<Image>();
        this.skill3 = UITools.RecursiveSearch(base.transform, "Skill3").GetComponent<Image>();
        this.price = UITools.RecursiveSearch(base.transform, "Price").GetComponent<Text>();
        this.consumeType = UITools.RecursiveSearch(base.transform, "ConsumeType").GetComponent<Image>();
        this.buy = UITools.RecursiveSearch(base.transform, "Buy").gameObject;
        this.buyEff = UITools.RecursiveSearch(base.transform, "eff_skill_Unlock").GetComponent<ParticleSystem>();
        this.upgrade = UITools.RecursiveSearch(base.transform, "Upgrade").gameObject;
        this.upEffect = UITools.RecursiveSearch(base.transform, "eff_skill_UP").GetComponent<ParticleSystem>();
        this.select = UITools.RecursiveSearch(base.transform, "Select").gameObject;
        this.level = UITools.RecursiveSearch(base.transform, "Level").GetComponent<Text>();
        this.max = UITools.RecursiveSearch(base.transform, "Max").gameObject;
        this.upMax = UITools.RecursiveSearch(base.transform, "UpMax").gameObject;
        this.UpbuttonAni = UITools.RecursiveSearch(base.transform, "UpButton").transform;
        maxPrice = UITools.RecursiveSearch(base.transform, "MaxPrice").GetComponent<Text>();
        // The controller is looked up on the grandparent, so the card must sit two levels under a
        // MapSkillViewController.
        this.instance = base.transform.parent.parent.GetComponent<MapSkillViewController>();
    }

    private void Start()
    {
        UIEventListenerForUGUI.Get(this.skillIcon.gameObject).onClick = new UIEventListenerForUGUI.VoidDelegate(this.OnClickSkill);
        UIEventListenerForUGUI.Get(this.buy).onClick = new UIEventListenerForUGUI.VoidDelegate(this.OnClickBuy);
        UIEventListenerForUGUI.Get(this.upgrade).onClick = new UIEventListenerForUGUI.VoidDelegate(this.OnClickUpgrade);
        // Both upgrade buttons share one handler, which tells them apart by the clicked object's
        // name.
        UIEventListenerForUGUI.Get(this.upMax).onClick = new UIEventListenerForUGUI.VoidDelegate(this.OnClickUpgrade);

        // Show renames the card to its skill ID, so this layout applies only if that name is
        // already set when Start runs.
        if (name == "900010")
        {
            buy.GetComponent<Image>().sprite = buttonImage[0];
            buy.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0.2f, 62.5f, 0);
            buy.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(248, 95);
            buy.transform.GetChild(0).GetComponent<Image>().sprite = buttonImage[1];
            buy.transform.GetChild(0).GetComponent<Image>().SetNativeSize();
            buy.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 3, 0);
        }
    }

    public void Show(gamedef.SkillDefine skill)
    {
        this.def = skill;
        this.name = skill.ID.ToString();
        // Ownership means a saved record exists for this ID; it picks the buy or upgrade layout
        // and whether the icon accepts clicks for selection.
        bool hasSkill = this.CheckHasSkill(skill);
        SetColor(hasSkill, colorDynamic);
        skillIcon.raycastTarget = hasSkill;
        this.upgrade.SetActive(hasSkill);
        this.buy.SetActive(!hasSkill);
        // Each Show appends exactly one entry to buttonAnim: the buy button here for an unowned
        // skill, or further down the upgrade button or null for an owned one.
        if (buy.activeSelf)
        {
            instance.buttonAnim.Add(buy.transform);
        }
        this.title.sprite = this.instance.GetSprite(skill.IconName + "_T");
        this.desc.text = skill.Desc;
        this.skillIcon.sprite = this.instance.GetSprite(skill.IconName);

        // MapSkillType needs at least three characters; each one is a sprite name for one passive
        // icon.
        char[] group = skill.MapSkillType.ToCharArray();
        var maxSkill = SkillConfigHelper.Instance.GetMax(skill.Sort);
        // The max level is the max ID with its first digit dropped; e.g. 900030 gives "00030" and
        // 30.
        int maxLevel = int.Parse(maxSkill.ID.ToString().Substring(1));
        if (this.unlockLevel == null)
        {
            // Thresholds are thirds of the max level with integer division; e.g. 30 gives 10, 20,
            // 30 and 20 gives 6, 12, 18. They are computed on the first Show only and reused by
            // later calls.
            this.unlockLevel = new int[] { maxLevel / 3, (maxLevel / 3) * 2, (maxLevel / 3) * 3 };
        }

        this.level.gameObject.SetActive(hasSkill);
        if (level.gameObject.activeSelf)
        {
            var saveDefine = BaseSingleton<SaveDataManager>.Instance.GetMapSkillData(skill.ID);
            // The level comes from the saved record's SkillID, not from skill.ID, with the same
            // first-digit drop; e.g. 900012 shows "12/30".
            int currentLevel = int.Parse(saveDefine.SkillID.ToString().Substring(1));
            this.level.text = int.Parse(saveDefine.SkillID.ToString().Substring(1)) +"/" +  maxLevel;
            this.SetPassiveSkillColor(this.unlockLevel, currentLevel);
            bool isMax = currentLevel >= maxLevel;

            upgrade.SetActive(!isMax);
            upMax.SetActive(!isMax);
            price.gameObject.SetActive(!isMax);
            maxPrice.gameObject.SetActive(!isMax);
            consumeType.gameObject.SetActive(!isMax);

            max.SetActive(isMax);
            if (isMax)
            {
                instance.buttonAnim.Add(null);
            }
            else
            {
                instance.buttonAnim.Add(UpbuttonAni.transform);

                // Places the price in world space just above and to the right of the upgrade
                // button.
                price.transform.position = upgrade.transform.position + new Vector3(0.3f,0.9f,0);
            }
        }

        this.skill1.sprite = this.instance.GetSprite(group[0].ToString());
        skill1.transform.GetChild(0).GetComponent<Text>().text = unlockLevel[0] + "级";
        this.skill2.sprite = this.instance.GetSprite(group[1].ToString());
        skill2.transform.GetChild(0).GetComponent<Text>().text = unlockLevel[1] + "级";
        this.skill3.sprite = this.instance.GetSprite(group[2].ToString());
        skill3.transform.GetChild(0).GetComponent<Text>().text = unlockLevel[2] + "级";

        string[] consume = skill.Consume.Split('/');

        // By default the price shown is the next level's, ID + 1. It falls back to this ID for
        // 900010, for unowned skills (the unlock price) and when the price is hidden at max level.
        // E.g. an owned, non-max 900012 reads 900013.
        uint distId = (skill.ID + 1);

        if (skill.ID == 900010 || !hasSkill || !price.gameObject.activeSelf)
        {
            distId = skill.ID;
        }
        var define = SkillConfigHelper.Instance.Get(distId);
        string[] nextConsume = define.Consume.Split('/');
        this.price.text = nextConsume[0];
        // The second Consume field is an integer cast to ConsumeType.
        ConsumeType type = (ConsumeType)int.Parse(nextConsume[1]);

        if (type == ConsumeType.RMB)
        {
            this.consumeType.gameObject.SetActive(false);
            this.price.text = this.price.text + "元";
            // RMB prices have no currency icon, and the text moves 23 local units left.
            price.transform.localPosition = new Vector3(price.transform.localPosition.x - 23, price.transform.localPosition.y, price.transform.localPosition.z);

            if (name == "900010")
            {
                this.price.text = "地图技-刺骨冰晶";
                price.fontSize = 22;
            }

        }
        else
        {
            this.consumeType.gameObject.SetActive(true);
            // Currency icons are looked up by the enum name.
            this.consumeType.sprite = BaseSingleton<MainUIController>.Instance.GetSprite(type.ToString());
        }

        this.instance.CheckSkill();
    }

    //检查是否已经解锁没
    private bool CheckHasSkill(gamedef.SkillDefine skill)
    {
        // Owned means the save data returns a record for this ID.
        SaveDataManager.MapSkillData data = BaseSingleton<SaveDataManager>.Instance.GetMapSkillData(skill.ID);
        return data != null;
    }

    /// <summary>
    /// Each passive icon and its label are lit once the current level reaches their threshold; e.g.
    /// thresholds 10, 20, 30 at level 12 light only the first.
    /// </summary>
    private void SetPassiveSkillColor(int[] unlockLevel, int currentLevel)
    {
        this.skill1.color = ((currentLevel >= unlockLevel[0]) ? Color.white : Color.black);
        this.skill2.color = ((currentLevel >= unlockLevel[1]) ? Color.white : Color.black);
        this.skill3.color = ((currentLevel >= unlockLevel[2]) ? Color.white : Color.black);

        this.skill1.transform.GetChild(0).GetComponent<Text>().color = ((currentLevel >= unlockLevel[0]) ? this.textColor[0] : this.textColor[1]);
        this.skill2.transform.GetChild(0).GetComponent<Text>().color = ((currentLevel >= unlockLevel[1]) ? this.textColor[0] : this.textColor[1]);
        this.skill3.transform.GetChild(0).GetComponent<Text>().color = ((currentLevel >= unlockLevel[2]) ? this.textColor[0] : this.textColor[1]);
    }

    /// <summary>
    /// Walks every descendant depth-first, recursing into each child, and a leaf ends the
    /// recursion. An Image gets white or black; otherwise a Text gets textColor[0] or [1].
    /// </summary>
    private void SetColor(bool hasSkill, Transform t)
    {
        if (t.childCount == 0)
        {
            return;
        }
        foreach (Transform transform in t)
        {
            Image i = transform.GetComponent<Image>();
            if (i != null)
            {
                i.color = ((hasSkill) ? Color.white : Color.black);
            }
            else
            {
                Text j = transform.GetComponent<Text>();
                if (j != null)
                {
                    j.color = ((hasSkill) ? this.textColor[0] : this.textColor[1]);
                }
            }
            this.SetColor(hasSkill, transform);
        }
    }

    public void OnClickSkill(GameObject go)
    {
        // Clicking the card that is already selected does nothing.
        if (this.select.activeSelf)
        {
            return;
        }
        //refresh
        if (this.instance.currentSelect != null)
        {
            // Only one select marker is active: the controller holds the last one, and it is
            // turned off before this one is shown.
            this.instance.currentSelect.SetActive(false);
        }

        // The selection is persisted as the ID string under "SelectMapSkill" and is also stored in
        // LocalModel and MainUIController.
        BaseSingleton<SaveDataManager>.Instance.Save<string>(def.ID.ToString(), "SelectMapSkill");

        this.select.SetActive(true);
        this.instance.currentSelect = this.select;
        LocalModel.Instance.MapSkillID = this.def.ID;
        BaseSingleton<MainUIController>.Instance.SelectMapSkill = def;
    }


    //解锁
    private void OnClickBuy(GameObject go)
    {
        string[] consume = def.Consume.Split('/');
        ConsumeType type = (ConsumeType)int.Parse(consume[1]);
        // Clicks stay blocked until CheckBuy invokes either the success or the failure callback;
        // both restore them.
        go.GetComponent<Image>().raycastTarget = false;
        LocalModel.Instance.CheckBuy(float.Parse(consume[0]), type, delegate
        {
            go.GetComponent<Image>().raycastTarget = true;
            buyEff.Play();
            BaseSingleton<SaveDataManager>.Instance.SaveMapSkill(new SaveDataManager.MapSkillData(def.ID));
            // Show runs again so the card switches to its owned layout before it is selected.
            this.Show(def);
            OnClickSkill(skillIcon.gameObject);
            BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.mapSkillUnLock);
        },
        false,
        ShopConfigHelper.Instance.Get(def.ShopLink).ShopPoint,
        delegate {
            go.GetComponent<Image>().raycastTarget = true;
        });
    }

    //升级
    private void OnClickUpgrade(GameObject go)
    {
        uint distId = def.ID + 1;
        if(go.name == "UpMax")
        {
            // UpMax targets the ID whose last two digits are 10 within the same hundred; e.g.
            // 900012 gives 900000 + 10 = 900010.
            distId = def.ID / 100 * 100 +10;
        }
        var define = SkillConfigHelper.Instance.Get(distId);
        string[] consume = define.Consume.Split('/');
        ConsumeType type = (ConsumeType)int.Parse(consume[1]);
        float price = float.Parse(consume[0]);

        if(go.name == "UpMax")
        {
            // UpMax is priced by the target's shop entry rather than by its Consume string.
            price = ShopConfigHelper.Instance.Get(define.ShopLink).Price;
            type = (ConsumeType)ShopConfigHelper.Instance.Get(define.ShopLink).ConsumeType;
        }

        go.GetComponent<Image>().raycastTarget = false;
        LocalModel.Instance.CheckBuy(price, type, delegate
        {
            go.GetComponent<Image>().raycastTarget = true;
            this.upEffect.Play();
            //sava data
            BaseSingleton<SaveDataManager>.Instance.SaveMapSkill(new SaveDataManager.MapSkillData(define.ID));

            // The saved record and the shared definition list both move to the new level, and
            // Show(define) makes the card display that level's definition.
            SaveDynamicData(define);
            this.Show(define);
            OnClickSkill(this.skillIcon.gameObject);
            ////任务
            if (define.ID % 100 >= define.MaxLevel)
            {
                // The max-level task counter rises only when the new ID's last two digits reach
                // MaxLevel.
                TaskController.SaveAddCount(SaveDataManager.MissionCategory.UpMapSkillMaxCount);
            }
            BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.mapSkillLevelUp);
        },
        false,
        ShopConfigHelper.Instance.Get(define.ShopLink).ShopPoint,
        delegate
        {
            go.GetComponent<Image>().raycastTarget = true;
        });
    }

    private void SaveDynamicData(gamedef.SkillDefine skillDef)
    {
        // Replaces only the first list entry with the same Sort, then makes the new definition the
        // selected map skill.
        for (int i = 0; i < BaseSingleton<MainUIController>.Instance.MapSkillDefList.Count; i++)
        {
            if (BaseSingleton<MainUIController>.Instance.MapSkillDefList[i].Sort == skillDef.Sort) //升级了直接从升级后的开始解锁
            {
                BaseSingleton<MainUIController>.Instance.MapSkillDefList[i] = skillDef;
                break;
            }
        }
        BaseSingleton<MainUIController>.Instance.SelectMapSkill = skillDef;
    }
}
