using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GuideTests
{
    /// <summary>The guide panel with the children GameGuide looks up; its tip text is built from a text template.</summary>
    static void GuidePrefab()
    {
        GameObject g = Fixture.Prefab("UIPrefab/GameGuide");
        g.AddComponent<Image>();
        g.AddComponent<GameGuide>();
        GameObject text = Fixture.Child(g, "GuideText");
        text.AddComponent<ImageInText>().textPrefab = Fixture.Child(g, "GuideText/Template");
        Fixture.Add<Text>(g, "GuideText/Template").gameObject.SetActive(false);
        Fixture.Add<Image>(g, "Bg/Image");
        Fixture.Child(g, "TouchWarning/Image");
        Fixture.Child(g, "GuoBao");
        Fixture.Child(g, "JumpOut");
    }

    static GameObject Panel() { return UIManager.Instance.GetCurrentUI(); }

    [Fact]
    public void TheLastPartStepsThroughItsRowsAndTheFinishOpensSign()
    {
        Fixture.Child(Hub.Open().gameObject, "Plane");
        GuidePrefab();
        PlayerPrefs.SetInt("GuideIndex", 62);
        GameGuideManager.Instance.OpenGuide(62);
        Assert.Equal(GuideState.UnFinished, LocalModel.Instance.guideState);
        Assert.Equal("GameGuide", Panel().name);
        Assert.False(UITools.RecursiveSearch(Panel().transform, "JumpOut").gameObject.activeSelf);
        Fixture.Click(UITools.RecursiveSearch(Panel().transform, "TouchWarning").gameObject);
        Assert.Equal(63, PlayerPrefs.GetInt("GuideIndex"));
        Engine.Run(1);
        Assert.Equal("左右切换可以查看不同的机甲。", UITools.RecursiveSearch(Panel().transform, "Template(Clone)").GetComponent<Text>().text);
        Engine.Run(1);
        Fixture.Click(Panel());
        Assert.Equal(64, PlayerPrefs.GetInt("GuideIndex"));
        Engine.Run(1);
        Assert.Equal(GuideState.UnFinished, LocalModel.Instance.guideState);
        BaseSingleton<SDKManager>.Instance.SendMessage("setAuditPackageA2", "1");
        Fixture.Prefab("UIPrefab/Package").AddComponent<PackageController>().gameObject.SetActive(false); // not under test: kept asleep
        Fixture.Click(UITools.RecursiveSearch(Panel().transform, "TouchWarning").gameObject);
        Assert.Equal(65, PlayerPrefs.GetInt("GuideIndex"));
        Assert.Equal(GuideState.Finished, LocalModel.Instance.guideState);
        Assert.True(UIManager.Instance.FindUI("Sign"));
        // The first-landing package offered after it is the one the menu offers for the same flag.
        Assert.Equal(58u, Panel().GetComponent<UIArgs>().Args[1]);
        Engine.Run(1);
        Assert.Empty(Engine.exceptions);
    }

    // The tower steps: the menu's Tower entrance, a tower slot named "UpLevel" (not the upgrade window's buy button),
    // then the screen's Back.
    [Fact]
    public void TheTowerStepsOpenTheScreenAndASlotsUpgradeWindowThenGoBack()
    {
        Fixture.Child(Hub.Open().gameObject, "Plane");
        GuidePrefab();
        TowerTests.Screen().transform.Find("List/Scroll/View/Grid/Row/LevelUp/0").name = "UpLevel";
        PlayerPrefs.SetInt("GuideIndex", 57);
        GameGuideManager.Instance.OpenGuide(57);
        Fixture.Click(UITools.RecursiveSearch(Panel().transform, "TouchWarning").gameObject);
        Assert.Equal(58, PlayerPrefs.GetInt("GuideIndex"));
        Engine.Run(0.1f);
        // The window is open on tower 2's first slot (upgrade 300 gold) when the next step looks for "UpLevel".
        TowerController tower = TowerController.Instance;
        Fixture.Click(tower.transform.Find("List/Scroll/View/Grid/2/LevelUp/UpLevel/Button").gameObject);
        Engine.Run(1);
        Fixture.Click(UITools.RecursiveSearch(Panel().transform, "TouchWarning").gameObject);
        Assert.Equal(59, PlayerPrefs.GetInt("GuideIndex"));
        Assert.True(tower.window.gameObject.activeSelf);
        Assert.Equal("200", TowerTests.Shown(tower, "Price"));
        Engine.Run(1);
        Fixture.Click(UITools.RecursiveSearch(Panel().transform, "TouchWarning").gameObject);
        Assert.Equal(60, PlayerPrefs.GetInt("GuideIndex"));
        Engine.Run(0.1f);
        Assert.True(tower == null);
        Assert.Empty(Engine.exceptions);
    }

    // A battle step pointing at a scene object (step 7's build box): a tap on the finger leaves the box under its own
    // parent.
    [Fact]
    public void ATappedSceneBoxStaysUnderItsParent()
    {
        BattleTests.Boot();
        GuidePrefab();
        BattleUIHUD hud = BattleTests.Level(3, BattleTests.Wave(8, BattleTests.Sub(BattleTests.Creep("101", 100, 2), 1)));
        // The canvas and camera the guide maps scene points with, and the mecha's selection box its battle steps turn off.
        Fixture.Add<Canvas>(hud.canvasMain.transform.parent.gameObject, "CanvasWin");
        Fixture.Add<Camera>(BattleTests.root, "UICameraWin");
        UITools.RecursiveSearch(PlayerController.Instance.transform, "Select").gameObject.AddComponent<BoxCollider>();
        GameObject box = Fixture.Child(BattleTests.root, "Boxes/Box_B3 (7)");
        PlayerPrefs.SetInt("GuideIndex", 7);
        GameGuideManager.Instance.OpenGuide(7, true);
        Fixture.Click(UITools.RecursiveSearch(Panel().transform, "TouchWarning").gameObject);
        Assert.Equal(8, PlayerPrefs.GetInt("GuideIndex"));
        Assert.Equal("Boxes", box.transform.parent.name);
        Engine.Run(1);
        Assert.Empty(Engine.exceptions);
    }

    // On restart the saved index goes back to its part's first step: below 46 to 0 with the bag wiped, or to 1 if
    // it stood there, energy 50 either way; then 49, 57, 62; past the rows the guide counts as finished.
    [Theory]
    [InlineData(-1, 0, false)]
    [InlineData(1, 1, false)]
    [InlineData(30, 0, false)]
    [InlineData(53, 49, false)]
    [InlineData(59, 57, false)]
    [InlineData(64, 62, false)]
    [InlineData(65, 65, true)]
    [InlineData(990, 990, true)]
    public void RestartGoesBackToTheCheckpoint(int saved, int resumed, bool finished)
    {
        Fixture.Boot();
        if (saved >= 0) PlayerPrefs.SetInt("GuideIndex", saved);
        SaveDataManager.Instance.SaveItemData(new SaveDataManager.ItemData(101, 2));
        PlayerPrefs.SetInt("Energy", 7);
        GameGuideManager.Instance.CheakFinish();
        Assert.Equal(resumed, PlayerPrefs.GetInt("GuideIndex"));
        Assert.Equal(finished ? GuideState.Finished : GuideState.UnFinished, LocalModel.Instance.guideState);
        Assert.Equal(saved > 0 && saved < 46 ? 50 : 7, PlayerPrefs.GetInt("Energy"));
        Assert.Equal(saved == 30, SaveDataManager.Instance.GetItemData(101) == null);
    }

    // The skip is offered only on the first step; it ends the guide past every row and returns to the town.
    [Fact]
    public void TheFirstStepCanSkipTheWholeGuide()
    {
        Fixture.Child(Hub.Open().gameObject, "Plane");
        GuidePrefab();
        PlayerPrefs.SetInt("GuideIndex", 0);
        GameGuideManager.Instance.OpenGuide(0);
        Engine.Run(1.1f);
        GameObject skip = UITools.RecursiveSearch(Panel().transform, "JumpOut").gameObject;
        Assert.True(skip.activeSelf);
        Fixture.Click(skip);
        Assert.Equal(990, PlayerPrefs.GetInt("GuideIndex"));
        Assert.Equal(GuideState.Finished, LocalModel.Instance.guideState);
        Engine.Run(0.1f);
        Assert.Equal("MainTown", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.exceptions);
    }
}
