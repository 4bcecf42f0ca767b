using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The menu scene and the screens the task, shop, package, buy-item and box tests open, each prefab holding
/// just the named children its screen looks up.</summary>
static class StorePrefabs
{
    /// <summary>The menu's AudioManager, with its two players and no clips.</summary>
    public static void Audio(UIManager ui)
    {
        var audio = ui.gameObject.AddComponent<AudioManager>();
        audio.background = ui.gameObject.AddComponent<AudioSource>();
        audio.sound = ui.gameObject.AddComponent<AudioSource>();
        audio.soundClips = audio.backgroundClips = new AudioClip[0];
    }

    /// <summary>The confirm dialog with the children Dialog looks up.</summary>
    public static void DialogPrefab()
    {
        GameObject d = Fixture.Prefab("UIPrefab/Dialog");
        d.AddComponent<Dialog>();
        Fixture.Add<Text>(d, "Active/Content");
        Fixture.Child(d, "Active/Buy");
        Fixture.Child(d, "Active/Close");
    }

    /// <summary>The reward popup: the children RewardDialogManager and its entries look up.</summary>
    public static void RewardDialogPrefab()
    {
        GameObject p = Fixture.Prefab("UIPrefab/RewardDialog");
        var rd = p.AddComponent<RewardDialogManager>();
        rd.titleIcon = new List<Sprite>();
        rd.pointIcon = rd.btnIcon = new List<Sprite> { null, null };
        foreach (string name in new[] { "Close", "Body/Title", "Point/0", "GetReward/Image", "HasGet", "NewBody/newGrid", "Bg", "Tips", "MechaImage" })
            Fixture.Add<Image>(p, name);
        p.transform.Find("GetReward").gameObject.AddComponent<Image>();
        Fixture.Add<ParticleSystem>(p, "eff_clickLibao");
        var scroll = Fixture.Add<ScrollRect>(p, "Body/Scroll View");
        scroll.content = (RectTransform)Fixture.Child(p, "Body/Scroll View/Grid/0").transform.parent;
        scroll.content.gameObject.AddComponent<GridLayoutGroup>();
        scroll.gameObject.AddComponent<ScrollPage>();
        Entry(p, "Body/Scroll View/Grid/0/0", false);
        Entry(p, "NewBody/newGrid/0", true);
    }

    static void Entry(GameObject p, string path, bool newGrid)
    {
        var e = Fixture.Add<RewardItemInfor>(p, path);
        e.itemIcon = new List<Sprite>();
        e.isNewGrid = newGrid;
        Fixture.Add<Image>(e.gameObject, "Icon");
        Fixture.Add<Text>(e.gameObject, "Count");
        Fixture.Add<Text>(e.gameObject, "Des");
    }

    /// <summary>Booted game and the menu scene with its tips and audio (the economy tests' own).</summary>
    public static UIManager Menu()
    {
        UIManager ui = PayTests.Menu(0, 0);
        StorePrefabs.Audio(ui);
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
