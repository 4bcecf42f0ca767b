using gamedef;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tower screen's "UpLevelWindow": shows a tower slot's level and upgrade price, and buys the
/// next level. Tower IDs are row*100000 + slot*100 + level, so the next level is ID + 1.
/// </summary>
public class TowerWindow : MonoBehaviour
{
    private Text level;
    private Text price;
    private GameObject upLevel;
    private TowerDefine def;

    void Awake()
    {
        level = UITools.RecursiveSearch(transform, "Level").GetComponent<Text>();
        price = UITools.RecursiveSearch(transform, "Price").GetComponent<Text>();
        // Not "UpLevel": the guide's step of that name looks for a tower slot.
        upLevel = UITools.RecursiveSearch(transform, "Buy").gameObject;
        UIEventListenerForUGUI.Get(UITools.RecursiveSearch(transform, "Close").gameObject).onClick = (go) => gameObject.SetActive(false);
        UIEventListenerForUGUI.Get(upLevel).onClick = OnClickUpLevel;
    }

    /// <summary>
    /// A locked slot (no saved tower) or a tower at MaxLevel shows no upgrade button.
    /// </summary>
    public void ShowUpLevelWindow(TowerDefine def)
    {
        this.def = def;
        SaveDataManager.TowerData td = SaveDataManager.Instance.GetTowerData(def.ID);
        level.text = td == null ? "0" : td.level.ToString();
        price.text = def.Cost.Split('/')[0];
        upLevel.SetActive(td != null && td.level < def.MaxLevel);
    }

    /// <summary>
    /// Cost is "amount/consumeType". The missions are counted as the mecha upgrade counts its own.
    /// </summary>
    void OnClickUpLevel(GameObject go)
    {
        string[] cost = def.Cost.Split('/');
        LocalModel.Instance.CheckBuy(float.Parse(cost[0]), (ConsumeType)int.Parse(cost[1]), () =>
        {
            TowerDefine next = TowerConfigHelper.Instance.Get(def.ID + 1);
            int newLevel = (int)next.ID % 100;
            SaveDataManager.Instance.SaveTowerData(new SaveDataManager.TowerData(next.ID, newLevel));
            TaskController.SaveAddCount(SaveDataManager.MissionCategory.UpLevelTowerCount);
            TaskController.SaveUpToLevel(SaveDataManager.MissionCategory.UpToLevelTower, newLevel);
            if (newLevel >= next.MaxLevel)
            {
                TaskController.SaveAddCount(SaveDataManager.MissionCategory.MaxLevelTowerCount);
                TaskController.SaveAddCount(SaveDataManager.MissionCategory.UpTowerMaxCount);
            }
            TowerController.Instance.RereshTowerList();
            ShowUpLevelWindow(next);
            AudioManager.Instance.PlaySound(AudioManager.Type.TowerUpLevel);
        });
    }
}
