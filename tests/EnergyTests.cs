/*
 * Tests of energy spending and restoration. The "EnergyRestore" pref stores the seconds left on
 * the running point and a time, and a later boot credits the time away against it. Points then
 * keep coming every 300 s, up to a cap of 50.
 */
using System;
using UnityEngine;
using Xunit;

public class EnergyTests
{
    static int Energy { get { return PlayerPrefs.GetInt("Energy"); } }

    /// <summary>Boots on saved data, as a later start of the game does.</summary>
    static void Start()
    {
        new GameObject("GameMain").AddComponent<GameMain>();
        Engine.Run(0.2f);
    }

    [Fact]
    public void LevelStartSpendsEnergyThatRestoresOverTimeAndWhileAway()
    {
        Fixture.Boot();
        LocalModel.Instance.LevelID = 1001;
        bool started = false;
        // RefreshEnergy for level 1001 spends energy and calls the start callback: 45 left.
        EnergyRestoreManager.Instance.RefreshEnergy(() => started = true);
        Assert.True(started);
        Assert.Equal(45, Energy);

        Engine.Run(299);
        Assert.Equal(45, Energy);
        // One point comes after 300 s: nothing at 299 s, one more by 301 s.
        Engine.Run(2);
        Assert.Equal(46, Energy);

        Engine.Reset();
        PlayerPrefs.Reload();
        // The saved string begins with the seconds left on the next point, in the 290s after 301
        // s.
        Assert.StartsWith("29", PlayerPrefs.GetString("EnergyRestore"));
        // Trace with 100 s left and 600 s away. 100 s finishes one point, 300 s more gives
        // another, and the remaining 200 s leaves 100 s on the next point. So 46 + 2 = 48, and the
        // third point arrives between 99 s and 101 s.
        PlayerPrefs.SetString("EnergyRestore", "100|" + DateTime.Now.AddSeconds(-600));
        Start();
        Assert.Equal(48, Energy);
        Engine.Run(99);
        Assert.Equal(48, Energy);
        Engine.Run(2);
        Assert.Equal(49, Energy);
        Assert.Empty(Engine.exceptions);
    }

    [Theory]
    [InlineData(40, 100, 40, 41)]
    [InlineData(48, 3600, 50, 50)]
    [InlineData(50, 3600, 50, 50)]
    public void TimeAwayIsCreditedUpToMaxEnergy(int before, int secondsAway, int atStart, int later)
    {
        // Fresh only, so the prefs below are in place before the first boot.
        Fixture.Fresh();
        PlayerPrefs.SetInt("Energy", before);
        PlayerPrefs.SetString("EnergyRestore", "300|" + DateTime.Now.AddSeconds(-secondsAway));
        Start();
        // 100 s away against 300 left gives no point, leaving 200 s, so 40 becomes 41 by 201 s.
        // 3600 s away would give 12 points, but the total is capped at 50.
        Assert.Equal(atStart, Energy);
        Engine.Run(201);
        Assert.Equal(later, Energy);
    }
}
