/*
 * Shows a monster gallery in which Start builds one cell per monster config row. Each cell stays
 * black and unclickable unless its ID appears in the '/'-separated "MasterRed" string, and cell
 * "201" is selected at once. Clicking a cell shows that monster's name, description and a 3D model
 * under mold, reusing a model made earlier or loading a new one, and toggles the elite and boss
 * badges. HasPicyureRed compares the entry count of MasterRed with the new-monster data.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using DG.Tweening;

public class Picture : MonoBehaviour
{
	Text name;
	Image elite;
	Image bossElite;
	Text introduce;
	Transform mold;
	Transform IconParent;
    GameObject currentSelect;
	public  Sprite[] icon;
	GameObject returnBtn;

	void Awake()
	{
        name = UITools.RecursiveSearch(transform, "Monster_Name").GetComponent<Text>();
        elite = UITools.RecursiveSearch(transform, "Elite").GetComponent<Image>();
        bossElite = UITools.RecursiveSearch(transform, "Bosstb").GetComponent<Image>();
        introduce = UITools.RecursiveSearch(transform, "Introduce").GetComponent<Text>();
        mold = UITools.RecursiveSearch(transform, "mode").transform;
        returnBtn = transform.FindChild("Navigation/ReturnBtn/Image").gameObject;
        left = UITools.RecursiveSearch(transform, "Monster_panle").gameObject;
        right = UITools.RecursiveSearch(transform, "Monster_perfab").gameObject;
        UIEventListenerForUGUI.Get(returnBtn).onClick = ClosePicture;
    }

    bool isFind;
    GameObject left;
    GameObject right;

	// Use this for initialization
	public  void Start()
	{
        // The left panel is shifted only on screens with a ratio of 2 or more (see SetUIToScreen).
        // Then, over 0.5 s, the navigation bar drops 84, the left panel slides right by its own
        // width and the right panel moves to x 17.
        LocalModel.Instance.SetUIToScreen(left.transform, -35.5f, left.transform.localPosition.x - 43f, 0);
        IconParent = UITools.RecursiveSearch(transform, " GridLayoutPanel ").transform;
        Transform Navigation = UITools.RecursiveSearch(transform, "Navigation").transform;
		Navigation.DOLocalMoveY(Navigation.localPosition.y - 84f, 0.5f);

        RectTransform rect = left.GetComponent<RectTransform>();

        left.transform.DOLocalMoveX(rect.sizeDelta.x+left.transform.localPosition.x, 0.5f);
        right.transform.DOLocalMoveX(17f, 0.5f);
        InitHeadIcon();
	}

    void OnClickMonster(GameObject go)
	{
        // The cell's name is its monster ID, set in InitHeadIcon, so it parses back to a config
        // key. Hiding the previous Select marker first keeps only one marker visible.
        uint num = uint.Parse(go.name);
        if (currentSelect!=null)
        {
            currentSelect.SetActive(false);
        }
        currentSelect = UITools.RecursiveSearch(go.transform, "Select").gameObject;
        currentSelect.SetActive(true);
        var vo = MonsterConfigHelper.Instance.Get(num);
		name.text = vo.Name;
		introduce.text = vo.Desc;
        isFind = false;
		for (int i = 0; i < mold.childCount; i++)
		{
			// Instantiated objects are named with a "(Clone)" suffix, so a model made on an
			// earlier click is found and shown again while every other model is hidden.
			if (vo.ResName + "(Clone)" == mold.GetComponent<Transform>().GetChild(i).gameObject.name)
			{
                isFind = true;

                mold.GetComponent<Transform>().GetChild(i).gameObject.SetActive(true);
			}
			else
			{
				mold.GetComponent<Transform>().GetChild(i).gameObject.SetActive(false);
			}
		}
        if (!isFind)
        {
            // When no model exists yet, it is loaded from "Creep/" in Resources and placed at
            // mold's origin with a fixed rotation and a scale of 150. The Monster2 variants and
            // Monster5 get their own height.
            GameObject go01 = Instantiate(Resources.Load("Creep/" + vo.ResName)) as GameObject;
            go01.SetActive(true);
            go01.transform.parent = mold;
            go01.transform.localEulerAngles = new Vector3(0, 190f);
            go01.transform.localScale = new Vector3(150f, 150f, 150f);
            go01.transform.localPosition = new Vector3(0, 0, 0);
			if (vo.ResName == "Monster2" || vo.ResName == "Monster2_1" || vo.ResName == "Monster2_2" || vo.ResName == "Monster2_3" || vo.ResName == "Monster2_4" || vo.ResName == "Monster2_5")
			{
				go01.transform.localPosition = new Vector3(0, 80f, 0);
			}
			if (vo.ResName == "Monster5")
			{
				go01.transform.localPosition = new Vector3(0, -65f, 0);
			}
        }
		if (vo.ResName == "BaoLieWang" || vo.ResName == "HaiShaWang" || vo.ResName == "HuoLongWang" || vo.ResName == "MoDongWang")
		{
			elite.gameObject.SetActive(true);
		}
		else
		{
			elite.gameObject.SetActive(false);
		}
		if (vo.ResName == "BaoLieWang_Boss" || vo.ResName == "HaiShaWang_Boss" || vo.ResName == "HuoLongWang_Boss" || vo.ResName == "MoDongWang_Boss")
		{
			bossElite.gameObject.SetActive(true);
		}
		else
		{
			bossElite.gameObject.SetActive(false);
		}
	}
	public void InitHeadIcon()
	{
        int num = 0;
        foreach (var item in ConfigLoader.Config.Monster.Property)
        {
            Dynamic_Loading();

            // The child at index num under IconParent is configured as the cell for config row
            // num.
            GameObject go = UITools.GetChildInstantiate(num, IconParent).gameObject;

            UITools.AddChild(go, IconParent, 1f);

            go.transform.localScale = new Vector3(1, 1, 1);

            go.name = item.ID.ToString();

            Image im = UITools.RecursiveSearch(go.transform, "Icon").transform.GetComponent<Image>();
            string str = BaseSingleton<SaveDataManager>.Instance.Get<string>("MasterRed");
            string[] redArray = str.Split('/');

            // Any match in the list unlocks the cell by enabling its button and turning its icon
            // white.
            for (int i = 0; i < redArray.Length;i++ )
            {
                if (item.ID.ToString() == redArray[i])
                {
                    go.GetComponent<Button>().enabled = true;
                    go.transform.FindChild("Mask/Icon").GetComponent<Image>().color = Color.white;
                }
            }

            // If several sprites share the IconName, the last match wins.
            foreach (Sprite item1 in icon)
            {
              
                if (item1.name == item.IconName)
                {
                    im.sprite = item1;
                }
            }

            if (go.name == "201")
            {
                OnClickMonster(go);
            }

            num++;
        }
	}
    /// <summary>
    /// New cells start locked, with the button disabled and the icon black, until InitHeadIcon
    /// unlocks them.
    /// </summary>
    void Dynamic_Loading()
    {
        GameObject go = (GameObject)Instantiate(Resources.Load("UIPrefab/PictureCell"), IconParent.position, IconParent.rotation);
        go.transform.SetParent(IconParent);
        go.GetComponent<Button>().onClick.AddListener(()=>{
            OnClickMonster(go);
        });
        go.GetComponent<Button>().enabled = false;

        go.transform.FindChild("Mask/Icon").GetComponent<Image>().color = Color.black;
    }
	void ClosePicture(GameObject go)
	{
     
        BaseSingleton<UIManager>.Instance.CloseUI();
    }

    /// <summary>
    /// Returns true when MasterRed has fewer '/'-separated entries than the new-monster data. For
    /// example, "201/202" gives 2 entries, which against a count of 3 returns true.
    /// </summary>
    public static bool HasPicyureRed()
    {
        string str = PlayerPrefs.GetString("MasterRed");
        string[] allstr = str.Split('/');

        int count = BaseSingleton<SaveDataManager>.Instance.GetNewMonsterData().Count;
        
        if(allstr.Length < count)
        {
            return true;   
        }
        else
        {
            return false;
        }
    }
    void OnEnable()
    {
        // Each enable copies NewMonster over MasterRed in PlayerPrefs, so HasPicyureRed then reads
        // that list.
        PlayerPrefs.SetString("MasterRed", PlayerPrefs.GetString("NewMonster"));
    }
}
