/*
 * Tests of the level select and the level save records. Prefabs builds the level-select screen and
 * its cards, which DeployTests also uses, and Win writes a won level as the settlement does. The
 * tests check star colours, the lock state and line alpha on the cards, the per-chapter star
 * strings, star-chest claims, difficulty switching, and the merge rules SaveLevelData applies to
 * records and unlocks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Mode = LocalModel.DifficultyMode;

public class LevelModeTests
{
    static SaveDataManager Save { get { return SaveDataManager.Instance; } }

    /// <summary>Boot, the menu's UI root (the scene's "Canvas"), its AudioManager, the tip prefab and the level select.</summary>
    static void Menu()
    {
        Fixture.Boot();
        UIManager ui = Fixture.Menu();
        // Named "Canvas", as the scene's UI root is.
        ui.gameObject.name = "Canvas";
        StorePrefabs.Audio(ui);
        GameObject tip = Fixture.Prefab("UIPrefab/OkBuyTip");
        // The tip's only icon is a sprite named "Level", which a click on a locked level must
        // show.
        tip.AddComponent<OkBuyTip>().icons = new[] { new Sprite { name = "Level" } };
        Fixture.Add<Image>(tip, "Image");
        Prefabs();
    }

    /// <summary>The level-select screen (chapters 1001-1010 and 2001-2010) and the level cards it shows.</summary>
    internal static void Prefabs()
    {
        // Both the normal and the boss card have a BG and star images 0-2.
        foreach (string card in new[] { "UI/LevelNormal", "UI/LevelBoss" })
        {
            GameObject model = Fixture.Prefab(card);
            Fixture.Add<Image>(model, "BG");
            for (int i = 0; i < 3; i++) Fixture.Add<Image>(model, "Star/" + i);
        }
        Fixture.Add<Animator>(Fixture.Prefab("UI/Boss/HaiShaWang_Boss"), "Model");
        Fixture.Add<Animator>(Fixture.Prefab("UI/Boss/HuoLongWang_Boss"), "Model");

        GameObject ui = Fixture.Prefab("UIPrefab/LevelMode");
        foreach (string path in new[] { "Back", "PackageGroup/Package0", "PackageGroup/Package1", "Other/Shop", "Other/Atlas", "BrokenLineOne",
            "Box", "MaxList", "SelectLevel", "StarCollect/Grid/0/StarBtn" })
            Fixture.Child(ui, path);
        foreach (string path in new[] { "Mark", "Left", "Right", "Bg", "zuanShiPackage" }) Fixture.Add<Image>(ui, path);
        var scroll = Fixture.Add<ScrollRect>(ui, "SelectChapter");
        scroll.gameObject.AddComponent<ScrollPage>();
        scroll.content = (RectTransform)Fixture.Child(ui, "SelectChapter/Chapter").transform;
        for (int c = 1; c <= 2; c++)
            for (int j = 0; j < 10; j++)
            {
                Fixture.Add<Toggle>(ui, $"SelectChapter/Chapter/{c}/Level/{c * 1000 + 1 + j}");
                Fixture.Child(ui, $"SelectChapter/Chapter/{c}/Level/{c * 1000 + 1 + j}/eff_guanqia_light");
                if (j > 0) Fixture.Add<Image>(ui, $"SelectChapter/Chapter/{c}/Line/{j}");
            }
        // The three difficulty buttons, each with a Dark overlay.
        for (int d = 0; d < 3; d++) Fixture.Child(ui, $"SelectDegree/{d}/Dark");
        Fixture.Add<Text>(ui, "ChapterDesc");
        Fixture.Add<Slider>(ui, "StarCollect/Bar");
        Fixture.Add<Text>(ui, "StarCollect/Desc");
        Fixture.Add<GridLayoutGroup>(ui, "StarCollect/Grid");
        Fixture.Add<Image>(ui, "StarCollect/Grid/0/StarBtn");
        Fixture.Add<Text>(ui, "StarCollect/Grid/0/Count");
        Fixture.Add<ParticleSystem>(ui, "StarCollect/Grid/0/baoxiang_light01");
        Fixture.Child(ui, "StarCollect").AddComponent<StarCollect>();
        var mode = ui.AddComponent<LevelModeController>();
        mode.markImage = new Sprite[2];
        mode.degreeBG = new Sprite[3];
        mode.PackageID = new List<uint> { 2, 5 };
    }

    /// <summary>A won level as the settlement saves it (three star flags, star count, open), then the next one opened.</summary>
    internal static void Win(uint id, int stars, uint next)
    {
        // The record is three star flags, the star count and an open flag. For example, stars 2
        // gives [1,1,0,2,1].
        Save.SaveLevelData(Mode.Easy, new SaveDataManager.LevelData(id, new List<int> { stars > 0 ? 1 : 0, stars > 1 ? 1 : 0, stars > 2 ? 1 : 0, stars, 1 }));
        Save.InitLevel(next, Mode.Easy);
    }

    static Transform Find(string path) { return UIManager.Instance.GetCurrentUI().transform.Find(path); }

    static Transform Box(string name) { return UIManager.Instance.GetUIInstance("LevelMode").transform.Find("StarCollect/Grid/" + name); }

    [Fact]
    public void LevelSelectShowsStarsAndLocksAndClaimsEachStarChestOnce()
    {
        Menu();
        StorePrefabs.RewardDialogPrefab();
        Save.InitLevel(1001, Mode.Easy);
        Save.InitLockLevel();
        // All ten chapter-1 levels are won with three stars, and 1010 opens 2001.
        for (uint id = 1001; id <= 1010; id++) Win(id, 3, id == 1010 ? 2001 : id + 1);
        UIManager.Instance.OpenUI("LevelMode");
        Engine.Run(0.1f);

        Transform level = Find("SelectChapter/Chapter/1/Level");
        Assert.All(level.Find("1010/LevelBoss(Clone)/Star").GetComponentsInChildren<Image>(), star => Assert.Equal(Color.white, star.color));
        Transform next = Find("SelectChapter/Chapter/2/Level/2001");
        // 2001 is open but unplayed: its stars are black and its light effect shows.
        Assert.Equal(Color.black, next.Find("LevelNormal(Clone)/Star/0").GetComponent<Image>().color);
        Assert.True(next.Find("eff_guanqia_light").gameObject.activeSelf);
        // The line up to a won level is opaque, while the line in the unplayed chapter is at 0.35
        // alpha.
        Assert.Equal(1f, Find("SelectChapter/Chapter/1/Line/9").GetComponent<Image>().color.a);
        Assert.Equal(0.35f, Find("SelectChapter/Chapter/2/Line/1").GetComponent<Image>().color.a, 3);
        // Per chapter, stars earned and stars possible: 10 levels × 3 = 30 in chapter 1 and none
        // yet in chapter 2. The total is 30 of 60.
        Assert.Equal("1/30/30|2/0/30", Save.Get<string>("ChapterEasyData"));
        Assert.Equal("30/60", Find("StarCollect/Desc").GetComponent<Text>().text);
        Assert.True(Box("0/baoxiang_light01").gameObject.activeSelf);
        Assert.False(Box("1/baoxiang_light01").gameObject.activeSelf);

        // 2003 is still locked. The click shows the Level tip and opens no screen.
        Fixture.Click(next.parent.Find("2003").gameObject);
        Assert.Equal("Level", Object.FindObjectOfType<OkBuyTip>().transform.GetChild(0).GetComponent<Image>().sprite.name);
        Assert.Equal(1, UIManager.Instance.GetUICount());

        int gold = Save.GetItemData(40001).itemCount;
        Fixture.Click(Box("0/StarBtn").gameObject);
        // The chest opens the reward dialog with the star-reward type, the CanGet state and 60u.
        Assert.Equal(new object[] { RewardDialogManager.RewardType.GetStarReward, RewardState.CanGet, 60u }, UIManager.Instance.GetCurrentUI().GetComponent<UIArgs>().Args);
        Engine.Run(0.1f);
        // A swipe on the one-page reward list while the chapter pager is on its second page: each pager has its own page.
        var swipe = new UnityEngine.EventSystems.PointerEventData(null) { position = new Vector2(400, 0) };
        Find("Body/Scroll View").GetComponent<ScrollPage>().OnBeginDrag(swipe);
        Find("Body/Scroll View").GetComponent<ScrollPage>().OnEndDrag(swipe);
        Fixture.Click(Find("GetReward").gameObject);
        Fixture.Click(Find("Bg").gameObject);
        Engine.Run(0.1f);
        Assert.Equal(gold + 2000, Save.GetItemData(40001).itemCount);
        // Claiming pays 2000 gold, moves the claim index to 1, greys the first chest and lights
        // the second.
        Assert.Equal(1, Save.GetStarRewardIndex(Mode.Easy));
        Assert.Equal(Color.gray, Box("0/StarBtn").GetComponent<Image>().color);
        Assert.True(Box("1/baoxiang_light01").gameObject.activeSelf);

        // A second click on the claimed chest shows Claimed with no GetReward button.
        Fixture.Click(Box("0/StarBtn").gameObject);
        Engine.Run(0.1f);
        Assert.Equal(RewardState.Claimed, UIManager.Instance.GetCurrentUI().GetComponent<UIArgs>().Args[1]);
        Assert.False(Find("GetReward").gameObject.activeSelf);
        Fixture.Click(Find("Close").gameObject);

        GameObject normal = Find("SelectDegree/1").gameObject;
        // Normal is refused while no Normal level is open. After InitLevel(1001, Normal), the same
        // click switches to it.
        Fixture.Click(normal);
        Assert.Equal(Mode.Easy, LocalModel.Instance.DifficultyModeType);
        Save.InitLevel(1001, Mode.Normal);
        Fixture.Click(normal);
        Assert.Equal(Mode.Normal, LocalModel.Instance.DifficultyModeType);
        Assert.Equal("1/0/30|2/0/30", Save.Get<string>("ChapterNormalData"));
        // On Normal, opened 1001 has a white BG and locked 1002 a black one.
        Assert.Equal(Color.white, level.Find("1001/LevelNormal(Clone)/BG").GetComponent<Image>().color);
        Assert.Equal(Color.black, level.Find("1002/LevelNormal(Clone)/BG").GetComponent<Image>().color);
        Assert.Equal("0/60", Find("StarCollect/Desc").GetComponent<Text>().text);
        // After switching difficulty, OnPageChanged still has one handler, so refreshes do not
        // stack subscriptions.
        Assert.Single(Find("SelectChapter").GetComponent<ScrollPage>().OnPageChanged.GetInvocationList());

        Fixture.Click(Find("Other/Atlas").gameObject);
        Assert.Equal("PictureGuide", UIManager.Instance.GetCurrentUI().name);
        // MaxList shows while PictureGuide is open over the level select and hides once it closes.
        GameObject ban = UIManager.Instance.GetUIInstance("LevelMode").transform.Find("MaxList").gameObject;
        Assert.True(ban.activeSelf);
        UIManager.Instance.CloseUI();
        Assert.False(ban.activeSelf);
        Fixture.Click(Find("Back").gameObject);
        Assert.Equal(0, UIManager.Instance.GetUICount());
        Assert.Empty(Engine.exceptions);
    }

    /// <summary>
    /// An unlock is refused only when the previous level has a record with zero stars. With no
    /// record at all (-1), 1006 opens. 2001 after a starless 1010 stays at 1001, since that Win's
    /// own InitLevel was refused too. Normal stays at 0 throughout.
    /// </summary>
    [Theory]
    [InlineData(1002u, 1001u, 0, 1001u)]
    [InlineData(1002u, 1001u, 1, 1002u)]
    [InlineData(2001u, 1010u, 0, 1001u)]
    [InlineData(2001u, 1010u, 2, 2001u)]
    [InlineData(1006u, 1005u, -1, 1006u)]
    public void UnlockIsRefusedWhileThePreviousLevelHasNoStar(uint id, uint previous, int stars, uint unlocked)
    {
        Fixture.Boot();
        Save.InitLockLevel();
        if (stars >= 0) Win(previous, stars, previous);
        Save.InitLevel(id, Mode.Easy);
        Assert.Equal(unlocked, Save.GetLockLevel(Mode.Easy));
        Assert.Equal(0u, Save.GetLockLevel(Mode.Normal));
    }

    [Fact]
    public void StarRecordsKeepTheBestAndShortOnesGrow()
    {
        Fixture.Boot();
        Win(1001, 3, 1002);
        // A worse record does not lower 1001's three stars.
        Save.SaveLevelData(Mode.Easy, new SaveDataManager.LevelData(1001, new List<int> { 1, 0, 0, 1, 1 }));
        Save.SaveLevelData(Mode.Easy, new SaveDataManager.LevelData(1002, new List<int> { 1, 0, 1, 2, 1 }));
        // Flags merge by OR while the count keeps the larger value: [1,0,1,2] and [0,1,0,1] give
        // [1,1,1,2,1].
        Save.SaveLevelData(Mode.Easy, new SaveDataManager.LevelData(1002, new List<int> { 0, 1, 0, 1, 1 }));
        // A short stored record for 1003 with only three values. Saving onto it grows it to five:
        // the flags OR to [1,1,0], the count is 2 and the open flag is 1.
        PlayerPrefs.SetString("LevelEasyData", PlayerPrefs.GetString("LevelEasyData") + "|1003/1/0/0");
        Save.SaveLevelData(Mode.Easy, new SaveDataManager.LevelData(1003, new List<int> { 0, 1, 0, 2, 1 }));
        Assert.Equal(new List<int> { 1, 1, 1, 3, 1 }, Save.GetLevelData(1001, Mode.Easy).data);
        Assert.Equal(new List<int> { 1, 1, 1, 2, 1 }, Save.GetLevelData(1002, Mode.Easy).data);
        Assert.Equal(new List<int> { 1, 1, 0, 2, 1 }, Save.GetLevelData(1003, Mode.Easy).data);
        // Easy records leave Normal empty.
        Assert.Null(Save.GetLevelData(1001, Mode.Normal));
    }
}
