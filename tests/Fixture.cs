using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty engine and empty PlayerPrefs (in a folder of its own), with the shipped
/// config loaded the way the game loads it. Screens and scenes are engine assets the project does not hold: a test
/// builds just the named children that the code looks up.</summary>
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
        DG.Tweening.DOTween.KillAll();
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

    /// <summary>The menu scene's UI root: UIManager with its canvas and the guide's "Plane".</summary>
    public static UIManager Menu()
    {
        var root = new GameObject("UIRoot");
        var ui = root.AddComponent<UIManager>();
        ui.canvas = root.AddComponent<Canvas>();
        new GameObject("Plane").transform.SetParent(root.transform);
        return ui;
    }

    /// <summary>Registers an empty prefab at a Resources path; its children and components are added after.</summary>
    public static GameObject Prefab(string path)
    {
        var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
        Resources.Register(path, go);
        return go;
    }

    /// <summary>The child at a '/'-separated path under root, made where missing.</summary>
    public static GameObject Child(GameObject root, string path)
    {
        Transform t = root.transform;
        foreach (string name in path.Split('/'))
        {
            Transform next = t.Find(name);
            if (next == null)
            {
                next = new GameObject(name).transform;
                next.SetParent(t, false);
            }
            t = next;
        }
        return t.gameObject;
    }

    /// <summary>Adds a T to the child at path (made where missing).</summary>
    public static T Add<T>(GameObject root, string path) where T : Component
    {
        return Child(root, path).AddComponent<T>();
    }

    /// <summary>A tap on the object: its pointer handlers (UIEventListenerForUGUI) and Button run.</summary>
    public static void Click(GameObject go)
    {
        EventSystem.Click(go);
    }
}
