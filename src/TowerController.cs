/*
 * Runs the tower screen as a singleton. Start slides the back bar and the tower grid into view and
 * builds four category rows. Unless the guide is unfinished, it also passes audit package flags
 * from SDKManager to LocalModel. Each row is named "1" to "4", which TowerDetails parses as its
 * category. The prefab of each category's lowest tower is cached by name before any row
 * instantiates its model. Player-info updates redraw every row. The static HasTowerRed scans saved
 * tower data for a tower that can still level and whose cost the player holds.
 */
using System.Collections.Generic;
using UnityEngine;
using gamedef;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class TowerController : BaseSingleton<TowerController>
{
    private GameObject back;
    private Transform grid;
    /// <summary>
    /// Keyed by TowerDefine.Name and filled once per category in InitTowerList. Adding a name
    /// already present throws, so ClearModel must run before the list is built again.
    /// </summary>
    private Dictionary<string, GameObject> pool = new Dictionary<string, GameObject>();//缓存模型

    [HideInInspector]
    public TowerWindow window;
    public List<Sprite> icon;
    /// <summary>
    /// Only the light found in OnEnable is turned back on in OnDestroy.
    /// </summary>
    private GameObject light = null;

    void Awake()
    {
        base.Awake();

        back = UITools.RecursiveSearch(transform, "Back").gameObject;
        grid = UITools.RecursiveSearch(transform, "Grid");
        window = UITools.RecursiveSearch(transform, "UpLevelWindow").GetComponent<TowerWindow>();
        // The upgrade window stays hidden until a TowerDetails slot opens it.
        window.gameObject.SetActive(false);
    }

    void Start()
    {
        LocalModel.Instance.SetUIToScreen(transform.FindChild("Body").transform, 0, 0, 0);

        UIEventListenerForUGUI.Get(back).onClick = OnClickBack;

        // Both tweens take 0.5 seconds: the back bar's parent moves down 78 units and the grid's
        // great-grandparent moves up 650.
        back.transform.parent.DOLocalMoveY(back.transform.parent.localPosition.y - 78, 0.5f);
        GameObject grid1 = grid.parent.parent.parent.gameObject;
        grid1.transform.DOLocalMoveY(grid1.transform.localPosition.y + 650, 0.5f);

        InitTowerList();

        if (LocalModel.Instance.guideState != GuideState.UnFinished)
        {
            LocalModel.EPackageType packageType1, packageType2;
            // Any non-zero B1 flag becomes package type 1, while B2 is cast to the enum as it is.
            packageType1 = (LocalModel.EPackageType)(SDKManager.Instance.getAuditPackageB1 == 0 ? 0 : 1);
            packageType2 = (LocalModel.EPackageType)(SDKManager.Instance.getAuditPackageB2);
            LocalModel.Instance.SDKPackage(packageType1, packageType2);
        }
    }

    void OnEnable()
    {
        // GameObject.Find returns only active objects, so an already inactive light is not found
        // and is left untouched.
        light = GameObject.Find("Directional Light");
        if (light != null && light.activeSelf)
        {
            light.SetActive(false);
        }
        GlobalEvent.UpdatePlayerInfoUI += RereshTowerList;
    }

    void OnDestroy()
    {
        if (light != null && !light.activeSelf)
        {
            light.SetActive(true);
        }
        GlobalEvent.UpdatePlayerInfoUI -= RereshTowerList;
    }

    //--------------------点击事件--------------------
    /// <summary>
    /// 关闭窗口
    /// </summary>
    /// <param name="go"></param>
    private void OnClickBack(GameObject go)
    {
        UIManager.Instance.CloseUI();
    }

    //--------------------主要对局部信息的处理--------------------
    /// <summary>
    /// 根据config实例化塔防的列表
    /// </summary>
    private void InitTowerList()
    {
        Vector2 size = grid.GetComponent<RectTransform>().sizeDelta;
        // Each of the four rows adds 295 to the grid height, reaching 1180 after the last. The row
        // name and the config lookups use the 1-based index.
        for (int i = 0; i < 4; i++)
        {
            GameObject item = UITools.GetChildInstantiate(i, grid).gameObject;
            item.name = (i + 1).ToString();
            UITools.AddChild(item, grid, 1);
            grid.GetComponent<RectTransform>().sizeDelta = new Vector2(size.x, 295 * (i + 1));
            item.SetActive(true);
            InitTowerModel(i + 1);
            item.GetComponent<TowerDetails>().ShowTower();
        }
        // Models are attached in a second pass so that every category's prefab is already in the
        // pool.
        for (int i = 0; i < grid.childCount; i++)
        {
            grid.GetChild(i).GetComponent<TowerDetails>().InitModel();
        }
    }

    public void RereshTowerList()
    {
        for (int i = 0; i < grid.childCount; i++)
        {
            grid.GetChild(i).GetComponent<TowerDetails>().ShowTower();
        }
    }

    public Sprite GetSprite(string spriteName)
    {
        // Returns the first sprite whose name matches, or null when none does.
        foreach (Sprite s in icon)
        {
            if (s.name == spriteName)
            {
                return s;
            }
        }
        return null;
    }

    private void InitTowerModel(int index)
    {
        TowerDefine def = TowerConfigHelper.Instance.GetLowTower(index);
        // Resources.Load paths are relative to a Resources folder. A missing prefab yields null,
        // which is cached as it is.
        GameObject go = Resources.Load("Tower/" + def.ModelRes) as GameObject;
        pool.Add(def.Name, go);
    }

    public GameObject ShowModel(string modelName)
    {
        // Throws KeyNotFoundException for a name that InitTowerModel did not cache.
        return GameObject.Instantiate(pool[modelName]);
    }

    public void ClearModel()
    {
        pool.Clear();
    }

    public static bool HasTowerRed()
    {
        // The saved string holds "id/level" pairs joined by '|', such as "101/3|202/1". Towers
        // without a definition or already at MaxLevel are skipped. Otherwise the cost "price/type"
        // is checked, and the first tower whose gold or diamond price the player's item count
        // covers returns true. Other cost types never report.
        string d = SaveDataManager.Instance.Get<string>("TowerData");

        if (!string.IsNullOrEmpty(d))
        {
            string[] array = d.Split('|');
            for (int k = 0; k < array.Length; k++)
            {
                string[] value = array[k].Split('/');
                TowerDefine def = TowerConfigHelper.Instance.Get(uint.Parse(value[0]));
                if (def != null && int.Parse(value[1]) >= def.MaxLevel)
                {
                    continue;
                }
                if (def != null)
                {
                    string[] cost = def.Cost.Split('/');
                    ConsumeType type = (ConsumeType)(int.Parse(cost[1]));
                    switch (type)
                    {
                        case ConsumeType.Gold:
                            SaveDataManager.ItemData itemData = SaveDataManager.Instance.GetItemData(40001u);
                            if (itemData.itemCount >= int.Parse(cost[0]))
                            {
                                return true;
                            }
                            break;
                        case ConsumeType.Diamond:
                            SaveDataManager.ItemData itemData1 = SaveDataManager.Instance.GetItemData(40002u);
                            if (itemData1.itemCount >= int.Parse(cost[0]))
                            {
                                return true;
                            }
                            break;
                        case ConsumeType.RMB:

                            break;
                        case ConsumeType.Energy:

                            break;
                        case ConsumeType.Power:

                            break;
                    }
                }
            }
        }
        return false;
    }
}
