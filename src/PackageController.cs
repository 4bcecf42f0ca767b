/*
 * Shows a reward package popup, grants its rewards, and runs a purchase when one is needed. Start
 * slides the body in, reads launch arguments from a sibling UIArgs component, styles the panel for
 * the view type, and fills a grid with one PackageItem per reward. Rewards come from the
 * PackageDefine config entry (def) when one was resolved, otherwise from a plain PackageData.
 * InitPackageItem, for display, and SaveData, for granting, parse the same reward strings through
 * GetListData, so what is shown matches what is saved. The action button either grants at once or
 * goes through LocalModel.CheckBuy first; on both paths it then closes the UI and invokes OkCall.
 */
using gamedef;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PackageController : MonoBehaviour
{
    /// <summary>
    /// Sprite pool searched by name through GetSprite. Config icon names, ButtonType and
    /// ConsumeType member names, and the "gxhd" title must all match sprite names here.
    /// </summary>
    public Sprite[] icons;
    private Image title;
    private Image back;
    private Transform back_Gray_Normal;
    private Transform back_Black;
    private Image desc;
    private Text descPrice;
    private Transform grid;
    private Text price;
    private Image luck;
    private GameObject button;
    private Image buttonImage;

    /// <summary>
    /// Set from def.HostType or from a second launch argument. OnClickButton treats Black as a paid
    /// package even when the button is LJLQ.
    /// </summary>
    private PackageType type;
    private ButtonType buttonType;
    private ViewType viewType;
    private ShopDefine shopDef;
    private PackageDefine def;
    private GameObject tips;

    /// <summary>
    /// x and y give the grid cell size and z gives the horizontal spacing; SetGridSize picks one
    /// vector for size and the other for spacing.
    /// </summary>
    private Vector3 big = new Vector3(200, 200, 0);
    private Vector3 smail = new Vector3(150, 150, -6);

    private ParticleSystem openEff;
    private ParticleSystem loopEff;

    /// <summary>
    /// Only Package uses the config-driven styling in SetPackage and the description and prices in
    /// Show.
    /// </summary>
    public enum ViewType
    {
        Package=65234,
        GetView,
        GetPackage,
    }

    public enum PackageType
    {
        Normal,
        Gray,
        Black,
    }

    /// <summary>
    /// Member names are passed to GetSprite through ToString, so renaming a member changes which
    /// button sprite is loaded. LJLQ is the first member, so it is also the default value.
    /// </summary>
    public enum ButtonType
    {
        LJLQ,
        LJXG,
        LJGM,
        LJLQPAY,
    }

    /// <summary>
    /// Invoked after the rewards have been saved and the UI closed, on both the free path and the
    /// purchase path of OnClickButton.
    /// </summary>
    public System.Action OkCall;
    public System.Action CloseCall;

    /// <summary>
    /// Each field is a '/'-separated list of "id=count" or "id" entries read by GetListData; an
    /// empty string means no rewards of that kind.
    /// </summary>
    public class PackageData
    {
        public string LinkPropID;
        public string LinkItemID;
        public string LinkMechaID;
        public string LinkMapSkillID;
        public PackageData(string LinkPropID = "", string LinkItemID = "", string LinkMechaID = "", string LinkMapSkillID = "")
        {
            this.LinkPropID = LinkPropID;
            this.LinkItemID = LinkItemID;
            this.LinkMechaID = LinkMechaID;
            this.LinkMapSkillID = LinkMapSkillID;
        }
    }

    /// <summary>
    /// Pairs a config definition with the quantity parsed from a reward string.
    /// </summary>
    public class Data<T>
    {
        public int count;
        public T t;

        public Data(int count, T t)
        {
            this.count = count;
            this.t = t;
        }
    }

    /// <summary>
    /// Starts empty so the reward code can parse it without null checks when neither a def nor a
    /// PackageData argument was passed.
    /// </summary>
    private PackageData data_Package = new PackageData();

    void Awake()
    {
        // Caches the named child widgets before Start; every later method relies on these
        // references.
        title = UITools.RecursiveSearch(transform, "Title").GetComponent<Image>();
        desc = UITools.RecursiveSearch(transform, "Desc").GetComponent<Image>();
        buttonImage = UITools.RecursiveSearch(transform, "ButtonImage").GetComponent<Image>();
        descPrice = UITools.RecursiveSearch(transform, "DescPrice").GetComponent<Text>();
        price = UITools.RecursiveSearch(transform, "Price").GetComponent<Text>();
        back = UITools.RecursiveSearch(transform, "Back").GetComponent<Image>();
        luck = UITools.RecursiveSearch(transform, "Luck").GetComponent<Image>();
        button = UITools.RecursiveSearch(transform, "Button").gameObject;
        back_Gray_Normal = UITools.RecursiveSearch(transform, "Back_Gray_Normal");
        back_Black = UITools.RecursiveSearch(transform, "Back_Black");
        grid = UITools.RecursiveSearch(transform, "Grid");
        openEff = UITools.RecursiveSearch(transform, "eff_clickLibao").GetComponent<ParticleSystem>();
        loopEff = UITools.RecursiveSearch(transform, "eff_XZlight_01").GetComponent<ParticleSystem>();
        tips = UITools.RecursiveSearch(transform, "Tip").gameObject;
    }

    void Start()
    {
        BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.OpenPackage);
        // The body is moved onto the screen, then tweened to local Y 0 over 0.3 s; SetUpdate(true)
        // runs the tween on unscaled time, so it still plays while the game is paused.
        var body = UITools.RecursiveSearch(transform, "Body").transform;
        LocalModel.Instance.SetUIToScreen(body);

        body.transform.DOLocalMoveY(0, 0.3f).SetUpdate(true).OnComplete(()=> {
            // The particle effects start only after the slide has finished.
            StartCoroutine(ShowEffect());
        });


        UIEventListenerForUGUI.Get(back.gameObject).onClick = OnClickClose;
        UIEventListenerForUGUI.Get(button).onClick = OnClickButton;

        // GetPackage must run first, because SetPackage and Show read the viewType, def, type and
        // buttonType it sets.
        GetPackage();
        SetPackage();
        Show();

        // buttonType is read after SetPackage, which may have replaced the value GetPackage set.
        if (PlayerPrefs.GetInt("GuideIndex") == 28 && buttonType != ButtonType.LJLQ)
        {
            tips.SetActive(true);
        }
    }

    /// <summary>
    /// Works out the shape of UIArgs by trying casts in turn: (ViewType, PackageData), then
    /// (ViewType, uint ID), then (uint ID[, PackageType]). With no UIArgs, viewType stays at
    /// default 0, which matches no member, so SetPackage takes the final else branch and the
    /// empty data_Package shows no rewards.
    /// </summary>
    void GetPackage()
    {
        var args = this.GetComponent<UIArgs>();
        if (args != null)
        {
            try
            {
                // Unboxing needs the exact boxed type, so a boxed uint ID here throws
                // InvalidCastException, and the catch tries the next shape.
                viewType = (ViewType)args.Args[0];
                // If Args[1] is a uint rather than a PackageData, or there is no second argument,
                // this throws and the next shape is tried.
                data_Package = (PackageData)args.Args[1];
                buttonType = ButtonType.LJLQ;
            }
            catch
            {
                try {
                    viewType = (ViewType)args.Args[0];
                    var ID = (uint)args.Args[1];
                    buttonType = ButtonType.LJLQ;
                    // In this shape def is resolved, but viewType keeps the caller's value, so
                    // Show sets no prices unless that value is Package.
                    def = PackageConfigHelper.Instance.Get(ID);
                    type = (PackageType)def.HostType;
                }
                catch
                {
                    // The bare-ID shape always opens as a purchasable Package view.
                    viewType = ViewType.Package;
                    var ID = (uint)args.Args[0];
                    def = PackageConfigHelper.Instance.Get(ID);
                    type = (PackageType)def.HostType;
                    //如果有第二个参数
                    if (args.Args.Length > 1)
                    {
                        // The second argument must be a boxed PackageType (or int); it overrides
                        // the HostType read from the config.
                        type = (PackageType)args.Args[1];
                    }
                }
            }
        }
    }

    void SetPackage()
    {
        if (viewType == ViewType.Package)
        {
            // The one-key preset switches on the global config packageType, not on this package's
            // own type field.
            if (LocalModel.Instance.config_PACKAGE.IsOneKey_SETPACKAGE)
            {
                switch (LocalModel.Instance.config_PACKAGE.packageType)
                {
                    case PackageType.Normal:
                        desc.color = SetAlpha(1);
                        descPrice.color = SetAlpha(1);
                        descPrice.transform.FindChild("ConsumeType").GetComponent<Image>().color = SetAlpha(1);
                        // Parents back under the Normal/Gray anchor, the same way AddChild places
                        // reward cells under grid.
                        UITools.AddChild(back.gameObject, back_Gray_Normal);
                        back.color = SetAlpha(1);
                        price.GetComponent<CanvasGroup>().alpha = 1;
                        // Normal shows the price at full size, hides the luck image, and makes the
                        // button a purchase (LJGM).
                        luck.color = SetAlpha(0);
                        buttonImage.sprite = GetSprite(ButtonType.LJGM.ToString());
                        buttonType = ButtonType.LJGM;
                        price.transform.localScale = new Vector3(1, 1, 1);
                        break;
                    case PackageType.Gray:
                        // Gray dims the description and close button to 10%, hides the price and
                        // uses the LJXG button.
                        desc.color = SetAlpha(0.1f);
                        descPrice.color = SetAlpha(0.1f);
                        descPrice.transform.FindChild("ConsumeType").GetComponent<Image>().color = SetAlpha(0.1f);
                        UITools.AddChild(back.gameObject, back_Gray_Normal);
                        back.color = SetAlpha(0.1f);
                        price.GetComponent<CanvasGroup>().alpha = 0;
                        luck.color = SetAlpha(1);
                        buttonImage.sprite = GetSprite(ButtonType.LJXG.ToString());
                        buttonType = ButtonType.LJXG;
                        price.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                        break;
                    case PackageType.Black:
                        // Black hides the description, moves the close button under back_Black,
                        // and uses LJLQ; OnClickButton still charges for Black packages.
                        desc.color = SetAlpha(0);
                        descPrice.color = SetAlpha(0);
                        descPrice.transform.FindChild("ConsumeType").GetComponent<Image>().color = SetAlpha(0);
                        UITools.AddChild(back.gameObject, back_Black);
                        back.color = SetAlpha(0.05f);
                        price.GetComponent<CanvasGroup>().alpha = 0;
                        luck.color = SetAlpha(1);
                        buttonImage.sprite = GetSprite(ButtonType.LJLQ.ToString());
                        buttonType = ButtonType.LJLQ;
                        price.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                        break;
                }
            }
            else
            {
                // Config alphas are stored as 0–255 and divided by 255; a descAlpha of 128 gives
                // about 0.502.
                desc.color = SetAlpha(LocalModel.Instance.config_PACKAGE.descAlpha / 255f);
                descPrice.color = SetAlpha(LocalModel.Instance.config_PACKAGE.descAlpha / 255f);
                descPrice.transform.FindChild("ConsumeType").GetComponent<Image>().color = SetAlpha(LocalModel.Instance.config_PACKAGE.descAlpha / 255f);
                UITools.AddChild(back.gameObject, LocalModel.Instance.config_PACKAGE.closePosType == LocalModel.PackageConfig.ClosePosion.back_Gray_Normal ? back_Gray_Normal : back_Black);
                back.color = SetAlpha(LocalModel.Instance.config_PACKAGE.closeAlpha / 255f);
                // priceAlpha is applied directly as a 0–1 CanvasGroup alpha, and the luck image is
                // shown only when priceAlpha is 0 or less.
                price.GetComponent<CanvasGroup>().alpha = LocalModel.Instance.config_PACKAGE.priceAlpha;
                luck.color = SetAlpha(LocalModel.Instance.config_PACKAGE.priceAlpha > 0 ? 0 : 1);
                // LJLQPAY shows the LJLQ sprite but stores LJGM, so the button looks like the LJLQ
                // button yet takes the purchase path.
                if (LocalModel.Instance.config_PACKAGE.buttonType == ButtonType.LJLQPAY)
                {
                    buttonImage.sprite = GetSprite(ButtonType.LJLQ.ToString());
                    buttonType = ButtonType.LJGM;
                }
                else
                {
                    buttonImage.sprite = GetSprite(LocalModel.Instance.config_PACKAGE.buttonType.ToString());
                    buttonType = LocalModel.Instance.config_PACKAGE.buttonType;
                }

                // textSize 1 restores full scale and 2 scales the price to zero; any other value
                // leaves the prefab scale.
                switch (LocalModel.Instance.config_PACKAGE.textSize)
                {
                    case 1:
                        price.transform.localScale = new Vector3(1, 1, 1);
                        break;
                    case 2:
                        price.transform.localScale = new Vector3(0, 0, 0);
                        break;
                }

                // A big range makes the button 700x600 in this branch, against 1334x800 for the
                // preset and the other views below.
                if (LocalModel.Instance.config_PACKAGE.isButtonBigRange)
                {
                    button.GetComponent<RectTransform>().sizeDelta = new Vector2(700, 600);
                }
                else
                {
                    button.GetComponent<RectTransform>().sizeDelta = new Vector2(335, 121);
                }
                // This view has sized its button; the sizes below are for the other views.
                return;

            }
        }
        else if (viewType == ViewType.GetView)
        {
            // The GetView branch and the final else branch are the same: description and price
            // hidden, close button inactive, and the button sprite taken from the buttonType that
            // GetPackage set.
            desc.color = SetAlpha(0);
            descPrice.color = SetAlpha(0);
            descPrice.transform.FindChild("ConsumeType").GetComponent<Image>().color = SetAlpha(0);
            UITools.AddChild(back.gameObject, back_Gray_Normal);
            back.gameObject.SetActive(false);
            price.GetComponent<CanvasGroup>().alpha = 0;
            luck.color = SetAlpha(1);
            buttonImage.sprite = GetSprite(buttonType.ToString());
        }
        else
        {
            desc.color = SetAlpha(0);
            descPrice.color = SetAlpha(0);
            descPrice.transform.FindChild("ConsumeType").GetComponent<Image>().color = SetAlpha(0);
            UITools.AddChild(back.gameObject, back_Gray_Normal);
            back.gameObject.SetActive(false);
            price.GetComponent<CanvasGroup>().alpha = 0;
            luck.color = SetAlpha(1);
            buttonImage.sprite = GetSprite(buttonType.ToString());
        }

        //修改按钮大小
        if (LocalModel.Instance.config_PACKAGE.isButtonBigRange)
        {
            button.GetComponent<RectTransform>().sizeDelta = new Vector2(1334, 800);
        }
        else
        {
            button.GetComponent<RectTransform>().sizeDelta = new Vector2(335, 121);
        }
    }

    Color SetAlpha(float percent)
    {
        // The result is white, so any colour tint on the target graphic is replaced and only the
        // alpha carries over.
        Color c = Color.white;
        c.a = percent;
        return c;
    }

    void Show()
    {
        // With no def, the title falls back to the "gxhd" sprite; SetNativeSize then resizes the
        // title Image to that sprite.
        title.sprite = GetSprite(def != null ? def.NameIcon : "gxhd"); title.SetNativeSize();

        if (def != null && viewType == ViewType.Package)
        {
            desc.sprite = GetSprite(def.Desc);
            // shopDef is set only here, so in every other case it stays null and OnClickButton's
            // purchase path returns early.
            shopDef = ShopConfigHelper.Instance.Get(def.LinkShopID);
            SetPrice(descPrice, shopDef);
            SetPrice(price, shopDef);
        }
        InitPackageItem();
    }

    IEnumerator ShowEffect()
    {
        loopEff.Play();
        // The open effect starts one physics step after the looping effect.
        yield return new WaitForFixedUpdate();
        openEff.Play();
        yield break;
    }

    void InitPackageItem()
    {
        // def, when present, takes precedence over data_Package for every reward kind.
        List<Data<PropDefine>> propDat = GetListData<PropDefine>(def != null ? def.LinkPropID : data_Package.LinkPropID);
        List<Data<ItemDefine>> itemDat = GetListData<ItemDefine>(def != null ? def.LinkItemID : data_Package.LinkItemID);
        List<Data<MechaDefine>> mechaDat = GetListData<MechaDefine>(def != null ? def.LinkMechaID : data_Package.LinkMechaID);
        List<Data<SkillDefine>> skillDat = GetListData<SkillDefine>(def != null ? def.LinkMapSkillID : data_Package.LinkMapSkillID);
        // Running index across categories: with 2 props and 3 items, the props take indices 0 and
        // 1 and the items start at 2.
        int count = 0;

        if (propDat != null)
        {
            InstantiateItem<PropDefine>(count, propDat);
            count += propDat.Count;
        }

        if (itemDat != null)
        {
            InstantiateItem<ItemDefine>(count, itemDat);
            count += itemDat.Count;
        }

        if (mechaDat != null)
        {
            InstantiateItem<MechaDefine>(count, mechaDat);
            count += mechaDat.Count;
        }

        if (skillDat != null)
        {
            InstantiateItem<SkillDefine>(count, skillDat);
            count += skillDat.Count;
        }

        // count is the total number of reward cells and decides between the large and small grid
        // layout.
        SetGridSize(count);

        // Only config packages carry a sort order, so PackageData rewards keep category order.
        if (def != null)
        {
            SortItem();
        }
    }

    void SortItem()
    {
        // AllSort lists child names, which are reward IDs, separated by '/'.
        if (def.AllSort.Length > 0)
        {
            //1/3/2/4
            string[] sortID = def.AllSort.Split('/');
            // The sort runs only when the number of entries equals the grid's child count;
            // otherwise the category order is kept.
            if (sortID.Length == grid.childCount)
            {
                foreach (var s in sortID)
                {
                    foreach (Transform childs in grid)
                    {
                        if (s == childs.name)
                        {
                            // Moving each listed child to the end in turn leaves the children in
                            // list order: "1/3/2/4" moves 1, then 3, 2 and 4 to the back, giving
                            // 1,3,2,4.
                            childs.SetAsLastSibling();
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// count is a local copy, so the increments below do not reach the caller; InitPackageItem
    /// advances its own index by the list's Count.
    /// </summary>
    void InstantiateItem<T>(int count, object obj)
    {
        Type type = typeof(T);
        if (type == typeof(PropDefine))
        {
            // obj must be the List<Data<T>> for the same T, because the as-cast yields the list
            // only when the types agree.
            List<Data<PropDefine>> dat = obj as List<Data<PropDefine>>;
            foreach (var d in dat)
            {
                Transform childs = UITools.GetChildInstantiate(count, grid);
                UITools.AddChild(childs.gameObject, grid);
                childs.gameObject.SetActive(true);
                // Cells are named by config ID so that SortItem can find them.
                childs.name = d.t.ID.ToString();
                childs.GetComponent<PackageItem>().Show(GetSprite(d.t.IconName), d.count, d.t.Name);
                count += 1;
            }
            return;
        }

        if (type == typeof(ItemDefine))
        {
            List<Data<ItemDefine>> dat = obj as List<Data<ItemDefine>>;
            foreach (var d in dat)
            {
                Transform childs = UITools.GetChildInstantiate(count, grid);
                UITools.AddChild(childs.gameObject, grid);
                childs.gameObject.SetActive(true);
                childs.name = d.t.ID.ToString();
                var icon = d.t.Icon;
                // These three currency icon values are remapped to specific sprite names in icons;
                // any other value is used as the sprite name unchanged.
                if (d.t.Icon == "Gold")
                    icon = "6";
                if (d.t.Icon == "Energy")
                    icon = "nl (3)";
                if (d.t.Icon == "Diamond")
                    icon = "zuanshi (6)";
                childs.GetComponent<PackageItem>().Show(GetSprite(icon), d.count, d.t.Name);
                count += 1;
            }
            return;
        }

        if (type == typeof(MechaDefine))
        {
            List<Data<MechaDefine>> dat = obj as List<Data<MechaDefine>>;
            foreach (var d in dat)
            {
                Transform childs = UITools.GetChildInstantiate(count, grid);
                UITools.AddChild(childs.gameObject, grid);
                childs.gameObject.SetActive(true);
                childs.name = d.t.ID.ToString();
                // Mecha and skill cells pass true, which resizes the icon to 90x90 in PackageItem.
                childs.GetComponent<PackageItem>().Show(GetSprite(d.t.HeadIcon), d.count, d.t.Name, true);
                count += 1;
            }
            return;
        }

        if (type == typeof(SkillDefine))
        {
            List<Data<SkillDefine>> dat = obj as List<Data<SkillDefine>>;
            foreach (var d in dat)
            {
                Transform childs = UITools.GetChildInstantiate(count, grid);
                UITools.AddChild(childs.gameObject, grid);
                childs.gameObject.SetActive(true);
                childs.name = d.t.ID.ToString();
                childs.GetComponent<PackageItem>().Show(GetSprite(d.t.IconName), d.count, d.t.Name, true);
                count += 1;
            }
            return;
        }
    }

    void SetGridSize(int count)
    {
        // More than 4 rewards gives 150x150 cells with spacing big.z (0); 4 or fewer gives 200x200
        // cells with spacing smail.z (-6).
        bool isScale = count > 4 ? true : false;
        GridLayoutGroup grildLayout = grid.GetComponent<GridLayoutGroup>();
        grildLayout.cellSize = isScale ? new Vector2(smail.x, smail.y) : new Vector2(big.x, big.y);
        grildLayout.spacing = isScale ? new Vector2(big.z, 0) : new Vector2(smail.z, 0);
    }

    Sprite GetSprite(string iconName)
    {
        // Linear search that returns the first sprite with an exactly matching name, or null when
        // none matches, which leaves the Image with no sprite.
        foreach (var icon in icons)
        {
            if (icon.name == iconName)
                return icon;
        }
        return null;
    }

    void SetPrice(Text price, ShopDefine shopDef)
    {
        ConsumeType type = (ConsumeType)shopDef.ConsumeType;
        Image icon = price.transform.FindChild("ConsumeType").GetComponent<Image>();
        // RMB prices show as text only and hide the currency icon; other consume types show the
        // icon named after the ConsumeType member and the plain price.
        if (type == ConsumeType.RMB)
        {
            icon.gameObject.SetActive(false);
            float value = shopDef.Price;
            // For shop ID 50000001 the displayed value is replaced by operator type: 0.01 for CM,
            // 0.1 for CU, CT and None; any other operator keeps shopDef.Price.
            if (shopDef.ID == 50000001)
            {
                switch (BaseSingleton<SDKManager>.Instance.OperatorType)
                {
                    case SDKManager.OperatorTypeEnum.CM:
                        value = 0.01f;
                        break;

                    case SDKManager.OperatorTypeEnum.CU:
                        value = 0.1f;
                        break;

                    case SDKManager.OperatorTypeEnum.CT:
                        value = 0.1f;
                        break;

                    case SDKManager.OperatorTypeEnum.None:
                        value = 0.1f;
                        break;
                }
            }
            // The float is concatenated with the "$y" suffix, so a price of 6 shows as "6$y".
            price.text = value + "$y";
        }
        else
        {
            icon.gameObject.SetActive(true);
            icon.sprite = GetSprite(type.ToString());
            price.text = shopDef.Price.ToString();
        }
    }

    void OnClickClose(GameObject go)
    {
        // The UI is closed before CloseCall runs, so the callback runs after this panel has been
        // closed.
        BaseSingleton<UIManager>.Instance.CloseUI();
        if (CloseCall != null)
        {
            CloseCall();
        }
    }

    void OnClickButton(GameObject go)
    {
        // Free claim: grants without charging unless the package type is Black.
        if (buttonType == ButtonType.LJLQ && type != PackageController.PackageType.Black)
        {
            SaveData();
            GlobalEvent.DispatchPackageBuySuccess();
            BaseSingleton<UIManager>.Instance.CloseUI();
            // Refreshes the mecha view with the current selection, in case the grant added a
            // mecha.
            if (BaseSingleton<MechaController>.Instance != null)
            {
                BaseSingleton<MechaController>.Instance.Show(BaseSingleton<MainUIController>.Instance.SelectData.selectMecha);
            }
            BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.GetReward);
            if (OkCall != null)
            {
                OkCall();
            }
        }
        else
        {
            if (shopDef == null)
                return;

            // Charges the same value SetPrice displayed, including the override for shop ID
            // 50000001.
            float value = shopDef.Price;
            if (shopDef.ID == 50000001)
            {
                switch (BaseSingleton<SDKManager>.Instance.OperatorType)
                {
                    case SDKManager.OperatorTypeEnum.CM:
                        value = 0.01f;
                        break;

                    case SDKManager.OperatorTypeEnum.CU:
                        value = 0.1f;
                        break;

                    case SDKManager.OperatorTypeEnum.CT:
                        value = 0.1f;
                        break;

                    case SDKManager.OperatorTypeEnum.None:
                        value = 0.1f;
                        break;
                }
            }
            // Turning off raycasts blocks repeated taps while the purchase is pending; both
            // CheckBuy callbacks turn them back on.
            go.GetComponent<Image>().raycastTarget = false;
            LocalModel.Instance.CheckBuy(value, (ConsumeType)shopDef.ConsumeType, () =>
            {
                // def cannot be null here, because shopDef is set only when def exists;
                // non-repeatable packages are recorded through SaveFirstPackage.
                if (!def.IsRepeat)
                {
                    BaseSingleton<SaveDataManager>.Instance.SaveFirstPackage(def.ID);
                }
                go.GetComponent<Image>().raycastTarget = true;
                SaveData();
                // While the stored GuideIndex is 28, a successful purchase also saves item 40001
                // with count 9999.
                if (PlayerPrefs.GetInt("GuideIndex") == 28)
                {
                    BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(40001, 9999));
                }
                GlobalEvent.DispatchPackageBuySuccess();
                BaseSingleton<UIManager>.Instance.CloseUI();
                if (BaseSingleton<MechaController>.Instance != null)
                {
                    BaseSingleton<MechaController>.Instance.Show(BaseSingleton<MainUIController>.Instance.SelectData.selectMecha);
                }
                BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.GetReward);
                if (OkCall != null)
                {
                    OkCall();
                }
            }, true, shopDef.ShopPoint, () =>
            {
                // The second callback only re-enables the button, so the panel stays open and
                // nothing is granted.
                go.GetComponent<Image>().raycastTarget = true;
            });
        }
    }

    void SaveData()
    {
        // Re-parses the same strings InitPackageItem displayed, so the saved rewards match the
        // grid.
        List<Data<PropDefine>> propDat = GetListData<PropDefine>(def != null ? def.LinkPropID : data_Package.LinkPropID);
        List<Data<ItemDefine>> itemDat = GetListData<ItemDefine>(def != null ? def.LinkItemID : data_Package.LinkItemID);
        List<Data<MechaDefine>> mechaDat = GetListData<MechaDefine>(def != null ? def.LinkMechaID : data_Package.LinkMechaID);
        List<Data<SkillDefine>> skillDat = GetListData<SkillDefine>(def != null ? def.LinkMapSkillID : data_Package.LinkMapSkillID);

        if (propDat != null)
        {
            foreach (var d in propDat)
            {
                // Props and items both go through SaveItemData with the parsed count.
                BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(d.t.ID, d.count));
            }
        }

        if (itemDat != null)
        {
            foreach (var d in itemDat)
            {
                BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(d.t.ID, d.count));
            }
        }

        if (mechaDat != null)
        {
            foreach (var d in mechaDat)
            {
                // Mechas are saved at their DefaultStar; the parsed count is ignored.
                BaseSingleton<SaveDataManager>.Instance.SaveMechaData(new SaveDataManager.MechaData(d.t.ID, d.t.DefaultStar));
            }
        }

        if (skillDat != null)
        {
            foreach (var d in skillDat)
            {
                // Map skills are saved by ID only; the parsed count is ignored.
                BaseSingleton<SaveDataManager>.Instance.SaveMapSkill(new SaveDataManager.MapSkillData(d.t.ID));
            }
        }
    }


    #region 获取当前数据

    List<Data<T>> GetListData<T>(string ID)
    {
        // Entries are "id=count" or a bare "id" with count 1, so "1001=5/1002" gives (1001, 5) and
        // (1002, 1).
        string[] idSprit = ID.Split('/');
        if (ID.Length == 0)
        {
            // An empty string yields null, which every caller checks before use.
            return null;
        }
        else
        {
            List<SaveDataManager.ItemData> idCounts = new List<SaveDataManager.ItemData>();
            foreach (var id in idSprit)
            {
                var s = id.Split('=');
                // uint.Parse and int.Parse throw FormatException on non-numeric text, which stops
                // the whole display or grant.
                idCounts.Add(new SaveDataManager.ItemData(uint.Parse(s[0]), s.Length > 1 ? int.Parse(s[1]) : 1));
            }

            Type type = typeof(T);
            List<Data<T>> result = new List<Data<T>>();
            if (type == typeof(PropDefine))
            {
                foreach (var s in idCounts)
                {
                    var def = PropConfigHelper.Instance.Get(s.itemID);
                    // Casting through object lets the concrete config type be returned as T; only
                    // the branch matching T runs, and any other T yields an empty list rather than
                    // null.
                    result.Add(new Data<T>(s.itemCount, (T)(object)def));
                }
            }

            if (type == typeof(ItemDefine))
            {
                foreach (var s in idCounts)
                {
                    var def = ItemConfigHelper.Instance.Get(s.itemID);
                    result.Add(new Data<T>(s.itemCount, (T)(object)def));
                }
            }

            if (type == typeof(MechaDefine))
            {
                foreach (var s in idCounts)
                {
                    var def = MechaConfigHelper.Instance.Get(s.itemID);
                    result.Add(new Data<T>(s.itemCount, (T)(object)def));
                }
            }

            if (type == typeof(SkillDefine))
            {
                foreach (var s in idCounts)
                {
                    var def = SkillConfigHelper.Instance.Get(s.itemID);
                    result.Add(new Data<T>(s.itemCount, (T)(object)def));
                }
            }

            return result;
        }
    }

    #endregion
}
