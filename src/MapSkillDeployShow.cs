/*
 * Drives one entry in a map-skill switch view; the entry's GameObject name is the numeric skill ID
 * it shows. Show reads that name and checks saved ownership. It then shows a buy button, an
 * upgrade button or the max marker, and enables the Toggle only for owned skills. BaseInfor fills
 * in the icon, name, cooldown, description and price. Successful buys and upgrades save a
 * MapSkillData, rename the object to the new ID and call Show again. Sprites and the selected ID
 * are shared with the MapSkillSwitchView found in the scene.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class MapSkillDeployShow : MonoBehaviour
{
    private Image skillIcon;

    private Text skillName;

    private Text coolingTime;

    private Text desc;

    private Image consume;

    private Text priceValue;

    private GameObject price;

    /// <summary>
    /// Borrowed from the view: 0 and 1 are the unselected and selected frame sprites, 2 the buy
    /// button sprite and 3 the upgrade button sprite.
    /// </summary>
    private Sprite[] icons;

    private MapSkillSwitchView view;

    private GameObject max;

    private gamedef.SkillDefine def;

    private Image frame;

    private Image frame1;

    private Image frame2;

    private GameObject btn;

    private Toggle toggle;

    private bool isInit;

    private bool hasSkill;

    private ParticleSystem unlockEff;

    private ParticleSystem UpdateEff;

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        skillIcon = UITools.RecursiveSearch(transform, "SkillIcon").GetComponent<Image>();
        skillName = UITools.RecursiveSearch(transform, "SkillName").GetComponent<Text>();
        coolingTime = UITools.RecursiveSearch(transform, "SkillCoolingTime").GetComponent<Text>();
        desc = UITools.RecursiveSearch(transform, "SkillDesc").GetComponent<Text>();
        // Takes the first MapSkillSwitchView in the scene, so one must exist when Awake runs.
        view = (UnityEngine.Object.FindObjectOfType(typeof(MapSkillSwitchView)) as MapSkillSwitchView);
        price = UITools.RecursiveSearch(transform, "Price").gameObject;
        consume = UITools.RecursiveSearch(price.transform, "ConsumeType").GetComponent<Image>();
        priceValue = UITools.RecursiveSearch(price.transform, "PriceValue").GetComponent<Text>();
        max = UITools.RecursiveSearch(transform, "Max").gameObject;
        frame = UITools.RecursiveSearch(transform, "Frame").GetComponent<Image>();
        frame1 = UITools.RecursiveSearch(transform, "Frame1").GetComponent<Image>();
        frame2 = UITools.RecursiveSearch(transform, "Frame2").GetComponent<Image>();
        icons = view.icons;
        btn = UITools.RecursiveSearch(transform, "Button").gameObject;
        toggle = GetComponent<Toggle>();
        unlockEff = UITools.RecursiveSearch(transform, "eff_skill_Unlock").GetComponent<ParticleSystem>();
        UpdateEff = UITools.RecursiveSearch(transform, "eff_skill_UP").GetComponent<ParticleSystem>();
    }

    public void Show()
    {
        if (!isInit)
        {
            Init();
        }
        // The object name must parse as a uint skill ID.
        def = SkillConfigHelper.Instance.Get(uint.Parse(gameObject.name));
        hasSkill = CheckHasMapSkill(def.ID);
        if (!hasSkill)
        {
            btn.transform.GetChild(0).GetComponent<Image>().sprite = icons[2];
            max.gameObject.SetActive(false);
            btn.SetActive(true);
            price.SetActive(true);
            UIEventListenerForUGUI.Get(btn).onClick = OnClickBuy;
            // An unowned entry cannot be toggled, so it cannot become the current selection.
            toggle.enabled = false;
        }
        else
        {
            toggle.enabled = true;
            btn.transform.GetChild(0).GetComponent<Image>().sprite = icons[3];
            var maxSkill = SkillConfigHelper.Instance.GetMax(def.Sort);
            // Levels are the last two ID digits; e.g. a max of 900030 gives 30 and a saved 900012
            // gives 12.
            int maxLevel = (int)maxSkill.ID % 100;

            SaveDataManager.MapSkillData skillData = BaseSingleton<SaveDataManager>.Instance.GetMapSkillData(def.ID);
            int currentLevel = (int)skillData.SkillID % 100;

            if (currentLevel >= maxLevel)
            {
                max.SetActive(true);
                btn.SetActive(false);
                price.SetActive(false);
            }
            else
            {
                max.SetActive(false);
                btn.SetActive(true);
                price.SetActive(true);
                // Assigning onClick replaces the previous handler, so repeated Show calls do not
                // stack click handlers.
                UIEventListenerForUGUI.Get(btn).onClick = OnClickUpgrade;
            }
        }
        if (toggle != null && toggle.enabled)
        {
            // Listeners are cleared first so each Show leaves exactly one.
            toggle.onValueChanged.RemoveAllListeners();
            toggle.onValueChanged.AddListener(OnSelectSkill);
        }
        SetColor(gameObject);
        BaseInfor();
    }

    private void OnSelectSkill(bool isSelect)
    {
        if (!hasSkill)
        {
            return;
        }
        if (isSelect)
        {
            frame.sprite = icons[1];
            // The view stores the object name, which is the skill ID of the current level.
            view.currentSelect = gameObject.name;
        }
        else
        {
            frame.sprite = icons[0];
        }
    }

    private void BaseInfor()
    {
        gamedef.SkillDefine skill = SkillConfigHelper.Instance.Get(uint.Parse(gameObject.name));
        def = skill;
        skillIcon.sprite = BaseSingleton<MainUIController>.Instance.GetSprite(skill.IconName);
        skillName.text = skill.Name;
        coolingTime.text = string.Format("(冷却/{0}秒)", skill.CoolingTime);
        desc.text = skill.Desc;
        // Same rule as the list card: the next level's price by default, and this level's price
        // for 900010, for unowned skills or when the price is hidden at max level.
        var distId = skill.ID + 1;

        if (skill.ID == 900010 || !hasSkill || !price.gameObject.activeSelf)
        {
            distId = skill.ID;
        }

        var define = SkillConfigHelper.Instance.Get(distId);
        string[] consume2 = define.Consume.Split('/');
        string[] currentConsume = skill.Consume.Split('/');
        // Consume is "amount/type"; the type field is an integer cast to ConsumeType, and its enum
        // name is the currency sprite name.
        ConsumeType type = (ConsumeType)int.Parse(consume2[1]);
        if (type != ConsumeType.RMB)
        {
            consume.gameObject.SetActive(true);
            this.consume.sprite = BaseSingleton<MainUIController>.Instance.GetSprite(type.ToString());
            priceValue.text = consume2[0];
        }
        else
        {
            consume.gameObject.SetActive(false);
            priceValue.text = consume2[0] + " 元";
        }
    }

    private void SetColor(GameObject go)
    {
        var black = Color.black;
        Color color = new Color(0.972549f, 0.5137255f, 95f / 255f);
        Color color2 = new Color(0.2705882f, 0.3098039f, 0.5803922f);
        // Unowned entries are drawn in black and gray; owned ones in white and two fixed accent
        // colours.
        frame.color = ((!hasSkill) ? black : Color.white);
        frame1.color = ((!hasSkill) ? black : Color.white);
        frame2.color = ((!hasSkill) ? black : Color.white);
        skillIcon.color = ((!hasSkill) ? black : Color.white);
        desc.color = ((!hasSkill) ? new Color(0.3921569f, 0.3921569f, 0.3921569f) : color2);
        skillName.color = ((!hasSkill) ? Color.gray : Color.white);
        coolingTime.color = ((!hasSkill) ? Color.gray : color);
    }

    private void OnClickBuy(GameObject go)
    {
        gamedef.SkillDefine def = SkillConfigHelper.Instance.Get(uint.Parse(gameObject.name));
        string[] consume = def.Consume.Split('/');
        ConsumeType type = (ConsumeType)int.Parse(consume[1]);
        // Clicks stay blocked until CheckBuy calls back with success or failure; both paths
        // restore them.
        go.GetComponent<Image>().raycastTarget = false;
        LocalModel.Instance.CheckBuy(float.Parse(consume[0]), type, delegate
        {
            go.GetComponent<Image>().raycastTarget = true;
            unlockEff.Play();
            BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.mapSkillUnLock);
            BaseSingleton<SaveDataManager>.Instance.SaveMapSkill(new SaveDataManager.MapSkillData(def.ID));
            // Show and BaseInfor read the ID from the object name, so the name is set before Show
            // refreshes the entry.
            gameObject.name = def.ID.ToString();
            Show();
        },
        false,
        ShopConfigHelper.Instance.Get(def.ShopLink).ShopPoint,
        delegate
        {
            go.GetComponent<Image>().raycastTarget = true;
        });
    }
    private void OnClickUpgrade(GameObject go)
    {
        gamedef.SkillDefine current = SkillConfigHelper.Instance.Get(uint.Parse(gameObject.name));
        // The upgrade price is the next level's Consume; e.g. 900012 buys 900013.
        uint distId = current.ID + 1;
        gamedef.SkillDefine define = SkillConfigHelper.Instance.Get(distId);
        string[] consume = define.Consume.Split('/');
        ConsumeType type = (ConsumeType)int.Parse(consume[1]);
        go.GetComponent<Image>().raycastTarget = false;
        LocalModel.Instance.CheckBuy(float.Parse(consume[0]), type, delegate
        {
            go.GetComponent<Image>().raycastTarget = true;
            UpdateEff.Play();
            BaseSingleton<SaveDataManager>.Instance.SaveMapSkill(new SaveDataManager.MapSkillData(distId));
            // Renaming to the new ID makes the following Show and BaseInfor, and any later click,
            // work from the upgraded level.
            gameObject.name = distId.ToString();
            SaveDynamicData(define);
            Show();
            //任务
            if (define.ID % 100 >= define.MaxLevel)
            {
                // The max-level task counter rises only when the new level's last two digits reach
                // MaxLevel.
                TaskController.SaveAddCount(SaveDataManager.MissionCategory.UpMapSkillMaxCount);
            }
            BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.TowerUpLevel);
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
        // Replaces only the first entry with the same Sort in the shared list.
        for (int i = 0; i < BaseSingleton<MainUIController>.Instance.MapSkillDefList.Count; i++)
        {
            if (BaseSingleton<MainUIController>.Instance.MapSkillDefList[i].Sort == skillDef.Sort) //升级了直接从升级后的开始解锁
            {
                BaseSingleton<MainUIController>.Instance.MapSkillDefList[i] = skillDef;
                break;
            }
        }
        // The selection follows the upgrade only if the selected skill has the same Sort;
        // SelectMapSkill must be non-null here.
        if (skillDef.Sort == BaseSingleton<MainUIController>.Instance.SelectMapSkill.Sort)
        {
            BaseSingleton<MainUIController>.Instance.SelectMapSkill = skillDef;
        }
    }

    private bool CheckHasMapSkill(uint id)
    {
        // Owned means the save data returns a record for this ID.
        SaveDataManager.MapSkillData data = BaseSingleton<SaveDataManager>.Instance.GetMapSkillData(id);
        return data != null;
    }
}
