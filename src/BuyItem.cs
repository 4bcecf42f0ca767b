/*
 * Purchase dialog for one shop entry. Awake finds the child controls by name, and Start wires the
 * buttons, reads the ToCommitData passed through UIArgs and calls Show, which loads the item or
 * prop definition and its ShopDefine row. Refresh then keeps the count label, total price and
 * button states in step with currCount. Buying hands the total price to LocalModel.CheckBuy, and
 * the work after purchase lives in its callback: save the items, send view refresh events, run
 * OnBuyOk, play a sound and close the UI.
 */
using gamedef;
using UnityEngine;
using System;
using UnityEngine.UI;

public class BuyItem : MonoBehaviour
{
    /// <summary>
    /// Chooses which config table Show reads LinkID from: PropType goes through PropConfigHelper
    /// and ItemType through ItemConfigHelper.
    /// </summary>
    public enum DataType
    {
        /// <summary>
        /// 点击商店图片打开的时候要打开这个类型
        /// </summary>
        PropType,
        /// <summary>
        /// 金币或者是钻石打开这个类型
        /// </summary>
        ItemType
    }

    /// <summary>
    /// 将要提交的数据
    /// </summary>
    public class ToCommitData
    {
        /// <summary>
        /// 获取的商品的ID，采用的是LinkID
        /// </summary>
        public string LinkID;
        /// <summary>
        /// 数据类型
        /// </summary>
        public DataType type;
        /// <summary>
        /// 将要传入的参数
        /// </summary>
        /// <param name="LinkID">将要显示的ID</param>
        /// <param name="type">对应的枚举</param>
        public ToCommitData(string LinkID = "", DataType type = DataType.ItemType)
        {
            this.LinkID = LinkID;
            this.type = type;
        }
    }

  
    /// <summary>
    /// Filled by GetItem from the first UIArgs argument, and Show reads its type and LinkID, so it
    /// must be set before Show runs.
    /// </summary>
    public ToCommitData data_toCommit; //存储提交上来的数据
    private Image itemIcon; //物品的图片
    private Text itemName; //物品的名字
    private Text itemDes; //物品的描述
    private Text itemCount; //物品的买的数量
    /// <summary>
    /// Assigned in the inspector, and GetSprite matches config icon names against the names of
    /// these sprites.
    /// </summary>
    public Sprite[] icons; //物品的所有图片
    private GameObject back; //退出购买
    private GameObject addBtn;//增加物品数量
    private GameObject reduceBtn;//减少物品数量
    private GameObject buyBtn;//购买物品
    private Text price;//物品价格
    private int currCount;//现在的物品数量
    /// <summary>
    /// Set only in Show, while Refresh and OnClickBuy read its Price, ConsumeType, LinkID and
    /// ShopPoint, so both depend on Show having run first.
    /// </summary>
    private ShopDefine shopItem;//和物品绑定的ShopDefine，方便存储数据

    /// <summary>
    /// 买完成后执行的函数
    /// </summary>
    public Action OnBuyOk;


    #region Unity回调函数
    void Awake()
    {
        // Each lookup searches the whole child hierarchy by object name, so renaming a child in
        // the prefab breaks the matching field.
        itemIcon = UITools.RecursiveSearch(this.transform, "itemIcon").GetComponent<Image>();
        itemDes = UITools.RecursiveSearch(this.transform, "itemDes").GetComponent<Text>();
        itemName = UITools.RecursiveSearch(this.transform, "itemName").GetComponent<Text>();
        itemCount = UITools.RecursiveSearch(this.transform, "Count").GetComponent<Text>();
        back = UITools.RecursiveSearch(this.transform, "Back").gameObject;
        buyBtn = UITools.RecursiveSearch(this.transform, "BuyBtn").gameObject;
        addBtn = UITools.RecursiveSearch(this.transform, "Add").gameObject;
        reduceBtn = UITools.RecursiveSearch(this.transform, "Reduce").gameObject;
        price = UITools.RecursiveSearch(this.transform, "Price").GetComponent<Text>();
    }
    void Start()
    {
        // The count starts at one unit before Show writes it to the count label.
        currCount = 1;
        UIEventListenerForUGUI.Get(back).onClick = OnClickBack;
        UIEventListenerForUGUI.Get(addBtn).onClick = (GameObject go) =>
        {
            currCount += 1;
            Refresh();
        };
        UIEventListenerForUGUI.Get(reduceBtn).onClick = (GameObject go) =>
        {
            // The count can reach zero but not go below it, and at zero Refresh blacks out and
            // disables the reduce and buy buttons.
            if (currCount > 0)
            {
                currCount -= 1;
                Refresh();
            }
        };
        UIEventListenerForUGUI.Get(buyBtn).onClick = OnClickBuy;
        // GetItem must come before Show, which reads data_toCommit.
        GetItem();
        Show();
    }
    #endregion 

    #region 点击按钮回调函数
    /// <summary>
    /// 点击退出界面
    /// </summary>
    /// <param name="go"></param>
    private void OnClickBack(GameObject go)
    {
        UIManager.Instance.CloseUI();
    }
    /// <summary>
    /// 获取物品，获取传进来的物品
    /// </summary>
    void GetItem()
    {
        UIArgs args = GetComponent<UIArgs>();
        if (args != null)
        {
            // The first argument is cast to ToCommitData, and the cast throws if another type was
            // passed.
            data_toCommit = (ToCommitData)args.Args[0];
        }
    }

    /// <summary>
    /// 点击购买
    /// </summary>
    /// <param name="go"></param>
    private void OnClickBuy(GameObject go)
    {
        // The total cost is unit price times count, so Price 50 with count 3 asks CheckBuy for 150
        // in the shop row's consume type.
        LocalModel.Instance.CheckBuy(shopItem.Price*currCount ,(ConsumeType)shopItem.ConsumeType,
            () => {
                //通知存储中心
                SaveDataManager.Instance.SaveItemData(new SaveDataManager.ItemData(shopItem.LinkID, currCount));
                //发送信息;
                MechaController.DispatchRefreshMechaView();
                RaffleBoxManager.DispatchRefreshBoxView();
                //运行购买成功后的函数
                if (OnBuyOk != null)
                    OnBuyOk();
                //播放声音资源

                AudioManager.Instance.PlaySound(AudioManager.Type.GetReward);

                // Closing comes last so the save, the events and OnBuyOk all run before the dialog
                // goes away.
                UIManager.Instance.CloseUI();
            },
            true , shopItem.ShopPoint
        );
    }
    #endregion

    #region 显示图片
    /// <summary>
    /// 显示传进进来的数据
    /// </summary>
    void Show()
    {
        switch (data_toCommit.type)
        {
            case DataType.ItemType:
                // LinkID must hold a numeric string here, because uint.Parse throws otherwise.
                uint itemID = uint.Parse(data_toCommit.LinkID);
                ItemDefine define = ItemConfigHelper.Instance.Get(itemID);
                itemIcon.sprite = GetSprite(define.Icon);
                itemDes.text = define.Desc;
                itemCount.text = currCount.ToString();
                itemName.text = define.Name;
                // The shop row is found through the item definition's LinkID, not through the ID
                // passed in.
                shopItem = ShopConfigHelper.Instance.Get(define.LinkID);
                // The currency icon beside the price is the sprite named after the ConsumeType
                // enum value.
                UITools.RecursiveSearch(price.transform, "Image").GetComponent<Image>().sprite = GetSprite(((ConsumeType)shopItem.ConsumeType).ToString());
                break;
            case DataType.PropType: //道具在背包里面暂时不用
                Debug.Log(data_toCommit.LinkID);
                uint propID = uint.Parse(data_toCommit.LinkID);
                PropDefine prodefine = PropConfigHelper.Instance.Get(propID);
                itemIcon.sprite = GetSprite(prodefine.IconName);
                itemDes.text = prodefine.Desc;
                //赶紧创建一个itemData保存
                SaveDataManager.Instance.SaveItemData(new SaveDataManager.ItemData(prodefine.ID, 0));
                // By this point a zero-count ItemData for this prop's ID has already been saved.
                itemCount.text = currCount.ToString();
                itemName.text = prodefine.Name;
                // The prop path finds its shop row by LinkShopID and leaves the price currency
                // icon as it was.
                shopItem = ShopConfigHelper.Instance.Get(prodefine.LinkShopID);
                break;
        }
        // Refresh recomputes the price from shopItem, which both cases have just set.
        Refresh();
    }

    /// <summary>
    /// 刷新界面的数量和价格
    /// </summary>
    private void Refresh()
    {
        // The price shown is the total, so count 4 at a unit price of 25 shows 100.
        price.text = (currCount *shopItem.Price).ToString();

        itemCount.text = currCount.ToString();
        // At zero both buttons stop receiving raycasts, so neither click handler can fire, and any
        // positive count turns them back on.
        if (currCount <= 0)
        {
            reduceBtn.GetComponent<Image>().raycastTarget = false;
            reduceBtn.GetComponent<Image>().color = Color.black;
            buyBtn.GetComponent<Image>().color = Color.black;
            buyBtn.GetComponent<Image>().raycastTarget = false;
            buyBtn.transform.FindChild("Image").GetComponent<Image>().color = Color.black;
        }
        else
        {
            reduceBtn.GetComponent<Image>().raycastTarget = true;
            reduceBtn.GetComponent<Image>().color = Color.white;
            buyBtn.GetComponent<Image>().color = Color.white;
            buyBtn.GetComponent<Image>().raycastTarget = true;
            buyBtn.transform.FindChild("Image").GetComponent<Image>().color = Color.white;
        }
    }
    /// <summary>
    /// 配置表里面的sprite和传进来的相等就可以了
    /// </summary>
    /// <param name="iconName"></param>
    /// <returns></returns>
    private Sprite GetSprite(string iconName)
    {
        // Linear search by sprite name, where the first match wins and null comes back when none
        // matches, which leaves the Image without a sprite.
        foreach (var item in icons)
        {
            if (item.name == iconName) return item;
        }
        return null;
    }

    #endregion
}
