/*
 * Tests the settings screen that SettingController drives. SettingPrefab builds the prefab, and
 * Open shows that Escape does nothing before the menu's UIManager exists, then opens the settings
 * from either the menu button or Escape. The tests check that the music and sound toggles are
 * saved in the "Music" and "Sound" prefs and survive a reload, that the about text reaches the
 * about panel, and that Back closes the screen. They also check that quitting calls
 * Application.Quit unless the SDK has asked, through setQuitGames, for its own quit window.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingTests
{
    static GameObject SettingPrefab()
    {
        GameObject ui = Fixture.Prefab("UIPrefab/Setting");
        foreach (string path in new[] { "Music/MusicClose", "Sound/SoundClose", "Back", "About", "QuitGame", "AboutBack", "AboutPlane", "MoreGame" })
            Fixture.Child(ui, path);
        Fixture.Add<Text>(ui, "AboutPlane/AboutText");
        ui.AddComponent<SettingController>();
        return ui;
    }

    /// <summary>Escape before the menu's UIManager exists opens nothing; then the menu's settings button or Escape.</summary>
    static GameObject Open(bool byButton)
    {
        // This first Escape comes before the UIManager exists, and the count check below shows it
        // opened nothing.
        Engine.PressKey(KeyCode.Escape);
        Engine.Run(0.1f);
        StorePrefabs.Audio(Fixture.Menu());
        GameObject button = new GameObject("SettingButton");
        button.AddComponent<SettingButtonEvent>();
        Engine.Run(0.1f);
        if (byButton) Fixture.Click(button); else Engine.PressKey(KeyCode.Escape);
        Engine.Run(0.1f);
        // Exactly one UI open means the earlier Escape opened nothing.
        Assert.Equal(1, UIManager.Instance.GetUICount());
        return UIManager.Instance.GetUIInstance("Setting");
    }

    [Fact]
    public void EscapeOpensSettingsWhoseTogglesAreSavedAndApplied()
    {
        GameMain main = Fixture.Boot();
        SettingPrefab();
        // The text sent through setAboutString is what the About button later shows.
        main.SendMessage("setAboutString", "about us");
        GameObject ui = Open(false);
        AudioManager audio = AudioManager.Instance;
        GameObject music = ui.transform.Find("Music/MusicClose").gameObject;
        // MusicClose hidden means music is on.
        Assert.False(music.activeSelf);

        // Clicking the Music parent toggles it: the pref goes to 0, the background source is muted
        // and MusicClose appears; a second click reverses all three.
        Fixture.Click(music.transform.parent.gameObject);
        Assert.Equal(0, PlayerPrefs.GetInt("Music"));
        Assert.True(audio.background.mute && music.activeSelf);
        Fixture.Click(ui.transform.Find("Sound").gameObject);
        Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
        Assert.True(audio.sound.mute);
        Fixture.Click(music.transform.parent.gameObject);
        Assert.Equal(1, PlayerPrefs.GetInt("Music"));
        Assert.False(audio.background.mute || music.activeSelf);

        PlayerPrefs.Reload();
        // After the prefs are reloaded, calling Start again applies the saved values: sound stays
        // muted and music plays.
        audio.Start();
        Assert.True(audio.sound.mute && !audio.background.mute);

        Fixture.Click(ui.transform.Find("About").gameObject);
        // The first Text found under the screen is AboutText, which holds the string sent at boot.
        Assert.Equal("about us", ui.GetComponentInChildren<Text>().text);
        Assert.True(ui.transform.Find("AboutPlane").gameObject.activeSelf);
        Fixture.Click(ui.transform.Find("Back").gameObject);
        Engine.Run(0.1f);
        Assert.Equal(0, UIManager.Instance.GetUICount());
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void QuitGoesThroughTheSdkWindowWhenTheSdkAsksForIt()
    {
        Fixture.Boot();
        SettingPrefab();
        GameObject ui = Open(true);
        Fixture.Click(ui.transform.Find("QuitGame").gameObject);
        Assert.True(Application.quitRequested);

        // A second Boot with setQuitGames "True" makes the quit button log the SDK's QuitGames
        // call instead of quitting.
        Fixture.Boot().SendMessage("setQuitGames", "True");
        SettingPrefab();
        ui = Open(true);
        var log = new System.Collections.Generic.List<string>();
        Application.LogCallback hear = (text, trace, type) => log.Add(text);
        // The SDK call shows up only as a log line, so the log is captured around the click.
        Application.logMessageReceived += hear;
        Fixture.Click(ui.transform.Find("QuitGame").gameObject);
        Application.logMessageReceived -= hear;
        Assert.False(Application.quitRequested);
        Assert.Contains("[android] QuitGames()", log);
    }
}
