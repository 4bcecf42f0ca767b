/*
 * Lets the player pick a support mecha. OnEnable remembers the current support ID, and Show builds
 * one slot per mecha definition, turning the slot of the selected main mecha into an empty slot
 * named "0". Clicking a slot at once writes that choice to MainUIController, LocalModel and saved
 * data, and redraws the parent MechaDeployView. Pressing EquipMecha confirms the choice, while
 * Back or any other disabling puts the remembered ID back. Unowned mechas are shown dark, and
 * clicking one opens its package dialog.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EquipMechaView : MonoBehaviour
{
    private GameObject back;
    private Transform mechaContainer;
    private Image skillIcon;
    private Text skillName;
    private Text skillDesc;
    private GameObject equipMecha;
    private GameObject equipMechaMask;
    private GameObject currentSelect;
    private Tweener selectTween;
    private MechaDeployView mechaDeploy;

    private uint initMecha;
    private bool isConfirmed;

    private void Awake()
    {
        back = UITools.RecursiveSearch(transform, "Back").gameObject;
        mechaContainer = UITools.RecursiveSearch(transform, "MechaIconContainer");

        skillIcon = UITools.RecursiveSearch(transform, "SkillIcon").GetComponent<Image>();
        skillName = UITools.RecursiveSearch(transform, "SkillName").GetComponent<Text>();
        skillDesc = UITools.RecursiveSearch(transform, "SkillDesc").GetComponent<Text>();
        equipMecha = UITools.RecursiveSearch(transform, "EquipMecha").gameObject;
        equipMechaMask = UITools.RecursiveSearch(transform, "EquipMechaMask").gameObject;

        // The parent must carry a MechaDeployView, because selectSupport and OnClickMechaOK redraw
        // it after each change.
        mechaDeploy = transform.parent.GetComponent<MechaDeployView>();
    }

    private void OnEnable()
    {
        // Reset on every opening, so the IsEquip marks are set during the first build of each
        // visit.
        isFirstRefresh = true;
        initMecha = MainUIController.Instance.selectSupportMechaID;
        Show();
    }

    /// <summary>
    /// Cleared at the end of Show, so a rebuild started from the package dialog leaves the IsEquip
    /// marks as they were.
    /// </summary>
    private bool isFirstRefresh = true;

    private void Show()
    {
        var list = MainUIController.Instance.MechaDefList;
        for (int i = 0; i < list.Count; i++)
        {
            // Slot i is fetched by its index in the container, so the slots follow the order of
            // MechaDefList.
            Transform item = UITools.GetChildInstantiate(i, mechaContainer);
            UITools.AddChild(item.gameObject, mechaContainer);
            if (MainUIController.Instance.SelectData.selectMecha.ID != list[i].ID)
            {
                // The slot's name holds the mecha ID, which OnClickMecha, OnClickMechaOK and the
                // default lookup below parse back.
                item.name = list[i].ID.ToString();
                Image icon = UITools.RecursiveSearch(item, "Icon").GetComponent<Image>();
                icon.sprite = MainUIController.Instance.GetSprite(list[i].HeadIcon);
                Text level = item.FindChild("Level").GetComponent<Text>();
                // The level is the ID with its first digit dropped: ID 1003 gives "003", parsed to
                // 3, so the text is "3级".
                level.text = (int.Parse(list[i].ID.ToString().Substring(1)) + "级");
                UITools.RecursiveSearch(item, "Empty").gameObject.SetActive(false);

                // A mecha counts as owned when SaveDataManager has MechaData for its ID. Unowned
                // slots are darkened and their level greyed.
                bool hasMecha = CheckHasMecha(list[i].ID);
                Image frame = item.FindChild("Frame").GetComponent<Image>();
                frame.color = hasMecha ? Color.white : Color.black;
                icon.color = hasMecha ? Color.white : Color.black;
                level.color = hasMecha ? Color.yellow : Color.gray;
                level.gameObject.SetActive(true);
                UIEventListenerForUGUI.Get(item.gameObject).onClick = OnClickMecha;
                if (isFirstRefresh)
                {
                    // Only the slot of a nonzero current support gets the IsEquip mark.
                    if (MainUIController.Instance.SelectSupportMechaID != 0 && MainUIController.Instance.SelectSupportMechaID == list[i].ID)
                    {
                        var isequip = UITools.RecursiveSearch(item, "IsEquip").gameObject;
                        isequip.SetActive(true);

                    }
                    else
                    {
                        var isequip = UITools.RecursiveSearch(item, "IsEquip").gameObject;
                        isequip.SetActive(false);
                    }
                }
            }
            else
            {
                var isequip = UITools.RecursiveSearch(item, "IsEquip").gameObject;
                isequip.SetActive(false);
                // The main mecha's slot becomes the empty "0" slot and is moved to the front.
                SetEmptyMecha(item);
            }
        }
        // Turning the layout group off and on makes it arrange the children again after the
        // sibling order changed.
        mechaContainer.GetComponent<GridLayoutGroup>().enabled = false;
        mechaContainer.GetComponent<GridLayoutGroup>().enabled = true;
        // Preselects the current support's slot, which also runs selectSupport for it.
        Transform defaultSelectTrans = mechaContainer.FindChild(MainUIController.Instance.SelectSupportMechaID.ToString());
        if (defaultSelectTrans != null && MainUIController.Instance.SelectSupportMechaID != 0)
        {
            OnClickMecha(defaultSelectTrans.gameObject);
        }
        else
        {
            // No support, or one with no slot here (a level since changed): the empty slot "0".
            OnClickEmpty(mechaContainer.FindChild("0").gameObject);
        }
        isFirstRefresh = false;
    }

    void Start()
    {
        UIEventListenerForUGUI.Get(equipMecha).onClick = OnClickMechaOK;
        UIEventListenerForUGUI.Get(back).onClick = (go) =>
        {
            // Back reverts to the entry choice, and isConfirmed stays false, so OnDisable reverts it
            // again.
            selectSupport(initMecha);
            transform.parent.GetComponent<MechaDeployView>().eff.SetActive(true);
            this.gameObject.SetActive(false);
        };
    }

    void OnDisable()
    {
        if (!isConfirmed)
        {
            //缓存设为初始值
            selectSupport(initMecha);
        }
        // Reset so that the next visit starts unconfirmed.
        isConfirmed = false;
    }

    private void SetEmptyMecha(Transform t)
    {
        // The name "0" is what Show's fallback looks up and what OnClickMechaOK parses when the
        // empty slot is chosen.
        t.name = "0";
        Image icon = UITools.RecursiveSearch(t, "Icon").GetComponent<Image>();
        icon.sprite = null;
        icon.color = Color.white;
        UITools.RecursiveSearch(t, "Empty").gameObject.SetActive(true);
        Text level = t.FindChild("Level").GetComponent<Text>();
        level.gameObject.SetActive(false);
        t.SetAsFirstSibling();
        // Choosing the empty slot clears the skill view but changes no stored selection until
        // EquipMecha is pressed.
        UIEventListenerForUGUI.Get(t.gameObject).onClick = OnClickEmpty;
    }

    private void OnClickMechaOK(GameObject go)
    {
        // isConfirmed keeps OnDisable from undoing the confirmed choice.
        isConfirmed = true;

        //刷新缓存数据
        var def = MechaConfigHelper.Instance.Get(uint.Parse(currentSelect.transform.parent.name));
        // currentSelect is a slot's Select child, so its parent's name is the slot ID. An ID
        // without a definition sets the support to 0 in both places and saves nothing.
        if (def != null)
        {
            var skillDef = SkillConfigHelper.Instance.Get(def.LinkSupportSkillID);
            MainUIController.Instance.SelectSupportMechaID = def.ID;
            LocalModel.Instance.EquipSupportMechaID = def.ID;
            SaveDataManager.Instance.Save<string>(LocalModel.Instance.EquipSupportMechaID.ToString(), "SelectSupport");
        }
        else
        {
            MainUIController.Instance.SelectSupportMechaID = 0;
            LocalModel.Instance.EquipSupportMechaID = 0;
        }

        mechaDeploy.Show();
        this.gameObject.SetActive(false);
    }

    private void OnClickMecha(GameObject go)
    {
        uint mechaID = uint.Parse(go.name);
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

        

        // The choice is applied before ownership is checked; OnDisable undoes it unless EquipMecha
        // is pressed.
        selectSupport(uint.Parse(currentSelect.transform.parent.name));
        bool hasMecha = CheckHasMecha(mechaID);
        equipMechaMask.SetActive(!hasMecha);
        var mechaDef = MechaConfigHelper.Instance.Get(mechaID);
        if (!hasMecha)
        {
            // Opens the mecha's package in the Package UI, then treats the UI manager's current UI
            // as that dialog to attach OkCall.
            BaseSingleton<UIManager>.Instance.OpenUI("Package", new object[]{mechaDef.LinkPackageID}, false);
            PackageController pc = BaseSingleton<UIManager>.Instance.GetCurrentUI().GetComponent<PackageController>();
            pc.OkCall = () =>
            {
                var def = PackageConfigHelper.Instance.Get(mechaDef.LinkPackageID);
                var strs = def.LinkMechaID.Split('/');
                // On confirming the package, the first ID of its "/"-separated LinkMechaID becomes
                // the selected support, so "2003/3003" gives 2003. Show then rebuilds the slots
                // with the new ownership.
                MainUIController.Instance.SelectSupportMechaID = uint.Parse(strs[0]);
                Show();
            };
        }
        // For a real mecha, Bottom shows and Warning hides; OnClickEmpty does the reverse.
        UITools.RecursiveSearch(transform, "Bottom").gameObject.SetActive(true);
        UITools.RecursiveSearch(transform, "Warning").gameObject.SetActive(false);
        var skillDef = SkillConfigHelper.Instance.Get(mechaDef.LinkSupportSkillID);
        skillIcon.sprite = MainUIController.Instance.GetSprite(skillDef.IconName);
        skillName.text = skillDef.Name;
        skillDesc.text = skillDef.Desc;
    }

    private bool CheckHasMecha(uint id)
    {
        SaveDataManager.MechaData data = SaveDataManager.Instance.GetMechaData(id);
        if (data == null)
            return false;
        return true;
    }

    private void OnClickEmpty(GameObject go)
    {
        if (currentSelect != null)
        {
            selectTween.Kill();
            currentSelect.transform.localScale = Vector3.one;
            currentSelect.SetActive(false);
        }
        // The empty slot gets only the highlight, with no pulsing tween.
        currentSelect = go.transform.FindChild("Select").gameObject;
        currentSelect.SetActive(true);
        UITools.RecursiveSearch(transform, "Bottom").gameObject.SetActive(false);
        UITools.RecursiveSearch(transform, "Warning").gameObject.SetActive(true);

        skillIcon.sprite = null;
        skillName.text = string.Empty;
        skillDesc.text = string.Empty;
    }

    /// <summary>
    /// Used by slot clicks, Back and OnDisable. A known ID is set in MainUIController and
    /// LocalModel and saved as a string under "SelectSupport". An unknown ID zeroes both without
    /// saving. The deploy view is redrawn either way.
    /// </summary>
    private void selectSupport(uint supportID)
    {
        var def = MechaConfigHelper.Instance.Get(supportID);
        if (def != null)
        {
            MainUIController.Instance.SelectSupportMechaID = def.ID;
            LocalModel.Instance.EquipSupportMechaID = def.ID;
            SaveDataManager.Instance.Save<string>(LocalModel.Instance.EquipSupportMechaID.ToString(), "SelectSupport");
        }
        else
        {
            MainUIController.Instance.SelectSupportMechaID = 0;
            LocalModel.Instance.EquipSupportMechaID = 0;
        }
        mechaDeploy.Show();
    }
}
