/*
 * Drives the buy dialog for item 30002 through its Add, Reduce and BuyBtn buttons. It checks the
 * shown count and price, and after buying it checks the saved diamond and item counts, the
 * diamond-spend mission counter and that no UI is left open. OpenBuyKey registers and opens the
 * dialog, and Text reads a label by its child name.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BuyItemTests
{
    /// <summary>The mecha key (30002) sells for 40 diamonds a piece (its shop row 60000002).</summary>
    static GameObject OpenBuyKey()
    {
        // The prefab must be registered before Open can build the dialog by name.
        StorePrefabs.BuyItem();
        return StorePrefabs.Open("BuyItem", new BuyItem.ToCommitData("30002", BuyItem.DataType.ItemType));
    }

    static string Text(GameObject dialog, string name)
    {
        return StorePrefabs.Find(dialog, name).GetComponent<Text>().text;
    }

    [Fact]
    public void BuyingTakesPriceTimesCountAndSavesTheItems()
    {
        StorePrefabs.Menu();
        // Gives 200 of item 40002, the diamonds the purchase spends.
        SaveDataManager.Instance.SaveItemData(new SaveDataManager.ItemData(40002, 200));
        GameObject dialog = OpenBuyKey();
        Fixture.Click(StorePrefabs.Find(dialog, "Add"));
        Fixture.Click(StorePrefabs.Find(dialog, "Add"));
        // The dialog opens at count 1, so two Adds make 3, and 3 × 40 gives a price of 120.
        Assert.Equal("3", Text(dialog, "Count"));
        Assert.Equal("120", Text(dialog, "Price"));

        Fixture.Click(StorePrefabs.Find(dialog, "BuyBtn"));
        // 200 diamonds minus the 120 price leaves 80.
        Assert.Equal(80, StorePrefabs.Count(40002));
        Assert.Equal(3, StorePrefabs.Count(30002));
        Assert.Equal(120, SaveDataManager.Instance.GetMissionData((uint)SaveDataManager.MissionCategory.CostDiamodNumber).count);
        // Buying closes the dialog, so the open UI count falls back to zero.
        Assert.Equal(0, UIManager.Instance.GetUICount());
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void TheCountStopsAtZeroWhereBuyingIsOff()
    {
        StorePrefabs.Menu();
        GameObject dialog = OpenBuyKey();
        Fixture.Click(StorePrefabs.Find(dialog, "Reduce"));
        Assert.Equal("0", Text(dialog, "Count"));
        Assert.Equal("0", Text(dialog, "Price"));
        // At count 0, BuyBtn and Reduce stop taking clicks; a single Add turns buying back on.
        Assert.False(StorePrefabs.Find(dialog, "BuyBtn").GetComponent<Image>().raycastTarget);
        Assert.False(StorePrefabs.Find(dialog, "Reduce").GetComponent<Image>().raycastTarget);
        Fixture.Click(StorePrefabs.Find(dialog, "Add"));
        Assert.True(StorePrefabs.Find(dialog, "BuyBtn").GetComponent<Image>().raycastTarget);
    }
}
