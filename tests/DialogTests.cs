using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DialogTests
{
    static UIManager Menu()
    {
        UIManager ui = PayTests.Menu(0, 0);
        GameObject p = Fixture.Prefab("UIPrefab/Dialog");
        p.AddComponent<Dialog>();
        Fixture.Add<Text>(p, "Active/Content");
        Fixture.Child(p, "Active/Buy");
        Fixture.Child(p, "Active/Close");
        return ui;
    }

    static GameObject Find(UIManager ui, string path) { return ui.GetUIInstance("Dialog").transform.Find(path).gameObject; }

    [Fact]
    public void TheMessageShowsAndOkRunsItsCallback()
    {
        UIManager ui = Menu();
        var calls = new List<string>();
        ui.OpenDialog("花费100钻石提前修复机甲?", () => calls.Add("ok"), () => calls.Add("cancel"));
        Engine.Run(0.1f);
        Assert.Equal("花费100钻石提前修复机甲?", Find(ui, "Active/Content").GetComponent<Text>().text);
        Assert.True(Find(ui, "Active").activeSelf);

        Fixture.Click(Find(ui, "Active/Buy"));
        Assert.Equal(new[] { "cancel", "ok" }, calls);
        Assert.False(Find(ui, "Active").activeSelf);

        BaseSingleton<TipController>.Instance.OpenTips(TipController.ImageType.UnLockTower, "解锁");
        GameObject tip = GameObject.Find("Canvas").transform.Find("OkBuyTip(Clone)").gameObject;
        Engine.Run(2);
        Assert.False(tip.activeSelf);
        BaseSingleton<TipController>.Instance.OpenTips();
        Assert.True(tip.activeSelf);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void CloseRunsOnlyCancelAndADialogWithoutOkClosesOnOk()
    {
        UIManager ui = Menu();
        var calls = new List<string>();
        ui.OpenDialog("不能取消主机甲", () => calls.Add("ok"), () => calls.Add("cancel"));
        Engine.Run(0.1f);
        Fixture.Click(Find(ui, "Active/Close"));
        Assert.Equal(new[] { "cancel" }, calls);
        Assert.False(Find(ui, "Active").activeSelf);

        ui.CloseUI();
        ui.OpenDialog("通过第四关后将自动解锁趣味玩法");
        Engine.Run(0.1f);
        Fixture.Click(Find(ui, "Active/Buy"));
        Engine.Run(0.1f);
        Assert.False(ui.FindUI("Dialog"));
        Assert.Equal(0, ui.GetUICount());
    }
}
