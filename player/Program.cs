// The start: the engine host's part. It creates the launcher scene's root object with GameMain (the scene itself
// is an engine asset, not part of the project), runs the frame loop and reads commands from standard input, one a
// line: "wait N" (N seconds of frames), "key K" (key K down for one frame), "click TEXT" (an IMGUI button),
// "field N" (focus the N-th text field, 1 by default), "type TEXT" (into the focused text field), "prefs" (print the
// saved data as the device holds it), "quit" (also at end of input). The log and the IMGUI windows
// are printed as they change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

static class Program
{
    static List<string> shown = new List<string>();

    static void Frame()
    {
        Engine.Frame(Engine.frameTime);
        if (GUI.drawn.SequenceEqual(shown)) return;
        if (GUI.drawn.Count == 0) Console.WriteLine("  | (no window)");
        shown = GUI.drawn.ToList();
        foreach (string line in shown) Console.WriteLine("  | " + line.Replace("\n", "\n  | "));
    }

    static int Main()
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        new GameObject("GameMain").AddComponent<GameMain>();
        Frame();
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 2);
            string arg = words.Length > 1 ? words[1] : "";
            Console.WriteLine("> " + line.Trim());
            switch (words[0])
            {
                case "wait":
                    float seconds = float.Parse(arg, CultureInfo.InvariantCulture);
                    for (float t = 0; t < seconds - 1e-4f; t += Engine.frameTime) Frame();
                    break;
                case "key":
                    if (Enum.TryParse(arg, true, out KeyCode key)) Engine.PressKey(key); else Console.WriteLine("no such key: " + arg);
                    Frame();
                    break;
                case "click": GUI.Click(arg); Frame(); break;
                case "field": GUI.focusedField = int.Parse(arg) - 1; break;
                case "type": GUI.Type(arg); Frame(); break;
                case "prefs": PlayerPrefs.Save(); Console.WriteLine(File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"))); break;
                case "quit": Application.Quit(); break;
                case "": break;
                default: Console.WriteLine("unknown command: " + words[0]); break;
            }
        }
        // Quitting destroys every object (OnDisable, OnDestroy run), as the engine does.
        Engine.Reset();
        return 0;
    }
}
