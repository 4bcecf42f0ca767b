/*
 * Tests of the developer windows toggled by F5 and F6. GUI.drawn records the lines each frame
 * draws, and GUI.Click and GUI.Type act on a button label or the focused text field. Frame
 * advances one engine frame, and the tests check drawn text, PlayerPrefs and LocalModel.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DevPanelTests
{
    /// <summary>
    /// One engine frame of the engine's own frame time.
    /// </summary>
    static void Frame() { Engine.Frame(Engine.frameTime); }

    [Fact]
    public void F5WindowShowsAndEditsSavedData()
    {
        Fixture.Boot();
        Engine.PressKey(KeyCode.F5);
        Frame();
        // The first drawn line is the header of window 16.
        Assert.Equal("== window 16 ==", GUI.drawn[0]);
        GUI.Click("加3000金币");
        Frame();
        // Two frames pass after the click before the drawn list is checked for the new gold line.
        Frame();
        Assert.Contains("金币:\t3000  [加3000金币]", GUI.drawn);
        // Reload reads the prefs back, so the check shows the gold was saved and not only held in
        // memory.
        PlayerPrefs.Reload();
        Assert.Equal(3000f, PlayerPrefs.GetFloat("Gold"));

        // The typed activity overwrites the saved one; a typed mission id completes that mission.
        GUI.Type("35");
        Frame();
        GUI.Click("增加活跃度");
        Frame();
        Assert.Equal(35, PlayerPrefs.GetInt("DailyActivity"));
        // The first mission in the loaded config. SaveAddCount gives it saved data before the
        // panel completes it.
        uint mission = ConfigLoader.Config.Mission.Property[0].ID;
        TaskController.SaveAddCount((SaveDataManager.MissionCategory)mission);
        // Field 1 is the second text field, which holds the mission id.
        GUI.focusedField = 1;
        GUI.Type(mission.ToString());
        Frame();
        GUI.Click("完成日常任务");
        Frame();
        Assert.True(BaseSingleton<SaveDataManager>.Instance.GetMissionData(mission).count >= 100);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void F6WindowEditsThePackageSettings()
    {
        Fixture.Boot();
        Engine.PressKey(KeyCode.F6);
        Frame();
        // Clicking the "0.5" button sets the package description alpha, and the window then shows
        // it.
        GUI.Click("0.5");
        Frame();
        Frame();
        Assert.Equal(0.5f, LocalModel.Instance.config_PACKAGE.descAlpha);
        Assert.Contains("礼包描述价格透明度:0.5", GUI.drawn);
        // Each close-button position button sets the position its label then names.
        GUI.Click("全屏右上角");
        Frame();
        Frame();
        Assert.Contains("关闭按钮位置:全屏左上角", GUI.drawn);
        GUI.Click("礼包窗口右上角");
        Frame();
        Frame();
        Assert.Contains("关闭按钮位置:礼包窗口左上角", GUI.drawn);
        // A second F6 closes the window, and a frame later nothing is drawn.
        Engine.PressKey(KeyCode.F6);
        Frame();
        Assert.Empty(GUI.drawn);
    }
}
