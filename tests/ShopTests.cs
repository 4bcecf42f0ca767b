/*
 * Tests of ShopController. OpenShop builds the Package screen and a Shop screen with one ShopItem
 * row template, then opens the shop. Items lists only the active rows under Content, and Names
 * reads their Name texts. The tests check each tab's rows in shop sort order and that buying a
 * prop deducts gold and counts a mission. They also check that a pack row opens its Package, that
 * a one-time pack already bought is greyed and moved last, and that the limited-time pack rotates
 * when its time runs out.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
    static GameObject OpenShop()
    {
        StorePrefabs.Package();
        // Every row field sits under this template, which the controller copies for each row.
        const string item = "Scroll View/Viewport/Content/Item/";
        GameObject s = StorePrefabs.Screen("Shop", "Bottom/GoldBtn/Icon:I", "Bottom/EnergyBtn/Icon:I", "Bottom/PropBtn/Icon:I",
            "Bottom/RechargeBtn/Icon:I", "Bottom/PackageBtn/Icon:I", "Bottom/ItemBtn/Icon:I", "Top/Back", "Scroll View:S",
            "Scroll View/Viewport/Content:G", item + "Bg/Image:I", item + "Icon:IB", item + "Name:TO", item + "TagBg:I", item + "TagBg/Discount:T",
            item + "Count:T", item + "Desc:T", item + "Bottom/Price:T", item + "Bottom/Price/Image:I", item + "Image:I", item + "Mask:B",
            item + "HasBuy", item + "Tip:I", "Right/LimitTimePackage/Bg:I", "Right/LimitTimePackage/Time:T",
            "Right/LimitTimePackage/PriceIcon:I", "Right/LimitTimePackage/Price:T");
        // Each Bottom tab gets an Image besides the icon child it already has.
        foreach (Transform tab in s.transform.Find("Bottom")) tab.gameObject.AddComponent<Image>();
        s.AddComponent<ShopController>().icons = new Sprite[0];
        // The ScrollRect needs its content set to the Content object, where the rows are placed.
        Fixture.Child(s, "Scroll View").GetComponent<ScrollRect>().content = (RectTransform)Fixture.Child(s, "Scroll View/Viewport/Content").transform;
        // The template row's ShopItem needs its Tip child assigned.
        Fixture.Add<ShopItem>(s, item.TrimEnd('/')).tips = Fixture.Child(s, item + "Tip");
        return StorePrefabs.Open("Shop");
    }

    static Transform[] Items(GameObject shop)
    {
        return StorePrefabs.Find(shop, "Content").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
    }

    static string[] Names(GameObject shop)
    {
        return Items(shop).Select(t => t.Find("Name").GetComponent<Text>().text).ToArray();
    }

    [Fact]
    public void ATabListsItsRowsByShopSortAPropIsBoughtAndAPackRowOpensItsPackage()
    {
        StorePrefabs.Menu();
        SaveDataManager.Instance.SaveItemData(new SaveDataManager.ItemData(40001, 5000));
        GameObject shop = OpenShop();
        // Without a click, the shop opens on the props tab, showing four rows.
        Assert.Equal(new[] { "能量", "轰炸", "时光倒流", "冰冻" }, Names(shop));

        // Tapping the first row's Icon buys it: gold falls from 5000 to 3000, item 104 reaches 4
        // and the BuyItemCount mission counts one purchase.
        Fixture.Click(Items(shop)[0].Find("Icon").gameObject);
        Assert.Equal(3000, StorePrefabs.Count(40001));
        Assert.Equal(4, StorePrefabs.Count(104));
        Assert.Equal(1, SaveDataManager.Instance.GetMissionData((uint)SaveDataManager.MissionCategory.BuyItemCount).count);

        Fixture.Click(StorePrefabs.Find(shop, "PackageBtn"));
        Assert.Equal(new[] { "首充礼包", "道具大礼包", "限时礼包", "超值限时礼包" }, Names(shop));
        // A pack row opens the Package screen rather than buying, with the package id, 7 here,
        // passed as Args[0].
        Fixture.Click(Items(shop)[1].Find("Icon").gameObject);
        GameObject package = UIManager.Instance.GetCurrentUI();
        Assert.Equal("Package", package.name);
        Assert.Equal(7u, package.GetComponent<UIArgs>().Args[0]);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void AOneTimePackAlreadyBoughtIsGreyedAndListedLast()
    {
        StorePrefabs.Menu();
        // Package 2 is marked as bought; on the packs tab that row moves from first to last and
        // shows HasBuy.
        SaveDataManager.Instance.SaveFirstPackage(2);
        GameObject shop = OpenShop();
        Fixture.Click(StorePrefabs.Find(shop, "PackageBtn"));
        Assert.Equal(new[] { "道具大礼包", "限时礼包", "超值限时礼包", "首充礼包" }, Names(shop));
        Assert.True(Items(shop)[3].Find("HasBuy").gameObject.activeSelf);
        Assert.False(Items(shop)[0].Find("HasBuy").gameObject.activeSelf);
    }

    /// <summary>The limited-time pack (50000003 = package 4, then 50000004 = package 5, each for ShopLimitTime 3600 s)
    /// moves on when its time runs out, while the shop is open or while the player is away.</summary>
    [Theory]
    [InlineData(0.5f, 0, 5u)]
    [InlineData(10f, 1000, 5u)]
    [InlineData(10f, 7200, 4u)]
    public void TheLimitedTimePackRotates(float remain, int secondsAway, uint package)
    {
        StorePrefabs.Menu();
        // The saved pack, 50000003, has the given seconds left and was saved the given seconds
        // ago. With 0.5 s left, the one-second run below outlasts it. With 10 s left, 1000 s away
        // ends it and moves to package 5. 7200 s away also outlasts package 5's 3600 s turn,
        // bringing package 4 back.
        SaveDataManager.Instance.SaveShopLimitData(new SaveDataManager.ShopLimitData(50000003, remain, DateTime.Now.AddSeconds(-secondsAway)));
        GameObject shop = OpenShop();
        // One second of engine time lets the open shop count the pack's time down before the tap.
        Engine.Run(1);
        Fixture.Click(StorePrefabs.Find(StorePrefabs.Find(shop, "LimitTimePackage"), "Bg"));
        Assert.Equal(package, UIManager.Instance.GetCurrentUI().GetComponent<UIArgs>().Args[0]);
    }
}
