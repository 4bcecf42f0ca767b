/*
 * Shows one reward cell: Show sets the icon, the count and the name text, and keeps the
 * description. Cells with isNewGrid off also carry a press-and-hold tip. Pressing fills the
 * dialog's Tips object with icon, name and description and shows it, and releasing hides it. Icons
 * are found by sprite name in itemIcon.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RewardItemInfor : MonoBehaviour
{
    private Image icon;
    private Text count, desc;
    public List<Sprite> itemIcon;
    private GameObject tips;

    private string iconName_;
    private string itemName_;
    private string number_;
    private string des_;

    /// <summary>
    /// Set on each prefab; when true, Awake looks up no Tips object and adds no press handlers.
    /// </summary>
    public bool isNewGrid;
    void Awake()
    {
        icon = UITools.RecursiveSearch(transform,"Icon").GetComponent<Image>();
        count = UITools.RecursiveSearch(transform, "Count").GetComponent<Text>();
        desc = UITools.RecursiveSearch(transform, "Des").GetComponent<Text>();

        if (!isNewGrid)
        {
            tips = UITools.RecursiveSearch(RewardDialogManager.instance.transform, "Tips").gameObject;
            if (tips.activeSelf) tips.SetActive(false);
            PointerEvent.Get(gameObject).downCall = OnDown;
            PointerEvent.Get(gameObject).upCall = OnUp;
        }
    }

    /// <summary>
    /// Only entries with a description show a tip, placed 1.2 world units above the pressed cell.
    /// </summary>
    void OnDown(GameObject go)
    {
        if (des_ != string.Empty)
        {
            tips.SetActive(true);
            UITools.RecursiveSearch(tips.transform, "Icon").GetComponent<Image>().sprite = GetItemIcon(iconName_);
            UITools.RecursiveSearch(tips.transform, "Name").GetComponent<Text>().text = itemName_;
            UITools.RecursiveSearch(tips.transform, "Desc").GetComponent<Text>().text = des_;
            tips.transform.position = go.transform.position + new Vector3(0,1.2f,0);
        }
    }

    void OnUp(GameObject go)
    {
        if (des_ != string.Empty)
        {
            tips.SetActive(false);
        }
    }
    public void Show(string iconName,string itemName, string number,string des)
    {
        icon = UITools.RecursiveSearch(transform, "Icon").GetComponent<Image>();
        count = UITools.RecursiveSearch(transform, "Count").GetComponent<Text>();
        desc = UITools.RecursiveSearch(transform, "Des").GetComponent<Text>();
        icon.sprite = GetItemIcon(iconName);
        count.text = number;
        // The name goes into the Des text; the description is kept only for the tip.
        desc.text = itemName;
        iconName_ = iconName;
        itemName_ = itemName;
        number_ = number;
        des_ = des;
    }

    private Sprite GetItemIcon(string itemName)
    {
        foreach (Sprite sprite in itemIcon)
        {
            if (sprite.name == itemName)
            {
                return sprite;
            }
        }
        return null;
    }
}
