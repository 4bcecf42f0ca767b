/*
 * A sub-panel of MechaDeployView for choosing the main mecha. On enable it lists every configured
 * mecha, records the current mecha and support as the state to return to, and selects the current
 * one. Each click highlights the slot with a looping scale tween, updates the global selection and
 * the skill info, and refreshes the parent deploy view. Back restores the recorded mecha and
 * support; confirm keeps the current choice.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using gamedef;
using DG.Tweening;

public class MechaSwitchView : MonoBehaviour
{
    private GameObject back;
    private Transform mechaContainer;
    private Image skillIcon;
    private Text skillName;
    private Text skillCoolingTime;
    private Text skillDesc;
    private GameObject equipMecha;
    private GameObject equipMechaMask;

    private GameObject currentSelect;
    private Tweener selectTween;

    /// <summary>
    /// The MechaDeployView on this panel's parent, refreshed after every selection change.
    /// </summary>
    private MechaDeployView mechaDeploy;
    /// <summary>
    /// Mecha ID and support ID captured on enable; back restores them, and OnClickMecha reapplies
    /// the support ID.
    /// </summary>
    private uint initMechaModel;
    private uint initSupportMecha;

    void Awake()
    {
        back = UITools.RecursiveSearch(transform, "Back").gameObject;
        mechaContainer = UITools.RecursiveSearch(transform, "MechaIconContainer");

        skillIcon = UITools.RecursiveSearch(transform, "SkillIcon").GetComponent<Image>();
        skillName = UITools.RecursiveSearch(transform, "SkillName").GetComponent<Text>();
        skillCoolingTime = UITools.RecursiveSearch(transform, "SkillCoolingTime").GetComponent<Text>();
        skillDesc = UITools.RecursiveSearch(transform, "SkillDesc").GetComponent<Text>();

        equipMecha = UITools.RecursiveSearch(transform, "EquipMecha").gameObject;
        equipMechaMask = UITools.RecursiveSearch(transform, "EquipMechaMask").gameObject;

        mechaDeploy = transform.parent.GetComponent<MechaDeployView>();
    }
    void Start()
    {
        UIEventListenerForUGUI.Get(equipMecha).onClick = OnClickMechaOK;
        // Cancels: restores the mecha and support captured on enable, refreshes the deploy view
        // and its effect, then hides this panel.
        UIEventListenerForUGUI.Get(back).onClick = (GameObject g) =>
        {
            BaseSingleton<MainUIController>.Instance.SelectMecha(initMechaModel);
            BaseSingleton<MainUIController>.Instance.SelectSupportMechaID = initSupportMecha;
            mechaDeploy.Show();
            transform.parent.GetComponent<MechaDeployView>().eff.SetActive(true);
            gameObject.SetActive(false);
        };
    }

    /// <summary>
    /// Show runs first so the slot named after the current mecha exists; the initial IDs are
    /// captured before OnClickMecha, which reads initSupportMecha.
    /// </summary>
    void OnEnable()
    {
        Show();
        GameObject go = mechaContainer.FindChild(BaseSingleton<MainUIController>.Instance.SelectData.selectMecha.ID.ToString()).gameObject;
        initMechaModel = BaseSingleton<MainUIController>.Instance.SelectData.selectMecha.ID;
        initSupportMecha = BaseSingleton<MainUIController>.Instance.SelectSupportMechaID;
        OnClickMecha(go);
    }

    /// <summary>
    /// One slot per MechaDefList entry, named by mecha ID; owned mechas get white frame and icon
    /// with a yellow level label, unowned ones black with gray. The label is the ID without its
    /// first digit plus "级", e.g. 2005 gives "5级".
    /// </summary>
    void Show()
    {
        List<MechaDefine> mechaDefs = BaseSingleton<MainUIController>.Instance.MechaDefList;
        for (int i = 0; i < mechaDefs.Count; i++)
        {
            Transform t = UITools.GetChildInstantiate(i, mechaContainer);
            UITools.AddChild(t.gameObject, mechaContainer);
            t.name = mechaDefs[i].ID.ToString();
            Image icon = UITools.RecursiveSearch(t, "Icon").GetComponent<Image>();
            icon.sprite = BaseSingleton<MainUIController>.Instance.GetSprite(mechaDefs[i].HeadIcon);
            Text l = t.FindChild("Level").GetComponent<Text>();
            l.text = int.Parse(mechaDefs[i].ID.ToString().Substring(1)) + "级";
            bool hasMecha = CheckHasMecha(mechaDefs[i].ID);
            Image fram = t.FindChild("Frame").GetComponent<Image>();
            fram.color = hasMecha ? Color.white : Color.black;
            icon.color = hasMecha ? Color.white : Color.black;
            l.color = hasMecha ? Color.yellow : Color.gray;
            UIEventListenerForUGUI.Get(t.gameObject).onClick = OnClickMecha;
        }
        // Toggling the container's active state refreshes its layout after slots change.
        mechaContainer.gameObject.SetActive(false);
        mechaContainer.gameObject.SetActive(true);
    }

    bool CheckHasMecha(uint id)
    {
        SaveDataManager.MechaData data = BaseSingleton<SaveDataManager>.Instance.GetMechaData(id);
        return data != null;
    }

    /// <summary>
    /// The slot's name is the mecha ID; selecting also works for unowned mechas, which show the
    /// equip mask and open their package offer.
    /// </summary>
    void OnClickMecha(GameObject go)
    {
        uint mID = uint.Parse(go.name);
        bool hasMecha = CheckHasMecha(mID);
        if (currentSelect != null)
        {
            selectTween.Kill();
            currentSelect.transform.localScale = Vector3.one;
            currentSelect.SetActive(false);
        }
        currentSelect = go.transform.FindChild("Select").gameObject;
        currentSelect.SetActive(true);
        // One looping tween at a time: the previous slot's is killed above.
        selectTween = currentSelect.transform.DOScale(0.9f, 1f).SetLoops(-1, LoopType.Yoyo);
        equipMechaMask.SetActive(!hasMecha);
        MechaDefine def = MechaConfigHelper.Instance.Get(mID);
        if (hasMecha == false)
        {
            BaseSingleton<UIManager>.Instance.OpenUI("Package", new object[] { def.LinkPackageID });
            PackageController c = BaseSingleton<UIManager>.Instance.GetCurrentUI().GetComponent<PackageController>();
            c.OkCall = () =>
            {
                // A confirmed purchase re-runs Show so the newly owned mecha is recolored.
                Show();
            };
        }
        BaseSingleton<MainUIController>.Instance.SelectMecha(uint.Parse(currentSelect.transform.parent.name));
        // The support is cleared when it matches the new main mecha, and otherwise reset to the
        // value captured on enable, so a support cleared by an earlier click returns once another
        // mecha is chosen.
        if (BaseSingleton<MainUIController>.Instance.SelectSupportMechaID == BaseSingleton<MainUIController>.Instance.SelectData.selectMecha.ID)
        {
            BaseSingleton<MainUIController>.Instance.SelectSupportMechaID = 0;
            LocalModel.Instance.EquipSupportMechaID = 0;
        }
        else
        {
            BaseSingleton<MainUIController>.Instance.SelectSupportMechaID = initSupportMecha;
        }
        mechaDeploy.Show();
        BaseSingleton<AudioManager>.Instance.PlaySound((AudioManager.Type)System.Enum.Parse(typeof(AudioManager.Type), BaseSingleton<MainUIController>.Instance.SelectData.selectMecha.HeadIcon));
        SkillDefine sdef = SkillConfigHelper.Instance.Get(def.LinkSkillID);
        skillIcon.sprite = BaseSingleton<MainUIController>.Instance.GetSprite(sdef.IconName);
        skillName.text = sdef.Name;
        // Fills the skill name, description and icon from the mecha's linked skill, with its
        // cooling time in seconds in the format string.
        skillCoolingTime.text = string.Format("(冷却/{0}秒)", sdef.CoolingTime);
        skillDesc.text = sdef.Desc;

    }

    /// <summary>
    /// Commits the highlighted mecha, refreshes the deploy view and hides this panel.
    /// </summary>
    void OnClickMechaOK(GameObject go)
    {
        BaseSingleton<MainUIController>.Instance.SelectMecha(uint.Parse(currentSelect.transform.parent.name));
        mechaDeploy.Show();
        gameObject.SetActive(false);
    }
}
