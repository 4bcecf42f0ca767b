/*
 * Shows the player's energy, gold and diamond counts in a UI bar and opens purchase panels from
 * its three add buttons. Awake finds the child widgets by name, and Start calls Init, which reads
 * the game config, loads the saved amounts and fills the texts. The GlobalEvent.UpdatePlayerInfoUI
 * event, subscribed while the bar is enabled, reruns Init to refresh it. The static Add methods
 * open the Package UI with a package ID and attach callbacks to its PackageController, and
 * SaveData adds to one stored amount.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using gamedef;

public class PlayerInfoBar : MonoBehaviour {
    /// <summary>
    /// Snapshot of the three saved amounts; energy is a whole number, while gold and diamond are
    /// floats.
    /// </summary>
    public struct Data {
        public int Energy;
        public float Gold;
        public float Diamond;

        public Data(int Energy = 0, float Gold = 0, float Diamond = 0) {
            this.Energy = Energy;
            this.Gold = Gold;
            this.Diamond = Diamond;
        }
    }

    private Text energyValue;
    private Text goldValue;
    private Text diamondValue;

    private GameObject goldAdd;
    private GameObject diamondAdd;
    private GameObject energyAdd;

    private Data data;
    private GameConfigDefine config;

    private void Awake() {
        energyValue = UITools.RecursiveSearch(transform, "EnergyValue").GetComponent<Text>();
        goldValue = UITools.RecursiveSearch(transform, "GoldValue").GetComponent<Text>();
        diamondValue = UITools.RecursiveSearch(transform, "DiamondValue").GetComponent<Text>();

        goldAdd = UITools.RecursiveSearch(transform, "GoldAdd").gameObject;
        diamondAdd = UITools.RecursiveSearch(transform, "DiamondAdd").gameObject;
        energyAdd = UITools.RecursiveSearch(transform, "EnergyAdd").gameObject;
    }
    private void Start() {

        Init();
    }

    void Init() {
        // config must be set before GetData runs, because GetData seeds missing energy from
        // config.MaxEnergy.
        config = ConfigLoader.Config.GameConfig.Property[0];
        data = GetData();
        // Shows current over maximum, for example "12/30".
        energyValue.text = string.Format("{0}/{1}", data.Energy, config.MaxEnergy);
        goldValue.text = data.Gold.ToString();
        diamondValue.text = data.Diamond.ToString();

        // All three buttons share one handler, which tells them apart by GameObject name. Init
        // reruns on each refresh and reassigns onClick rather than adding to it.
        UIEventListenerForUGUI.Get(goldAdd).onClick = OnClickAddButton;
        UIEventListenerForUGUI.Get(diamondAdd).onClick = OnClickAddButton;
        UIEventListenerForUGUI.Get(energyAdd).onClick = OnClickAddButton;
    }

    private void OnClickAddButton(GameObject go) {
        // The cases match the child names searched for in Awake, so renaming a child disconnects
        // its button.
        switch (go.name) {
            case "GoldAdd":
                AddGold();
                break;
            case "DiamondAdd":
                AddDiamond();
                break;
            case "EnergyAdd":
                AddEnergy();
                break;
        }
    }

    public void ToShop() {

        BaseSingleton<UIManager>.Instance.OpenUI("Shop");
    }

    public static void AddEnergy(Action call = null, Action closeCall = null)
    {
        BaseSingleton<UIManager>.Instance.OpenUI("Package", new object[] { 42u });
        // Relies on OpenUI having made the Package UI current, so the PackageController found here
        // is the one just opened.
        var ui = BaseSingleton<UIManager>.Instance.GetCurrentUI().GetComponent<PackageController>();
        // Confirming records a BuyEnergyCount mission step before calling the caller's callback;
        // closing only forwards to closeCall.
        ui.OkCall = delegate {
            TaskController.SaveAddCount(SaveDataManager.MissionCategory.BuyEnergyCount);
            if (call != null)
            {
                call();
            }
        };
        ui.CloseCall = delegate {
            if (closeCall != null)
            {
                closeCall();
            }
        };
    }

    public static void AddDiamond()
    {
        BaseSingleton<UIManager>.Instance.OpenUI("Package", new object[] { 41u });
        var ui = BaseSingleton<UIManager>.Instance.GetCurrentUI().GetComponent<PackageController>();
        ui.OkCall = delegate {
            TaskController.SaveAddCount(SaveDataManager.MissionCategory.DiamondRecharge);
        };
    }

    public static void AddGold() {
        BaseSingleton<UIManager>.Instance.OpenUI("Package", new object[] { 40u });
        var ui = BaseSingleton<UIManager>.Instance.GetCurrentUI().GetComponent<PackageController>();
        // Gold purchases set an empty confirm callback, so no mission count is recorded.
        ui.OkCall = delegate {
        };
    }

    private void OnEnable() {
        GlobalEvent.UpdatePlayerInfoUI += UpdateViewBar;
    }
    private void OnDisable() {
        GlobalEvent.UpdatePlayerInfoUI -= UpdateViewBar;
    }

    /// <summary>
    /// A missing key is seeded and its default used: gold and diamond start at 0 and energy at
    /// config.MaxEnergy, so a first run shows full energy. Presence is checked with
    /// PlayerPrefs.HasKey under the same key name that the SaveDataManager call uses.
    /// </summary>
    private Data GetData() {
        Data playerInfoData = new Data();
        if (PlayerPrefs.HasKey("Gold")) {
            playerInfoData.Gold = BaseSingleton<SaveDataManager>.Instance.Get<float>("Gold");
        }
        else {
            BaseSingleton<SaveDataManager>.Instance.Save<float>(0, "Gold");
        }

        if (PlayerPrefs.HasKey("Diamond")) {
            playerInfoData.Diamond = BaseSingleton<SaveDataManager>.Instance.Get<float>("Diamond");
        }
        else {
            BaseSingleton<SaveDataManager>.Instance.Save<float>(0, "Diamond");
        }

        if (PlayerPrefs.HasKey("Energy")) {
            playerInfoData.Energy = BaseSingleton<SaveDataManager>.Instance.Get<int>("Energy");
        }
        else {
            BaseSingleton<SaveDataManager>.Instance.Save<int>(config.MaxEnergy, "Energy");
            playerInfoData.Energy = config.MaxEnergy;
        }
        return playerInfoData;
    }

    /// <summary>
    /// The saved amounts are read as "energy|gold|diamond"; value is added to the matching field
    /// and each field is saved back under its own key, the keys GetData reads. For example, "5|100|3"
    /// with Gold and 20 saves Gold 120.
    /// </summary>
    public void SaveData(ConsumeType type, float value) {
        Data saved = GetData();
        string dataStr = saved.Energy + "|" + saved.Gold + "|" + saved.Diamond;
        string[] valueStr = dataStr.Split('|');
        switch (type) {
            case ConsumeType.Energy:
                valueStr[0] = (int.Parse(valueStr[0]) + value).ToString();
                break;
            case ConsumeType.Gold:
                valueStr[1] = (float.Parse(valueStr[1]) + value).ToString();
                break;
            case ConsumeType.Diamond:
                valueStr[2] = (float.Parse(valueStr[2]) + value).ToString();
                break;
            default:
                break;
        }
        // All three keys are rewritten even though only one changed; the other two are written
        // back with the values just read.
        BaseSingleton<SaveDataManager>.Instance.Save<int>(int.Parse(valueStr[0]), "Energy");
        BaseSingleton<SaveDataManager>.Instance.Save<float>(float.Parse(valueStr[1]), "Gold");
        BaseSingleton<SaveDataManager>.Instance.Save<float>(float.Parse(valueStr[2]), "Diamond");
    }

    private void UpdateViewBar() {
        Init();
    }
}
