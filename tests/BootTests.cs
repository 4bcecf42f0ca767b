/*
 * Boots the game through the fixture and checks what that leaves behind: the loaded config, the
 * manager components on the boot object, and the seeded energy and currency. It also checks that
 * reloading from a file that cannot be read leaves the earlier config in place and never raises
 * the finish event.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootLoadsConfigAndAddsTheManagers()
    {
        var log = new List<string>();
        // The handler is kept in a variable so the same delegate can be removed in finally;
        // otherwise later tests would keep writing into this list.
        Application.LogCallback hear = (text, trace, type) => log.Add(text);
        Application.logMessageReceived += hear;
        try
        {
            GameObject root = Fixture.Boot().gameObject;
            Assert.Contains("加载完毕", log);
            Assert.NotNull(ConfigLoader.Config.GameConfig);
            Assert.NotNull(root.GetComponent<SaveDataManager>());
            Assert.NotNull(root.GetComponent<TimeController>());
            Assert.NotNull(root.GetComponent<TipController>());
            Assert.NotNull(root.GetComponent<GameGuideManager>());
            Assert.NotNull(root.GetComponent<SDKManager>());
            Assert.NotNull(root.GetComponent<EnergyRestoreManager>());
            // A fresh save starts with energy equal to MaxEnergy of the first Property row.
            Assert.Equal(ConfigLoader.Config.GameConfig.Property[0].MaxEnergy, PlayerPrefs.GetInt("Energy"));
            Assert.True(PlayerPrefs.HasKey("Gold") && PlayerPrefs.HasKey("Diamond"));
        }
        finally { Application.logMessageReceived -= hear; }
    }

    // A config file that cannot be read is not reported as loaded, and the config read before stays.
    [Fact]
    public void AConfigThatCannotBeReadIsNotReportedAsLoaded()
    {
        GameMain main = Fixture.Boot();
        int finished = 0;
        System.Action hear = () => finished++;
        ConfigLoader.ConfigLoadFinish += hear;
        try
        {
            // The coroutine only advances while Engine.Run ticks, and 0.2 seconds gives the failed
            // load time to end.
            main.StartCoroutine(ConfigLoader.LoadConfig("missing.pbb"));
            Engine.Run(0.2f);
        }
        finally { ConfigLoader.ConfigLoadFinish -= hear; }
        // The counter is read after unsubscribing, so zero means the event never fired for the
        // missing file.
        Assert.Equal(0, finished);
        Assert.NotNull(ConfigLoader.Config.GameConfig);
    }
}
