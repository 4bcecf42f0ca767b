/*
 * Shows the selected mecha's name image, head icon and level in the main UI, and opens the
 * "MechaLevel" UI when the head is clicked; the level label is shown only for mechas present in
 * save data.
 */
using UnityEngine;
using UnityEngine.UI;

public class MechaHead : MonoBehaviour
{
    private Image name;
    private Image headIcon;

    private Text level;


    private GameObject head;

    void Awake()
    {
        name = UITools.RecursiveSearch(transform, "MechaName").GetComponent<Image>();
        headIcon = UITools.RecursiveSearch(transform, "HeadIcon").GetComponent<Image>();
        level = UITools.RecursiveSearch(transform, "Level").GetComponent<Text>();
        head = UITools.RecursiveSearch(transform, "Head").gameObject;
    }

    // Use this for initialization
    void Start()
    {
        UIEventListenerForUGUI.Get(head).onClick = loadScence;
        Show();
    }
    /// <summary>
    /// Plays a click sound before opening the "MechaLevel" UI.
    /// </summary>
    public void loadScence(GameObject go)
    {
        BaseSingleton<AudioManager>.Instance.PlaySound(AudioManager.Type.ui_click003);
        BaseSingleton<UIManager>.Instance.OpenUI("MechaLevel");
    }
    public void Show()
    {
        MainUIController c = BaseSingleton<MainUIController>.Instance;
        name.sprite = BaseSingleton<MainUIController>.Instance.GetSprite(c.SelectData.selectMecha.NameIcon);
        headIcon.sprite = c.GetSprite(c.SelectData.selectMecha.HeadIcon);
        // The level is the mecha ID without its first digit, read as an integer: ID 1012 gives
        // "012", shown as 12.
        level.text = int.Parse(c.SelectData.selectMecha.ID.ToString().Substring(1)).ToString();


        // The level label's parent is hidden for mechas with no save data.
        bool show = BaseSingleton<SaveDataManager>.Instance.GetMechaData(c.SelectData.selectMecha.ID) != null;
        level.transform.parent.gameObject.SetActive(show);

    }
}
