/*
 * Shows one reward cell in the package grid: Awake caches the Icon, Count and Name children, and
 * PackageController fills each cell through Show.
 */
using UnityEngine;
using UnityEngine.UI;

public class PackageItem : MonoBehaviour {

    private Image icon;
    private Text count;
    private Text name;

    void Awake()
    {
        icon = transform.FindChild("Icon").GetComponent<Image>();
        count = transform.FindChild("Count").GetComponent<Text>();
        name = transform.FindChild("Name").GetComponent<Text>();
    }

    public void Show(Sprite icon, int count, string name, bool isScaler = false)
    {
        this.icon.sprite = icon;
        // Shows the count with an x prefix, so 3 appears as "x3".
        this.count.text = "x" + count;
        this.name.text = name;

        if (isScaler)
        {
            this.icon.GetComponent<RectTransform>().sizeDelta =new Vector2(90,90);
        }
    }
}
