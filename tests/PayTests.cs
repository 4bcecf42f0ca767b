/*
 * Tests of LocalModel.CheckBuy, run against the menu that Menu builds. Menu is also the base that
 * SignTests and StorePrefabs build on. The tests check that gold and diamonds are deducted and
 * saved before the reward callback runs, that the purchase tip shows and then hides, and that a
 * shortfall opens the matching currency Package screen instead of paying. They also check that a
 * real-money purchase runs its success or failure callback only after the billing answer arrives,
 * which the test controls through AndroidJavaObject.billingAnswer.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PayTests
{
    /// <summary>The menu with its "Canvas" (where tips show) and the tip prefab; gold and diamonds in the bag.</summary>
    public static UIManager Menu(int gold, int diamonds)
    {
        Fixture.Boot();
        UIManager ui = Fixture.Menu();
        // Tip looks the tip clone up under an object named "Canvas", so this object must exist
        // before any purchase shows a tip.
        new GameObject("Canvas");
        GameObject tip = Fixture.Prefab("UIPrefab/OkBuyTip");
        tip.AddComponent<OkBuyTip>().icons = new Sprite[0];
        Fixture.Add<Image>(tip, "Image");
        // Both balances are stored as floats under "Gold" and "Diamond", which is why the tests
        // read them back with PlayerPrefs.GetFloat.
        SaveDataManager.Instance.Save<float>(gold, "Gold");
        SaveDataManager.Instance.Save<float>(diamonds, "Diamond");
        return ui;
    }

    /// <summary>
    /// Transform.Find returns null when no tip was ever instantiated, so this throws in that case
    /// rather than returning false.
    /// </summary>
    static bool Tip() { return GameObject.Find("Canvas").transform.Find("OkBuyTip(Clone)").gameObject.activeSelf; }

    [Fact]
    public void GoldAndDiamondsAreDeductedThenTheRewardSaved()
    {
        Menu(3000, 100);
        // Starting from 3000 gold, a 1000 cost already shows 2000 on item 40001 inside the
        // callback, so the deduction is saved before the reward runs.
        LocalModel.Instance.CheckBuy(1000, ConsumeType.Gold, () =>
        {
            Assert.Equal(2000, SaveDataManager.Instance.GetItemData(40001).itemCount);
            SaveDataManager.Instance.SaveItemData(new SaveDataManager.ItemData(101, 3));
        });
        // A saved bag entry is written as "id|count".
        Assert.Equal("101|3", PlayerPrefs.GetString("BagData"));
        Assert.True(Tip());
        // Two seconds of engine time are enough for the tip to deactivate.
        Engine.Run(2);
        Assert.False(Tip());

        // With 100 diamonds and a cost of 60, 40 remain, bag entries are joined by '/', and the
        // CostDiamodNumber mission counts the 60 spent.
        LocalModel.Instance.CheckBuy(60, ConsumeType.Diamond, () => SaveDataManager.Instance.SaveItemData(new SaveDataManager.ItemData(102, 1)), false);
        Assert.Equal(40, PlayerPrefs.GetFloat("Diamond"));
        Assert.Equal("101|3/102|1", PlayerPrefs.GetString("BagData"));
        Assert.Equal(60, SaveDataManager.Instance.GetMissionData((uint)SaveDataManager.MissionCategory.CostDiamodNumber).count);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void GoldAndDiamondsSavedAfterTheDataWasClearedStartFromNothing()
    {
        Fixture.Boot();
        SaveDataManager.Instance.DeleteAll();
        // The reward string here uses "id/count" pairs joined by '|', the opposite separators to
        // BagData; 40001 lands in "Gold" and 40002 in "Diamond", even though DeleteAll cleared
        // them first.
        RewardDialogManager.SaveData("40001/2000|40002/20");
        Assert.Equal(2000, PlayerPrefs.GetFloat("Gold"));
        Assert.Equal(20, PlayerPrefs.GetFloat("Diamond"));
    }

    [Theory]
    [InlineData(ConsumeType.Gold, 40u)]
    [InlineData(ConsumeType.Diamond, 41u)]
    public void AShortfallOpensTheCurrencyPackage(ConsumeType type, uint package)
    {
        // 999 gold and 99 diamonds are each one short of 1000, so either type of purchase fails;
        // neither balance changes and the callback never runs.
        UIManager ui = Menu(999, 99);
        bool bought = false;
        LocalModel.Instance.CheckBuy(1000, type, () => bought = true);
        Assert.False(bought);
        Assert.Equal(999, PlayerPrefs.GetFloat("Gold"));
        Assert.Equal(99, PlayerPrefs.GetFloat("Diamond"));
        Assert.Equal("Package", ui.GetCurrentUI().name);
        Assert.Equal(package, ui.GetCurrentUI().GetComponent<UIArgs>().Args[0]);
    }

    [Fact]
    public void RealMoneyPaysOnlyWhenTheBillingAnswersPaid()
    {
        Menu(0, 0);
        string result = null;
        // The callback result stays null right after the call because the billing answer arrives
        // later; with the default answer, 0.1 s is enough to reach the failure callback, and
        // setting the answer to "1" reaches the success callback instead.
        System.Action pay = () => LocalModel.Instance.CheckBuy(6, ConsumeType.RMB, () => result = "paid", false, 1, () => result = "failed");
        pay();
        Assert.Null(result);
        Engine.Run(0.1f);
        Assert.Equal("failed", result);

        AndroidJavaObject.billingAnswer = "1";
        pay();
        Engine.Run(0.1f);
        Assert.Equal("paid", result);
    }
}
