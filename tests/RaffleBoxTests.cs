/*
 * Tests of RaffleBoxManager's two boxes: Left uses key 30001 with the FreeBoxOpenCount and
 * BuykeyTime prefs, and Right uses key 30002 with MechaBoxOpenCount and MechaKeyTime. Menu sets up
 * the day's task time, the reward and buy-item dialogs, and the box screen. Open taps a box and,
 * if a RewardDialog appears, claims its single reward and checks the bag count rose by that
 * amount. The tests then check how the timer, the keys and the opens left today decide whether a
 * box opens free, uses a key, offers the key for sale, or refuses.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RaffleBoxTests
{
    /// <summary>The menu as it starts a day (free and mecha box opens granted), the box screen and its dialogs.</summary>
    static void Menu()
    {
        StorePrefabs.Menu();
        // The task-time check with no callbacks starts the day, which grants the free and mecha
        // box opens.
        TimeController.Instance.CheckTime(TimeController.TimeType.TaskTime, null, null);
        StorePrefabs.RewardDialogPrefab();
        StorePrefabs.BuyItem();
        // After ':' each letter names the components to add: I Image, T Text, A Animator.
        GameObject box = StorePrefabs.Screen("RaffleBox", "Left/BackGround/Buy:I", "Left/BackGround/Buy/OpenKey:I", "Left/BackGround/Buy/key",
            "Right/BackGround/Buy:I", "Right/BackGround/Buy/OpenKey:I", "Right/BackGround/Buy/key", "FreeKey/Text:T", "MechaKey/Text:T",
            "backBtn", "Time:T", "mechaTime:T", "LastFreeCount:T", "LastMechaCount:T", "jin_box:A", "yin_box:A", "Panel", "Navgation");
        box.AddComponent<RaffleBoxManager>().icon = new Sprite[0];
    }

    /// <summary>Taps a box's button; a box that opens shows its one reward in the dialog, whose tap claims it.</summary>
    static bool Open(GameObject box, string side)
    {
        Fixture.Click(box.transform.Find(side + "/BackGround/Buy").gameObject);
        // The reward dialog needs up to 0.8 s to appear, and only after that is the current UI
        // checked.
        Engine.Run(0.8f);
        GameObject dialog = UIManager.Instance.GetCurrentUI();
        if (dialog.name != "RewardDialog") return false;
        // The reward is Args[2], a single "id/count" string, so splitting on '/' gives the item id
        // and the count to add.
        string reward = (string)dialog.GetComponent<UIArgs>().Args[2];
        string[] one = reward.Split('/');
        Assert.DoesNotContain("|", reward);
        int before = StorePrefabs.Count(uint.Parse(one[0]));
        // Tapping the dialog's Bg claims the reward, and a short run lets it save.
        Fixture.Click(StorePrefabs.Find(dialog, "Bg"));
        Engine.Run(0.05f);
        Assert.Equal(before + int.Parse(one[1]), StorePrefabs.Count(uint.Parse(one[0])));
        return true;
    }

    [Fact]
    public void TheFirstFreeBoxOpensWithoutAKeySavesOneRewardAndStartsTheTimer()
    {
        Menu();
        GameObject box = StorePrefabs.Open("RaffleBox");
        Assert.True(Open(box, "Left"));
        Assert.True(PlayerPrefs.HasKey("BuykeyTime"));
        // The first free open starts a 600 s timer, so the countdown reads just under ten minutes,
        // beginning "09:5".
        Assert.StartsWith("还有 09:5", StorePrefabs.Find(box, "Time").GetComponent<Text>().text);
        Assert.Equal(5, SaveDataManager.Instance.Get<int>("FreeBoxOpenCount"));
        // The free open used no key and left none behind.
        Assert.Equal(0, StorePrefabs.Count(30001));
        Assert.Empty(Engine.exceptions);
    }

    /// <summary>While the timer runs: no key opens the key's purchase, a key opens the box while opens are left today,
    /// none left refuses; once the timer has run out the box opens free again.</summary>
    [Theory]
    [InlineData("Left", 30001u, "FreeBoxOpenCount", "BuykeyTime", 600)]
    [InlineData("Right", 30002u, "MechaBoxOpenCount", "MechaKeyTime", 14400)]
    public void KeyTimerAndDailyOpensRuleTheBox(string side, uint key, string opens, string timer, int seconds)
    {
        Menu();
        // 1000 of item 40002 (diamonds) pays for the key purchase further down.
        SaveDataManager.Instance.SaveItemData(new SaveDataManager.ItemData(40002, 1000));
        // A timer saved as now means the free period has not come round yet.
        SaveDataManager.Instance.Save(DateTime.Now.ToString(), timer);
        int left = SaveDataManager.Instance.Get<int>(opens);
        GameObject box = StorePrefabs.Open("RaffleBox");

        // With no key, the box does not open; the buy-item screen opens for this side's key, as
        // its LinkID shows.
        Assert.False(Open(box, side));
        Assert.Equal(key.ToString(), ((BuyItem.ToCommitData)UIManager.Instance.GetCurrentUI().GetComponent<UIArgs>().Args[0]).LinkID);
        Fixture.Click(StorePrefabs.Find(UIManager.Instance.GetCurrentUI(), "BuyBtn"));
        Assert.Equal(1, StorePrefabs.Count(key));

        // A key now opens the box, uses the key up, and takes one from the opens left today.
        Assert.True(Open(box, side));
        Assert.Equal(0, StorePrefabs.Count(key));
        Assert.Equal(left - 1, SaveDataManager.Instance.Get<int>(opens));

        SaveDataManager.Instance.SaveItemData(new SaveDataManager.ItemData(key, 1));
        SaveDataManager.Instance.Save(0, opens);
        // The refresh makes the open screen re-read the zeroed opens count, so a held key is
        // refused and stays in the bag.
        RaffleBoxManager.DispatchRefreshBoxView();
        Assert.False(Open(box, side));
        Assert.Equal(1, StorePrefabs.Count(key));

        UIManager.Instance.CloseUI();
        // Setting the timer one second past its length (600 s or 14400 s) ago means the box opens
        // free again without using the key.
        SaveDataManager.Instance.Save(DateTime.Now.AddSeconds(-seconds - 1).ToString(), timer);
        box = StorePrefabs.Open("RaffleBox");
        Assert.True(Open(box, side));
        Assert.Equal(1, StorePrefabs.Count(key));
        Assert.Empty(Engine.exceptions);
    }
}
