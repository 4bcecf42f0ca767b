/*
 * Builds the PictureGuide screen and its PictureCell prefab with only the children the screen
 * looks up. The test then checks the picture book's red dot, HasPicyureRed: it is off after
 * SaveDefault, turns on once a monster is reported through CheckMonsterByPicture, and turns off
 * again when the guide opens. It also checks that the grid holds one cell per monster config row,
 * that seen monsters are enabled and unseen ones disabled, that a click updates the name text, and
 * that the return button closes the guide.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PictureTests
{
    static void Prefabs()
    {
        GameObject ui = Fixture.Prefab("UIPrefab/PictureGuide");
        // The grid path keeps its leading and trailing spaces, and the test later finds the grid
        // with the same spaced string.
        foreach (string path in new[] { "Monster_panle/Elite", "Monster_panle/Bosstb", "Monster_panle/mode", "Navigation/ReturnBtn/Image", "Monster_perfab/ GridLayoutPanel " })
            Fixture.Child(ui, path);
        Fixture.Add<Image>(ui, "Monster_panle/Elite");
        Fixture.Add<Image>(ui, "Monster_panle/Bosstb");
        Fixture.Add<Text>(ui, "Monster_panle/Monster_Name");
        Fixture.Add<Text>(ui, "Monster_panle/Introduce");
        ui.AddComponent<Picture>().icon = new Sprite[0];
        GameObject cell = Fixture.Prefab("UIPrefab/PictureCell");
        cell.AddComponent<Button>();
        Fixture.Add<Image>(cell, "Mask/Icon");
        Fixture.Child(cell, "Select");
    }

    [Fact]
    public void PictureBookEnablesSeenMonstersAndClearsTheNewMonsterDot()
    {
        Fixture.Boot();
        Fixture.Menu();
        Prefabs();
        SaveDataManager save = SaveDataManager.Instance;
        save.SaveDefault();
        Assert.False(Picture.HasPicyureRed());
        // Reporting monster 501 for the first time is what turns the red dot on.
        save.CheckMonsterByPicture(501);
        Assert.True(Picture.HasPicyureRed());

        UIManager.Instance.OpenUI("PictureGuide");
        Engine.Run(0.1f);
        // Opening the guide and running a frame clears the dot.
        Assert.False(Picture.HasPicyureRed());
        Transform grid = UIManager.Instance.GetCurrentUI().transform.Find("Monster_perfab/ GridLayoutPanel ");
        // The grid holds one cell per Monster.Property row, and each cell is named by its monster
        // id.
        Assert.Equal(ConfigLoader.Config.Monster.Property.Count, grid.childCount);
        Assert.True(grid.Find("501").GetComponent<Button>().enabled);
        Assert.Equal(Color.white, grid.Find("501/Mask/Icon").GetComponent<Image>().color);
        // Monster 9001 was never reported, so its cell button is disabled.
        Assert.False(grid.Find("9001").GetComponent<Button>().enabled);
        Text name = UIManager.Instance.GetCurrentUI().transform.Find("Monster_panle/Monster_Name").GetComponent<Text>();
        Assert.Equal("重装兵", name.text);
        // Clicking cell 501 replaces the text the panel showed on opening.
        Fixture.Click(grid.Find("501").gameObject);
        Assert.Equal("飞行兵", name.text);

        // Once the guide has been seen, reporting 501 again, or reporting 101, leaves the dot off.
        save.CheckMonsterByPicture(501);
        save.CheckMonsterByPicture(101);
        Assert.False(Picture.HasPicyureRed());
        Fixture.Click(UIManager.Instance.GetCurrentUI().transform.Find("Navigation/ReturnBtn/Image").gameObject);
        Engine.Run(0.1f);
        // The return button closes the guide, leaving no UI open.
        Assert.Equal(0, UIManager.Instance.GetUICount());
        Assert.Empty(Engine.exceptions);
    }
}
