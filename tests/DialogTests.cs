/*
 * Tests of the confirm dialog opened by UIManager.OpenDialog, and of the tip from TipController.
 * They check which callbacks each button runs and in what order, and which UI is current
 * afterwards, including when the ok callback's diamond check fails and opens the Package screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DialogTests
{
    static UIManager Menu()
    {
        // The store tests' menu plus the dialog prefab.
        UIManager ui = StorePrefabs.Menu();
        StorePrefabs.DialogPrefab();
        return ui;
    }

    /// <summary>Opens the dialog, runs a frame (its Start wires the buttons) and returns it.</summary>
    static GameObject Open(UIManager ui, string msg, Action ok = null, Action cancel = null)
    {
        ui.OpenDialog(msg, ok, cancel);
        GameObject dialog = ui.GetCurrentUI();
        Engine.Run(0.1f);
        return dialog;
    }

    /// <summary>
    /// The dialog child at a path under its root.
    /// </summary>
    static GameObject Find(GameObject dialog, string path) { return dialog.transform.Find(path).gameObject; }

    [Fact]
    public void TheMessageShowsAndOkRunsItsCallback()
    {
        UIManager ui = Menu();
        var calls = new List<string>();
        GameObject dialog = Open(ui, "花费100钻石提前修复机甲?", () => calls.Add("ok"), () => calls.Add("cancel"));
        Assert.Equal("花费100钻石提前修复机甲?", Find(dialog, "Active/Content").GetComponent<Text>().text);
        Assert.True(Find(dialog, "Active").activeSelf);

        Fixture.Click(Find(dialog, "Active/Buy"));
        // Buy runs both callbacks, with cancel first and then ok.
        Assert.Equal(new[] { "cancel", "ok" }, calls);
        Assert.False(Find(dialog, "Active").activeSelf);

        BaseSingleton<TipController>.Instance.OpenTips(TipController.ImageType.UnLockTower, "解锁");
        // The tip is made under the scene's "Canvas". It hides within 2 s, and OpenTips with no
        // arguments shows the same object again.
        GameObject tip = GameObject.Find("Canvas").transform.Find("OkBuyTip(Clone)").gameObject;
        Engine.Run(2);
        Assert.False(tip.activeSelf);
        BaseSingleton<TipController>.Instance.OpenTips();
        Assert.True(tip.activeSelf);
        Assert.Empty(Engine.exceptions);
    }

    // The happy-play cooldown dialog over a screen: X, or an OK that falls short of diamonds, leaves the screen below
    // as the current UI (its Back closes it); a paid OK closes just the dialog, and so does OK on a dialog without ok.
    [Fact]
    public void CloseOrAShortfallLeavesTheScreenBelowCurrentAndOkClosesJustTheDialog()
    {
        UIManager ui = Menu();
        StorePrefabs.BuyItem();
        StorePrefabs.Package();
        // The BuyItem screen opened first, which stays below the dialogs.
        GameObject below = StorePrefabs.Open("BuyItem", new BuyItem.ToCommitData("30002", BuyItem.DataType.ItemType));
        var calls = new List<string>();
        // ok checks for 20 diamonds. Only when the check passes does it record "ok" and close the
        // current UI.
        Action ok = () => LocalModel.Instance.CheckBuy(20, ConsumeType.Diamond, () => { calls.Add("ok"); ui.CloseUI(); }, false);
        Fixture.Click(Find(Open(ui, "是否花费20钻石立即进入？", ok, () => calls.Add("cancel")), "Active/Close"));
        Assert.Equal(new[] { "cancel" }, calls);
        Assert.Same(below, ui.GetCurrentUI());

        // No diamonds yet, so the check fails and opens Package over the screen below. No callback
        // is recorded, and this dialog has no cancel.
        Fixture.Click(Find(Open(ui, "是否花费20钻石立即进入？", ok), "Active/Buy"));
        Assert.Equal("Package", ui.GetCurrentUI().name);
        ui.CloseUI();
        Assert.Same(below, ui.GetCurrentUI());

        // 20 of item 40002 lets the 20-diamond check pass.
        SaveDataManager.Instance.SaveItemData(new SaveDataManager.ItemData(40002, 20));
        Fixture.Click(Find(Open(ui, "是否花费20钻石立即进入？", ok), "Active/Buy"));
        // The paid OK adds "ok" after the earlier "cancel".
        Assert.Equal(new[] { "cancel", "ok" }, calls);
        Assert.Same(below, ui.GetCurrentUI());
        Fixture.Click(StorePrefabs.Find(below, "Back"));
        // Back on the screen below closes it, leaving no UI open.
        Assert.Equal(0, ui.GetUICount());

        // A dialog opened without callbacks is closed by its Buy button.
        Fixture.Click(Find(Open(ui, "通过第四关后将自动解锁趣味玩法"), "Active/Buy"));
        Engine.Run(0.1f);
        Assert.False(ui.FindUI("Dialog"));
        Assert.Equal(0, ui.GetUICount());
        Assert.Empty(Engine.exceptions);
    }
}
