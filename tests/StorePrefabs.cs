using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The menu scene and the screens the task, shop, package, buy-item and box tests open, each prefab holding
/// just the named children its screen looks up.</summary>
static class StorePrefabs
{
    /// <summary>Booted game and the menu scene: UI root (named Canvas, where TipController puts its tips), audio, tip prefab.</summary>
    public static UIManager Menu()
    {
        Fixture.Boot();
        UIManager ui = Fixture.Menu();
        ui.gameObject.name = "Canvas";
        var audio = new GameObject("Audio").AddComponent<AudioManager>();
        audio.background = audio.gameObject.AddComponent<AudioSource>();
        audio.sound = audio.gameObject.AddComponent<AudioSource>();
        audio.backgroundClips = audio.soundClips = new AudioClip[0];
        Screen("OkBuyTip", "Text:I").AddComponent<OkBuyTip>().icons = new Sprite[0];
        return ui;
    }

    /// <summary>A prefab at UIPrefab/name with children at the given paths; after ':' the components: I Image, T Text,
    /// B Button, P ParticleSystem, S ScrollRect, G GridLayoutGroup, A Animator, C CanvasGroup, O Outline.</summary>
    public static GameObject Screen(string name, params string[] parts)
    {
        GameObject root = Fixture.Prefab("UIPrefab/" + name);
        foreach (string part in parts)
        {
            string[] p = part.Split(':');
            GameObject go = Fixture.Child(root, p[0]);
            foreach (char c in p.Length > 1 ? p[1] : "")
                switch (c)
                {
                    case 'I': go.AddComponent<Image>(); break;
                    case 'T': go.AddComponent<Text>(); break;
                    case 'B': go.AddComponent<Button>(); break;
                    case 'P': go.AddComponent<ParticleSystem>(); break;
                    case 'S': go.AddComponent<ScrollRect>(); break;
                    case 'G': go.AddComponent<GridLayoutGroup>(); break;
                    case 'A': go.AddComponent<Animator>(); break;
                    case 'C': go.AddComponent<CanvasGroup>(); break;
                    case 'O': go.AddComponent<Outline>(); break;
                }
        }
        return root;
    }

    public static List<Sprite> Sprites(params string[] names)
    {
        var list = new List<Sprite>();
        foreach (string n in names) list.Add(new Sprite { name = n });
        return list;
    }

    public static void RewardDialog()
    {
        GameObject d = Screen("RewardDialog", "Close", "Bg", "Body/Title:I", "Body/Scroll View:S", "Body/Scroll View/Grid:G",
            "Body/Scroll View/Grid/Page/Item/Icon:I", "Body/Scroll View/Grid/Page/Item/Count:T", "Body/Scroll View/Grid/Page/Item/Des:T",
            "Body/Point/Dot:I", "Body/GetReward:I", "Body/GetReward/Image:I", "Body/HasGet", "Tips/Icon:I", "Tips/Name:T", "Tips/Desc:T",
            "NewBody/newGrid/Item/Icon:I", "NewBody/newGrid/Item/Count:T", "NewBody/newGrid/Item/Des:T", "NewBody/MechaImage:I", "eff_clickLibao:P");
        var m = d.AddComponent<RewardDialogManager>();
        m.titleIcon = m.mechaIcon = Sprites();
        m.pointIcon = m.btnIcon = Sprites("on", "off");
        Fixture.Child(d, "Body/Scroll View").AddComponent<ScrollPage>().GetComponent<ScrollRect>().content =
            (RectTransform)Fixture.Child(d, "Body/Scroll View/Grid").transform;
        Fixture.Add<RewardItemInfor>(d, "Body/Scroll View/Grid/Page/Item").itemIcon = Sprites();
        var flat = Fixture.Add<RewardItemInfor>(d, "NewBody/newGrid/Item");
        flat.itemIcon = Sprites();
        flat.isNewGrid = true;
    }

    public static void Package()
    {
        GameObject p = Screen("Package", "Body/Title:I", "Body/Desc:I", "Body/DescPrice:T", "Body/DescPrice/ConsumeType:I", "Body/Price:TC",
            "Body/Price/ConsumeType:I", "Body/Back:I", "Body/Back_Gray_Normal", "Body/Back_Black", "Body/Luck:I", "Body/Button:I",
            "Body/Button/ButtonImage:I", "Body/Grid:G", "Body/Grid/Item/Icon:I", "Body/Grid/Item/Count:T", "Body/Grid/Item/Name:T",
            "Body/eff_clickLibao:P", "Body/eff_XZlight_01:P", "Body/Tip");
        p.AddComponent<PackageController>().icons = new Sprite[0];
        Fixture.Add<PackageItem>(p, "Body/Grid/Item");
    }

    public static void BuyItem()
    {
        Screen("BuyItem", "itemIcon:I", "itemDes:T", "itemName:T", "Count:T", "Back", "Add", "Reduce:I", "BuyBtn:I", "BuyBtn/Image:I",
            "Price:T", "Price/Image:I").AddComponent<BuyItem>().icons = new Sprite[0];
    }

    /// <summary>Opens a screen and runs a frame, so its Start has run.</summary>
    public static GameObject Open(string name, params object[] args)
    {
        UIManager.Instance.OpenUI(name, args.Length > 0 ? args : null);
        GameObject ui = UIManager.Instance.GetCurrentUI();
        Engine.Run(0.05f);
        return ui;
    }

    public static GameObject Find(GameObject root, string name)
    {
        return UITools.RecursiveSearch(root.transform, name).gameObject;
    }

    public static int Count(uint id)
    {
        SaveDataManager.ItemData data = SaveDataManager.Instance.GetItemData(id);
        return data == null ? 0 : data.itemCount;
    }
}
