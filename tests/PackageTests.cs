/*
 * Tests the package popup and the reward dialog on StorePrefabs' menu. It reads the opened pack
 * from the current screen's UIArgs and the item counts from StorePrefabs.Count. Paid packs go
 * through AndroidJavaObject.billingAnswer, and the FirstPackage key in PlayerPrefs shows whether a
 * pack was recorded.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PackageTests
{
    static object[] Args()
    {
        // The arguments the topmost screen was opened with: its pack id, or a view type and then
        // the pack.
        return UIManager.Instance.GetCurrentUI().GetComponent<UIArgs>().Args;
    }

    static GameObject Button()
    {
        return StorePrefabs.Find(UIManager.Instance.GetCurrentUI(), "Button");
    }

    [Fact]
    public void TheChainOpensItsPacksInOrderFreeClaimedPaidBoughtOrClosed()
    {
        StorePrefabs.Menu();
        StorePrefabs.Package();
        bool done = false;
        // The chain opens the three packs one after another and calls the callback after the last;
        // each step waits for a short engine run.
        LocalModel.Instance.SDKPackage(LocalModel.EPackageType.FreeXiuLian, LocalModel.EPackageType.PayLimitOne,
            LocalModel.EPackageType.PayNewPlayer, () => done = true);
        Engine.Run(0.05f);
        // The free pack opens as a GetPackage view of pack 56, and claiming it gives two of each
        // bag item.
        Assert.Equal(new object[] { PackageController.ViewType.GetPackage, 56u }, Args());
        Fixture.Click(Button());
        Assert.Equal(2, StorePrefabs.Count(50001));
        Assert.Equal(2, StorePrefabs.Count(50002));

        Engine.Run(0.05f);
        Assert.Equal(new object[] { 4u }, Args());
        // Back on pack 4 closes it without buying, and the chain moves on.
        Fixture.Click(StorePrefabs.Find(UIManager.Instance.GetCurrentUI(), "Back"));

        Engine.Run(0.05f);
        Assert.Equal(new object[] { 18u }, Args());
        int diamond = StorePrefabs.Count(40002);
        // A billing answer of 1 counts as paid: pack 18 gives 500 diamonds, is recorded in
        // FirstPackage, runs the callback and leaves no screen open.
        AndroidJavaObject.billingAnswer = "1";
        Fixture.Click(Button());
        Engine.Run(0.1f);
        Assert.Equal(diamond + 500, StorePrefabs.Count(40002));
        Assert.Equal("18", PlayerPrefs.GetString("FirstPackage"));
        Assert.True(done);
        Assert.Equal(0, UIManager.Instance.GetUICount());
        Assert.Empty(Engine.exceptions);
    }

    /// <summary>Without arguments the popup shows an empty pack that its button closes; in the pack view the per-value
    /// display settings size the button, 700x600 for the big range.</summary>
    [Fact]
    public void ThePopupOpensWithoutArgumentsAndItsSettingsSizeTheButton()
    {
        StorePrefabs.Menu();
        StorePrefabs.Package();
        StorePrefabs.Open("Package");
        Fixture.Click(Button());
        Assert.Equal(0, UIManager.Instance.GetUICount());

        // The config is shared state, so the flag is restored before the assert can fail.
        LocalModel.Instance.config_PACKAGE.isButtonBigRange = true;
        StorePrefabs.Open("Package", 7u);
        Vector2 size = Button().GetComponent<RectTransform>().sizeDelta;
        LocalModel.Instance.config_PACKAGE.isButtonBigRange = false;
        Assert.Equal(new Vector2(700, 600), size);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void ARealMoneyPackIsNotGivenWhenBillingAnswersUnpaid()
    {
        StorePrefabs.Menu();
        StorePrefabs.Package();
        int diamond = StorePrefabs.Count(40002);
        StorePrefabs.Open("Package", 18u);
        GameObject button = Button();
        // The button stops taking raycasts while the purchase waits and takes them again after 0.1
        // s; no diamonds arrive, nothing is recorded and the popup stays open.
        Fixture.Click(button);
        Assert.False(button.GetComponent<Image>().raycastTarget);
        Engine.Run(0.1f);
        Assert.True(button.GetComponent<Image>().raycastTarget);
        Assert.Equal(diamond, StorePrefabs.Count(40002));
        Assert.False(PlayerPrefs.HasKey("FirstPackage"));
        Assert.Equal("Package", UIManager.Instance.GetCurrentUI().name);
    }

    [Fact]
    public void ADiamondPackIsPaidAndGivenAndARepeatableOneIsNotRecorded()
    {
        StorePrefabs.Menu();
        StorePrefabs.Package();
        SaveDataManager.Instance.SaveItemData(new SaveDataManager.ItemData(40002, 50));
        // 50 diamonds fall short of pack 40's price, so the click opens pack 41; adding 100 more
        // (150 in all) lets the same button pay 100, leaving 50 and giving 10000 gold with no
        // FirstPackage record.
        StorePrefabs.Open("Package", 40u);
        GameObject button = Button();
        Fixture.Click(button);
        Assert.Equal(new object[] { 41u }, Args());
        UIManager.Instance.CloseUI();
        SaveDataManager.Instance.SaveItemData(new SaveDataManager.ItemData(40002, 100));
        Fixture.Click(button);
        Assert.Equal(50, StorePrefabs.Count(40002));
        Assert.Equal(10000, StorePrefabs.Count(40001));
        Assert.False(PlayerPrefs.HasKey("FirstPackage"));
        Assert.Equal(0, UIManager.Instance.GetUICount());
    }

    static string[] Shown(Transform list)
    {
        // The texts of the active entries' Des children, in child order; hidden entries are
        // skipped.
        return list.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.Find("Des").GetComponent<Text>().text).ToArray();
    }

    /// <summary>The reward popup lists a pack's props and then its items, four entries a page.</summary>
    [Fact]
    public void TheRewardDialogListsEveryEntryFourAPage()
    {
        StorePrefabs.Menu();
        StorePrefabs.RewardDialogPrefab();
        GameObject dialog = StorePrefabs.Open("RewardDialog", RewardDialogManager.RewardType.GetStarReward, RewardState.CanGet, 62u);
        Assert.Equal(new[] { "能量", "机甲钥匙", "钻石" }, Shown(StorePrefabs.Find(dialog, "newGrid").transform));
        Assert.Equal(new[] { "能量", "机甲钥匙", "钻石" }, Shown(StorePrefabs.Find(dialog, "Grid").transform.GetChild(0)));
        UIManager.Instance.CloseUI();

        // Six entries at four a page make two pages, four and then two, with props before items.
        dialog = StorePrefabs.Open("RewardDialog", RewardDialogManager.RewardType.Activity, RewardState.CanGet, "101/1|102/1|103/1|104/1|40001/10|40002/5");
        Transform grid = StorePrefabs.Find(dialog, "Grid").transform;
        Assert.Equal(2, grid.childCount);
        Assert.Equal(new[] { "冰冻", "时光倒流", "轰炸", "能量" }, Shown(grid.GetChild(0)));
        Assert.Equal(new[] { "金币", "钻石" }, Shown(grid.GetChild(1)));
        Assert.Empty(Engine.exceptions);
    }

    /// <summary>A reward already claimed (or not yet due) shows its dialog; a tap on the background only closes it.</summary>
    [Fact]
    public void ARewardThatCannotBeGotIsNotGivenByATapOnTheBackground()
    {
        StorePrefabs.Menu();
        StorePrefabs.RewardDialogPrefab();
        // The reward is marked Claimed, so tapping Bg neither gives the 2000 gold nor calls
        // okCall.
        GameObject dialog = StorePrefabs.Open("RewardDialog", RewardDialogManager.RewardType.Sign, RewardState.Claimed, "40001/2000");
        bool ok = false;
        dialog.GetComponent<RewardDialogManager>().okCall = () => ok = true;
        Fixture.Click(StorePrefabs.Find(dialog, "Bg"));
        Assert.Equal(0, StorePrefabs.Count(40001));
        Assert.False(ok);
        Assert.Equal(0, UIManager.Instance.GetUICount());
    }
}
