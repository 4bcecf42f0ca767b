using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty engine and empty PlayerPrefs (in a folder of its own), with the shipped
/// config loaded the way the game loads it.</summary>
static class Fixture
{
    static Fixture()
    {
        string dir = Path.Combine(Path.GetTempPath(), "prefs-" + Environment.ProcessId);
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", dir);
    }

    public static void Fresh()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
    }

    /// <summary>Boots the game as the player does: the launcher's root object with GameMain, a few frames.</summary>
    public static GameMain Boot()
    {
        Fresh();
        var main = new GameObject("GameMain").AddComponent<GameMain>();
        Engine.Run(0.2f);
        return main;
    }
}
