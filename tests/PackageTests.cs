using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PackageTests
{
    static object[] Args()
    {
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
        LocalModel.Instance.SDKPackage(LocalModel.EPackageType.FreeXiuLian, LocalModel.EPackageType.PayLimitOne,
            LocalModel.EPackageType.PayNewPlayer, () => done = true);
        Engine.Run(0.05f);
        Assert.Equal(new object[] { PackageController.ViewType.GetPackage, 56u }, Args());
        Fixture.Click(Button());
        Assert.Equal(2, StorePrefabs.Count(50001));
        Assert.Equal(2, StorePrefabs.Count(50002));

        Engine.Run(0.05f);
        Assert.Equal(new object[] { 4u }, Args());
        Fixture.Click(StorePrefabs.Find(UIManager.Instance.GetCurrentUI(), "Back"));

        Engine.Run(0.05f);
        Assert.Equal(new object[] { 18u }, Args());
        int diamond = StorePrefabs.Count(40002);
        AndroidJavaObject.billingAnswer = "1";
        Fixture.Click(Button());
        Engine.Run(0.1f);
        Assert.Equal(diamond + 500, StorePrefabs.Count(40002));
        Assert.Equal("18", PlayerPrefs.GetString("FirstPackage"));
        Assert.True(done);
        Assert.Equal(0, UIManager.Instance.GetUICount());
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
}
