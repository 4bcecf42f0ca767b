/*
 * Builds rows that mix text and icons. SaveText splits its input on '&' into rows and SetText
 * splits each row on '/'; the token love or energe becomes an icon with the matching sprite, and
 * any other token becomes a text label. Each piece is parented to the previous one and anchored to
 * its right edge, so a row is a chain of nested objects. SetHight then stacks the rows vertically.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageInText : MonoBehaviour {

    public GameObject textPrefab,iconPrefab;

    /// <summary>
    /// Set from the text prefab's font size in SaveText and used as the row height by SetHight.
    /// </summary>
    int textHight;

    public Sprite energeIcon,loveIcon;

    string love = "love";
    string energe = "energe";
    string x = "啊啊啊啊/love/啊啊啊啊/energe/啊啊啊啊啊&啊啊啊啊啊啊啊啊啊啊啊啊啊啊啊";

	void Start () {
		
	}

    public void SaveText(string testString)
    {
        // Must be read before SetHight; an empty token such as the one between '//' still creates
        // a text object with empty text.
        textHight = textPrefab.GetComponent<Text>().fontSize;
        string[] lines = testString.Split(new char[] { '&' });
        foreach (string item in lines)
        {
            SetText(item);
        }
        SetHight();
    }

    /// <summary>
    /// Only active direct children count, and the count goes up before use. With font size 30, the
    /// rows sit at y = -45, -90 and so on.
    /// </summary>
    void SetHight()
    {
        int count = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeSelf)
            {
                count++;
                transform.GetChild(i).localPosition = new Vector3(0, -1 * count * (textHight + 15), 0);
            }
        }
    }

    void SetText(string testString)
    {
        string[] texts = testString.Split(new char[] { '/' });
        // The first piece of a row is a direct child of this object, and each later piece becomes
        // a child of the piece before it.
        Transform cur = transform;
        foreach (string item in texts)
        {
            if (item == love)
            {
                GameObject go = Instantiate(iconPrefab, cur, false);
                go.GetComponent<Image>().sprite = loveIcon;
                go.SetActive(true);
                cur = go.transform;
                SetPivot(go);
            }
            else if (item == energe)
            {
                GameObject go = Instantiate(iconPrefab, cur, false);
                go.GetComponent<Image>().sprite = energeIcon;
                go.SetActive(true);
                cur = go.transform;
                SetPivot(go);
            }
            else
            {
                GameObject go = Instantiate(textPrefab, cur, false);
                go.GetComponent<Text>().text = item;
                go.SetActive(true);
                cur = go.transform;
                SetPivot(go);
            }
        }
    }

    /// <summary>
    /// The first piece keeps the prefab's layout. Each later one gets a left-middle pivot anchored
    /// at its parent's right-middle point, so it starts where its parent's rectangle ends.
    /// </summary>
    void SetPivot(GameObject go)
    {
        if (go.transform.parent == transform)
        {
            return;
        }
        go.GetComponent<RectTransform>().pivot = new Vector2(0, 0.5f);
        go.GetComponent<RectTransform>().anchorMax = new Vector2(1, 0.5f);
        go.GetComponent<RectTransform>().anchorMin = new Vector2(1, 0.5f);
    }
}
