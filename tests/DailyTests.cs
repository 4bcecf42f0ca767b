/*
 * Tests the day-change and timer rules by writing dates into PlayerPrefs and then restarting the
 * game. On a new day, daily activity and part of the daily and mission progress are cleared, box
 * open counts refill to 5 and 3, and a free key is granted when none are left. Each timer type
 * calls either its refresh or its wait callback depending on how long ago its saved time was.
 * Restart matters because several of these checks only run while GameMain boots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class DailyTests
{
    /// <summary>
    /// Uses the default DateTime format, while LastSignData is written with an explicit pattern;
    /// Convert.ToDateTime reads both.
    /// </summary>
    static string Yesterday { get { return DateTime.Now.AddDays(-1).ToString(); } }

    /// <summary>A restart: the engine quits, the saved data is read again, GameMain boots.</summary>
    static void Restart()
    {
        // Reset and Reload together mimic quitting, so the next boot sees only what PlayerPrefs
        // hold.
        Engine.Reset();
        PlayerPrefs.Reload();
        new GameObject("GameMain").AddComponent<GameMain>();
        Engine.Run(0.2f);
    }

    [Fact]
    public void ANewDayGivesTheFreeKeyAndResetsTheDailyData()
    {
        Fixture.Boot();
        Assert.Equal(DateTime.Today, Convert.ToDateTime(PlayerPrefs.GetString("LastSignData")));
        Assert.False(PlayerPrefs.HasKey("Freekey"));
        // On a fresh save, a TaskTime check fills the box open counts.
        TimeController.Instance.CheckTime(TimeController.TimeType.TaskTime, null, null);
        Assert.Equal(5, PlayerPrefs.GetInt("FreeBoxOpenCount"));
        Assert.Equal(3, PlayerPrefs.GetInt("MechaBoxOpenCount"));

        PlayerPrefs.SetString("LastSignData", DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss"));
        PlayerPrefs.SetString("LastDate", Yesterday);
        PlayerPrefs.SetInt("DailyActivity", 60);
        // After the day change, the entries 1 and 21 drop to 0 while 11 and 31 keep 1.
        PlayerPrefs.SetString("DailyData", "1/1|11/1|21/1|31/1");
        // Only the middle field of the mission entry is cleared, giving "1006/0/3".
        PlayerPrefs.SetString("MissionData", "1006/3/3");
        PlayerPrefs.SetInt("FreeBoxOpenCount", 0);
        PlayerPrefs.SetInt("MechaBoxOpenCount", 0);
        Restart();
        // The key is granted during boot, because the last sign date is yesterday and no Freekey
        // was saved.
        Assert.Equal(1, PlayerPrefs.GetInt("Freekey"));
        TimeController.Instance.CheckTime(TimeController.TimeType.TaskTime, null, null);

        Assert.False(PlayerPrefs.HasKey("DailyActivity"));
        Assert.Equal("1/0|11/1|21/0|31/1", PlayerPrefs.GetString("DailyData"));
        Assert.Equal("1006/0/3", PlayerPrefs.GetString("MissionData"));
        Assert.Equal(5, PlayerPrefs.GetInt("FreeBoxOpenCount"));
        Assert.Equal(3, PlayerPrefs.GetInt("MechaBoxOpenCount"));
        Assert.Equal(DateTime.Today, Convert.ToDateTime(PlayerPrefs.GetString("LastDate")).Date);
        Assert.Empty(Engine.exceptions);
    }

    /// <summary>
    /// Rows: no keys and signed yesterday gives 1; no keys and signed a month ago on the same day
    /// also gives 1; one key left stays at 1; no key saved and signed today leaves the key absent.
    /// </summary>
    [Theory]
    [InlineData(0, 0, -1, 1)]
    [InlineData(0, -1, 0, 1)]
    [InlineData(1, 0, -1, 1)]
    [InlineData(null, 0, 0, null)]
    public void TheFreeKeyComesOnceADayAndOnlyWhenNoneIsLeft(int? keys, int lastMonth, int lastDay, int? after)
    {
        Fixture.Fresh();
        if (keys != null) PlayerPrefs.SetInt("Freekey", keys.Value);
        PlayerPrefs.SetString("LastSignData", DateTime.Today.AddMonths(lastMonth).AddDays(lastDay).ToString("yyyy-MM-dd HH:mm:ss"));
        new GameObject("GameMain").AddComponent<GameMain>();
        Engine.Run(0.2f);
        // Null stands for the Freekey entry still being absent.
        Assert.Equal(after, PlayerPrefs.HasKey("Freekey") ? PlayerPrefs.GetInt("Freekey") : (int?)null);
        Assert.Equal(DateTime.Today, Convert.ToDateTime(PlayerPrefs.GetString("LastSignData")));
    }

    [Fact]
    public void TimersCallRefreshOnceTheirTimeIsOutAcrossARestart()
    {
        Fixture.Boot();
        TimeController time = TimeController.Instance;
        var calls = new List<string>();
        // Each call records the timer type, the whole seconds of timeDur when an entry is passed,
        // and which callback fired.
        Action<TimeController.TimeType, string> check = (type, name) => time.CheckTime(type,
            t => calls.Add(type + (t == null ? "" : ":" + (int)t.timeDur.TotalSeconds) + ":refresh"),
            t => calls.Add(type + (t == null ? "" : ":" + (int)t.timeDur.TotalSeconds) + ":wait"), name);

        // This check before the restart calls neither callback, so calls gets no entry from it.
        check(TimeController.TimeType.BoxTime, null);
        PlayerPrefs.SetString("BuykeyTime", DateTime.Now.AddSeconds(-601).ToString());
        PlayerPrefs.SetString("MechaKeyTime", DateTime.Now.AddSeconds(-100).ToString());
        PlayerPrefs.SetString("WujingModeTime", DateTime.Now.AddSeconds(-3601).ToString());
        Restart();
        time = TimeController.Instance;
        // BuykeyTime was set 601 seconds ago, so BoxTime refreshes; the next check waits with 0
        // seconds, since the refresh restarted that timer.
        check(TimeController.TimeType.BoxTime, null);
        check(TimeController.TimeType.BoxTime, null);
        check(TimeController.TimeType.MechaBoxTime, null);
        // WujingModeTime refreshes twice at 3601 seconds, so a ModeTime refresh does not restart
        // its saved time.
        check(TimeController.TimeType.ModeTime, "WujingModeTime");
        check(TimeController.TimeType.ModeTime, "WujingModeTime");
        // LogonTime waits until TaskTime has refreshed, refreshes once after that, and then both
        // wait.
        check(TimeController.TimeType.LogonTime, null);
        check(TimeController.TimeType.TaskTime, null);
        check(TimeController.TimeType.LogonTime, null);
        check(TimeController.TimeType.TaskTime, null);
        check(TimeController.TimeType.LogonTime, null);
        Assert.Equal(new[] { "BoxTime:601:refresh", "BoxTime:0:wait", "MechaBoxTime:100:wait", "ModeTime:3601:refresh",
            "ModeTime:3601:refresh", "LogonTime:wait", "TaskTime:refresh", "LogonTime:refresh", "TaskTime:wait", "LogonTime:wait" }, calls);
    }
}
