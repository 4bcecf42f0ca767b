/*
 * Presents one shop entry in the grid and handles its purchase. ShopController.SetViewInfo calls
 * Show with a ShopDefine, which fills name, tag, icon, description, price and count.
 * SetCannotPackage then decides whether a non-repeatable package was already bought, tints the
 * entry dark and sets isMask, which the controller reads to move such entries to the end. Clicking
 * the icon starts a purchase routed by the entry's tab type, and clicking the mask over a bought
 * entry plays a sound and floats a pooled tip image upward.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using gamedef;
using System.Collections.Generic;
using System;

public class ShopItem : MonoBehaviour
{
    /// <summary>
    /// Index 0 is the description colour for entries that are not yet bought.
    /// </summary>
    Color[] colorList = new Color[]
    {
        new Color(144f/255, 243f/255, 251f/255)
    };

    private Text name;

    private Text discount;

    private Text count;

    private Text desc;

    private Text price;

    private Image icon;

    private GameObject mask;

    /// <summary>
    /// Template for floating tips: shown directly after a package purchase, and cloned into tipPool
    /// by OpenTips.
    /// </summary>
    public GameObject tips;

    /// <summary>
    /// Read by ShopController after Show to push bought entries to the end of the grid; always
    /// matches whether the mask is active.
    /// </summary>
    public bool isMask = false;

    /// <summary>
    /// OnClickMask uses index 1, so this needs at least two sprites.
    /// </summary>
    public Sprite[] tipImage;

    /// <summary>
    /// Tip clones come back here when their fade completes and are reused before any new clone is
    /// made.
    /// </summary>
    private List<GameObject> tipPool = new List<GameObject>();

    /// <summary>
    /// Single-digit tags parse as these ordinals: 0 Hot, 1 Cheap, 2 Discount.
    /// </summary>
    private enum TagType
    {
        Hot,

        Cheap,

        Discount,
    }

    private GameObject hasBuy;

    private ShopDefine def;

    void Awake()
    {
        name = UITools.RecursiveSearch(transform, "Name").GetComponent<Text>();
        discount = UITools.RecursiveSearch(transform, "Discount").GetComponent<Text>();
        count = UITools.RecursiveSearch(transform, "Count").GetComponent<Text>();
        desc = UITools.RecursiveSearch(transform, "Desc").GetComponent<Text>();
        price = UITools.RecursiveSearch(transform, "Price").GetComponent<Text>();
        icon = UITools.RecursiveSearch(transform, "Icon").GetComponent<Image>();
        mask = transform.FindChild("Mask").gameObject;
        hasBuy = UITools.RecursiveSearch(transform, "HasBuy").gameObject;
    }

    /// <summary>
    /// Listeners are added in Start, after Awake has cached icon and mask.
    /// </summary>
    void Start()
    {
        icon.GetComponent<Button>().onClick.AddListener(OnClickBuy);
        mask.GetComponent<Button>().onClick.AddListener(OnClickMask);
    }

    /// <summary>
    /// Passing null re-renders with the definition from the previous call, so callers can refresh
    /// without holding the ShopDefine.
    /// </summary>
    public void Show(ShopDefine def = null)
    {
        if (def != null)
        {
            this.def = def;
        }
        else
        {
            def = this.def;
        }
        name.text = def.ShopName;
        SetDiscount(def.Tag);
        icon.sprite = BaseSingleton<ShopController>.Instance.GetSprite(def.IconName);
        desc.text = def.Desc;
        SetPrice();
        count.text = def.Count.ToString();
        SetCannotPackage();
    }

    /// <summary>
    /// Only package-tab entries whose PackageDefine isn't repeatable can count as bought; every
    /// other entry shows as available.
    /// </summary>
    private void SetCannotPackage()
    {
        bool isBuy = false;
        ShopController.TabType type = (ShopController.TabType)def.ShopType;
        if (type == ShopController.TabType.Package)
        {
            PackageDefine packDef = PackageConfigHelper.Instance.Get(def.LinkID);
            if (!packDef.IsRepeat)
            {
                isBuy = BaseSingleton<SaveDataManager>.Instance.HasFirstPackage(def.LinkID);
            }
        }
        // These five images turn black when bought and white otherwise, so a later call after a
        // purchase updates the look either way.
        List<Image> list = new List<Image>();
        list.Add(transform.FindChild("Bg/Image").GetComponent<Image>());
        list.Add(transform.FindChild("Icon").GetComponent<Image>());
        list.Add(transform.FindChild("Bottom/Price/Image").GetComponent<Image>());
        list.Add(transform.FindChild("Image").GetComponent<Image>());
        list.Add(transform.FindChild("TagBg").GetComponent<Image>());

        name.GetComponent<Outline>().enabled = !isBuy;
        discount.color = isBuy ? Color.black : Color.white;
        count.color = isBuy ? Color.black : Color.white;
        desc.color = isBuy ? Color.white : colorList[0];
        foreach (var it in list)
        {
            it.color = isBuy ? Color.black : Color.white;
        }
        list.Clear();

        isMask = isBuy;
        mask.SetActive(isBuy);

        hasBuy.SetActive(isMask);
    }

    private void SetPrice()
    {
        // Without a description the price sits further left, at x = -114 instead of -39.
        if (def.Desc.Length == 0)
        {
            price.transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.left * 114;
        }
        else
        {
            price.transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.left * 39;
        }

        ConsumeType type = (ConsumeType)def.ConsumeType;
        // Child 0 of the price text is the currency icon, whose sprite name is the ConsumeType
        // member name.
        price.transform.GetChild(0).gameObject.SetActive(type != ConsumeType.RMB);
        if (type != ConsumeType.RMB)
        {
            price.text = def.Price.ToString();
            price.transform.GetChild(0).GetComponent<Image>().sprite = BaseSingleton<ShopController>.Instance.GetSprite(type.ToString());
        }
        else
        {
            float curPrice = def.Price;
            if (def.ID == 50000001)
            {
                switch (BaseSingleton<SDKManager>.Instance.OperatorType)
                {
                    case SDKManager.OperatorTypeEnum.CM:
                        curPrice = 0.01f;
                        break;
                    case SDKManager.OperatorTypeEnum.CU:
                        curPrice = 0.1f;
                        break;
                    case SDKManager.OperatorTypeEnum.CT:
                        curPrice = 0.1f;
                        break;
                    case SDKManager.OperatorTypeEnum.None:
                        curPrice = 0.1f;
                        break;
                }
            }
            price.text = curPrice.ToString() + "元";
        }
    }

    private void SetDiscount(string tag)
    {
        // An empty tag hides the whole tag badge, the discount text's parent.
        bool result = tag != string.Empty;
        discount.transform.parent.gameObject.SetActive(result);
        if (result)
        {
            TagType type = TagType.Discount;
            float discountValue = 0;
            discount.transform.localScale = Vector3.one;
            // One-character tags are enum ordinals; longer tags are read as key=value with a
            // number after '=', and the type stays Discount. Example: "1" selects Cheap, "k=8"
            // shows "8-" at full scale, and "k=7.5" shows "7.5-" scaled to 0.85 because the value
            // text is longer than one character.
            if (tag.Length == 1)
            {
                type = (TagType)System.Enum.Parse(typeof(TagType), tag);
            }
            else
            {
                string[] txt = tag.Split('=');
                string tagTxt = txt[1];
                discountValue = float.Parse(tagTxt);
                if (tagTxt.Length > 1)
                {
                    discount.transform.localScale = Vector3.one * 0.85f;
                }
            }

            switch (type)
            {
                case TagType.Hot:
                    discount.text = "(";
                    break;
                case TagType.Cheap:
                    discount.text = ")";
                    break;
                case TagType.Discount:
                    discount.text = discountValue + "-";
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Routing casts ShopType to ShopController.TabType. Branches that open a screen fetch it with
    /// GetCurrentUI right after OpenUI, so they depend on the new screen being current, and then
    /// attach a callback for a confirmed purchase.
    /// </summary>
    private void OnClickBuy()
    {
        ShopController.TabType type = (ShopController.TabType)def.ShopType;
        switch (type)
        {
            case ShopController.TabType.Gold:
                {
                    BaseSingleton<UIManager>.Instance.OpenUI("Package", new object[] { def.LinkID });
                    PackageController p = BaseSingleton<UIManager>.Instance.GetCurrentUI().GetComponent<PackageController>();
                    p.OkCall = () =>
                    {
                        BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.GetReward);
                    };
                }
                break;
            case ShopController.TabType.Energy:
                {
                    BaseSingleton<UIManager>.Instance.OpenUI("Package", new object[] { def.LinkID });
                    PackageController p = BaseSingleton<UIManager>.Instance.GetCurrentUI().GetComponent<PackageController>();
                    p.OkCall = () =>
                    {
                        BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.GetReward);
                    };
                }
                break;
            case ShopController.TabType.Recharge:
                {
                    BaseSingleton<UIManager>.Instance.OpenUI("Package", new object[] { def.LinkID });
                    PackageController p = BaseSingleton<UIManager>.Instance.GetCurrentUI().GetComponent<PackageController>();
                    p.OkCall = () =>
                    {
                        BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.GetReward);
                    };
                }
                break;
            case ShopController.TabType.Prop:
                {
                    // Prop purchases skip the Package screen: the callback given to CheckBuy
                    // grants Count plus GiveCount of the linked item, bumps the BuyItemCount
                    // mission counter and plays the reward sound.
                    LocalModel.Instance.CheckBuy(def.Price, (ConsumeType)def.ConsumeType, () =>
                   {
                       BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(def.LinkID, def.Count + def.GiveCount));
                       TaskController.SaveAddCount(SaveDataManager.MissionCategory.BuyItemCount);
                       BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.GetReward);
                   }, shopPoint: def.ShopPoint);
                }
                break;
            case ShopController.TabType.Package:
                {
                    BaseSingleton<UIManager>.Instance.OpenUI("Package", new object[] { def.LinkID });
                    PackageController p = BaseSingleton<UIManager>.Instance.GetCurrentUI().GetComponent<PackageController>();
                    // After a confirmed package purchase, the tips template rises 200 units while
                    // fading over 1.5 seconds. SetCannotPackage then re-checks the bought state,
                    // and a now-masked entry moves itself to the end, matching the order
                    // SetViewInfo applies.
                    p.OkCall = () =>
                    {
                        tips.SetActive(true);
                        tips.transform.DOLocalMoveY(200, 1.5f).SetEase(Ease.Linear).OnComplete(() =>
                        {
                            tips.transform.localPosition = Vector3.zero;
                        });
                        tips.transform.GetComponent<Image>().DOFade(0, 1.5f).OnComplete(() =>
                        {
                            tips.transform.GetComponent<Image>().color = new Color(255, 255, 255, 1);
                            tips.SetActive(false);
                        });

                        SetCannotPackage();
                        if (isMask)
                        {
                            transform.SetAsLastSibling();
                        }
                    };
                }
                break;
            case ShopController.TabType.Item:
                {
                    // Item entries open BuyItem instead of the Package screen, passing the linked
                    // ID as a string with the ItemType data kind.
                    BaseSingleton<UIManager>.Instance.OpenUI("BuyItem", new object[] { new BuyItem.ToCommitData(def.LinkID.ToString(), BuyItem.DataType.ItemType) });
                    BuyItem p = BaseSingleton<UIManager>.Instance.GetCurrentUI().GetComponent<BuyItem>();
                    p.OnBuyOk = () =>
                    {
                        BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.GetReward);
                    };
                }
                break;
            default:
                break;
        }
    }

    private void OpenTips(Sprite icon)
    {
        // Takes the oldest pooled tip if there is one, otherwise clones the template.
        GameObject tip;
        if (tipPool.Count > 0)
        {
            tip = tipPool[0];
            tipPool.RemoveAt(0);
        }
        else
        {
            tip = GameObject.Instantiate(tips);
        }
        // The tip is parented four levels up, outside the grid, then reset to unit scale at that
        // parent's origin.
        tip.transform.SetParent(transform.parent.parent.parent.parent);
        tip.transform.localScale = Vector3.one;
        tip.transform.localPosition = Vector3.zero;
        tip.GetComponent<Image>().sprite = icon;
        tip.GetComponent<Image>().SetNativeSize();
        tip.SetActive(true);
        tip.transform.DOLocalMoveY(200, 1.5f).SetEase(Ease.Linear).OnComplete(() =>
        {
            tip.transform.localPosition = Vector3.zero;
        });
        // The fade completion, not the move, returns the tip to the pool; both tweens last 1.5
        // seconds.
        tip.transform.GetComponent<Image>().DOFade(0, 1.5f).OnComplete(() =>
        {
            tip.transform.GetComponent<Image>().color = new Color(255, 255, 255, 1);
            tipPool.Add(tip);
            tip.SetActive(false);
        });
    }
    private void OnClickMask()
    {
        OpenTips(tipImage[1]);
        BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.hasBuy);
    }
}
