/*
 * Tests of SignController and TimeController.CheckSignTime. Board builds on PayTests.Menu with no
 * gold or diamonds, adding audio, the reward dialog and a Sign prefab whose grid has only the cell
 * 0 template, then opens it. The tests check that today's cell is claimed once through the reward
 * dialog, saving the gold, "SignDay" and "SignDate". They show how the signed-day count and date
 * decide each day's state and the red dot. They also check that an unpaid pack purchase gives its
 * button back without paying out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SignTests
{
    /// <summary>The sign-in board: grid cell template, back, day-seven OK, the paid pack.</summary>
    public static UIManager Board()
    {
        UIManager ui = PayTests.Menu(0, 0);
        StorePrefabs.Audio(ui);
        StorePrefabs.RewardDialogPrefab();
        GameObject p = Fixture.Prefab("UIPrefab/Sign");
        p.AddComponent<SignController>().icon = new List<Sprite>();
        foreach (string name in new[] { "Icon", "Get", "Tag", "eff_UIxuanzhuan", "TouchWarning/fig" })
            Fixture.Add<Image>(p, "Board/Grid/0/" + name);
        foreach (string name in new[] { "Desc", "Count", "Day" })
            Fixture.Add<Text>(p, "Board/Grid/0/" + name);
        foreach (string name in new[] { "Back", "Seven", "Package", "OK/Light" })
            Fixture.Add<Image>(p, name);
        // Creating OK/Light made OK a bare parent, so OK gets its own Image here.
        p.transform.Find("OK").gameObject.AddComponent<Image>();
        ui.OpenUI("Sign");
        Engine.Run(0.1f);
        return ui;
    }

    static GameObject Cell(UIManager ui, int day) { return ui.GetUIInstance("Sign").transform.Find("Board/Grid/" + day).gameObject; }

    [Fact]
    public void TodaysCellIsClaimedOnceAndSaved()
    {
        UIManager ui = Board();
        Assert.True(SignController.HasSignRed());
        // Cell 1 has a listener but no click handler, so only today's cell can be claimed.
        Assert.Null(Cell(ui, 1).GetComponent<UIEventListenerForUGUI>().onClick);
        Fixture.Click(Cell(ui, 0));
        Assert.Equal("RewardDialog", ui.GetCurrentUI().name);
        Engine.Run(0.1f);
        // Tapping the dialog's Bg claims the reward, which saves 2000 gold and returns to the Sign
        // screen.
        Fixture.Click(ui.GetCurrentUI().transform.Find("Bg").gameObject);
        Engine.Run(0.1f);

        Assert.Equal(2000, PlayerPrefs.GetFloat("Gold"));
        Assert.Equal(1, PlayerPrefs.GetInt("SignDay"));
        Assert.Equal(DateTime.Today, Convert.ToDateTime(PlayerPrefs.GetString("SignDate")).Date);
        Assert.Equal("Sign", ui.GetCurrentUI().name);
        Assert.True(Cell(ui, 0).transform.Find("Tag").gameObject.activeSelf);
        // After the claim, today's cell shows its Tag and loses its listener, so it cannot be
        // claimed twice.
        Assert.Null(Cell(ui, 0).GetComponent<UIEventListenerForUGUI>());
        Assert.False(SignController.HasSignRed());
        Assert.Empty(Engine.exceptions);
    }

    [Theory]
    [InlineData(0, null, "CanSign,NoSign,NoSign")]
    [InlineData(1, -1, "HasSign,CanSign,NoSign")]
    [InlineData(1, 0, "HasSign,NoSign,NoSign")]
    [InlineData(1, 1, "HasSign,None,NoSign")]
    public void DayStatesFollowTheSignedCountAndDate(int signDay, int? daysFromNow, string days012)
    {
        Fixture.Boot();
        PlayerPrefs.SetInt("SignDay", signDay);
        // Traces: with 0 signed and no date, day 0 can be signed. With 1 signed yesterday, day 1
        // can be signed. With 1 signed today, nothing can be signed. With 1 signed tomorrow, day 1
        // is None.
        if (daysFromNow != null) PlayerPrefs.SetString("SignDate", DateTime.Today.AddDays(daysFromNow.Value).ToString());
        var states = new List<string>();
        for (int day = 0; day < 3; day++) TimeController.Instance.CheckSignTime(day, s => states.Add(s.ToString()));
        Assert.Equal(days012, string.Join(",", states));
        // The red dot is on exactly when some day reads CanSign.
        Assert.Equal(days012.Contains("CanSign"), SignController.HasSignRed());
    }

    [Fact]
    public void AnUnpaidPackLeavesItsButtonWorking()
    {
        UIManager ui = Board();
        Image pack = ui.GetCurrentUI().transform.Find("Package").GetComponent<Image>();
        Fixture.Click(pack.gameObject);
        // The button stops taking raycasts while the billing answer is pending, so it cannot be
        // tapped twice.
        Assert.False(pack.raycastTarget);
        Engine.Run(0.1f);
        // With the default billing answer the purchase fails: the button works again and neither
        // gold nor bag data is saved.
        Assert.True(pack.raycastTarget);
        Assert.Equal(0, PlayerPrefs.GetFloat("Gold"));
        Assert.False(PlayerPrefs.HasKey("BagData"));
    }
}
