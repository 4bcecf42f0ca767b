/*
 * Runs the panel for choosing up to three mechas for gold mode. The upper mechaContainer has one
 * icon per MechaDefList entry, and renaming an icon child from "Icon" to "Equip" marks that mecha
 * as equipped. In the lower mechaItemContainer slots, child 1 is the head of the equipped mecha,
 * named with its ID. Each filled slot's 3D model is staged through the parent MPReadyController at
 * the slot's sibling index. OK saves the slots, while Back re-shows the saved lineup and resets
 * the panel state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using gamedef;

public class MoreMechaSwitch : MonoBehaviour
{
    GameObject back;
    Transform mechaContainer;
    GameObject equipMecha;
    GameObject equipMechaMask;
    MPReadyController mechaDeploy;
    Transform mechaItemContainer;
    /// <summary>
    /// Counts the filled bottom slots and is capped at three by OnClickMecha. It is reset only on a
    /// Show that runs while hasShown is false.
    /// </summary>
    int equipCount = 0;
    Transform mode3DContainer;

    void Awake()
    {
        back = UITools.RecursiveSearch(transform, "Back").gameObject;
        mechaContainer = UITools.RecursiveSearch(transform, "MechaIconContainer");
        equipMecha = UITools.RecursiveSearch(transform, "EquipMecha").gameObject;
        equipMechaMask = UITools.RecursiveSearch(transform, "EquipMechaMask").gameObject;

        mechaDeploy = transform.parent.GetComponent<MPReadyController>();
        mechaItemContainer = transform.FindChild("MechaContainer");
        mode3DContainer = transform.parent.FindChild("3DMode/Container");
    }

    /// <summary>
    /// False before the first Show and again after Back. While false, Show takes equipped state
    /// from saved data and rebuilds the bottom slots.
    /// </summary>
    bool hasShown = false;

    void Start()
    {
        UIEventListenerForUGUI.Get(equipMecha).onClick = OnClickMechaOK;
        UIEventListenerForUGUI.Get(back).onClick = delegate (GameObject g)
        {
            mechaDeploy.RecoveryMode();
            mechaDeploy.Show();
            hasShown = false;

            // Equip markers are renamed back to "Icon", so the next Show does not read them as
            // equipped.
            foreach (Transform item in mechaContainer)
            {
                Transform t = UITools.RecursiveSearch(item, "Equip");
                if (t != null)
                    t.name = "Icon";
            }

            this.gameObject.SetActive(false);
        };
    }

    void OnEnable()
    {
        Show();
    }

    void Show()
    {
        if(!hasShown)
            equipCount = 0;
        List<MechaDefine> list = BaseSingleton<MainUIController>.Instance.MechaDefList;
        for (int i = 0; i < list.Count; i++)
        {
            Transform t = UITools.GetChildInstantiate(i, mechaContainer);
            UITools.AddChild(t.gameObject, mechaContainer, 1.0f);
            t.name = list[i].ID.ToString();
            // After the first Show, icons already marked "Equip" are skipped, so their equipped
            // look and disabled clicks survive reopening.
            if (UITools.RecursiveSearch(t, "Icon") != null || !hasShown)
            {
                Transform go = UITools.RecursiveSearch(t, "Icon");
                Image icon = null;
                if (go != null)
                {
                    icon = go.GetComponent<Image>();
                }
                else
                {
                    icon = UITools.RecursiveSearch(t, "Equip").GetComponent<Image>();
                }
                icon.sprite = BaseSingleton<MainUIController>.Instance.GetSprite(list[i].HeadIcon);
                Text detail = t.FindChild("Level").GetComponent<Text>();
                // The label drops the ID's first digit: ID 1003 gives 3, shown as "3级".
                detail.text = int.Parse(list[i].ID.ToString().Substring(1)) + "级";
                bool hasMecha = CheckHasMecha(list[i].ID);
                // Saved equipped state applies only on the first Show. An icon is dimmed when its
                // mecha is not owned or is already equipped.
                bool hasPush = CheckEquipMecha(list[i], t) && !hasShown;
                SetMechaColor(t, hasMecha && !hasPush);
                UIEventListenerForUGUI.Get(t.gameObject).onClick = OnClickMecha;

                if (hasPush)
                {
                    icon.name = "Equip";
                }
                else
                {
                    icon.name = "Icon";
                }

                t.GetComponent<UIEventListenerForUGUI>().enabled = !hasPush;
                t.GetComponent<ButtonScale>().enabled = !hasPush;
            }

        }

        mechaContainer.gameObject.SetActive(false);
        mechaContainer.gameObject.SetActive(true);

        if (!hasShown)
        {
            SetMecha();
        }

        hasShown = true;
    }

    bool CheckEquipMecha(MechaDefine mechaDefine ,Transform t)
    {
        // With the key, a mecha counts as equipped when any saved entry shares its Sort, even if
        // the saved entry has a different ID. Without the key, equipped means the icon child is
        // named "Equip".
        if (PlayerPrefs.HasKey("MorePlayer"))
        {
            List<SaveDataManager.MoreMechaData> list = BaseSingleton<SaveDataManager>.Instance.GetMoreMechaData();
            foreach (SaveDataManager.MoreMechaData item in list)
            {
                MechaDefine mechaDef = MechaConfigHelper.Instance.Get(item.mechaID);
                if (mechaDef.Sort == mechaDefine.Sort)
                    return true;
            }
        }
        else
        {
            Transform go = UITools.RecursiveSearch(t, "Icon");
            return go == null;
        }

        return false;
    }

    void SetMechaColor(Transform t, bool hasMecha)
    {
        Image frame = t.FindChild("Frame").GetComponent<Image>();
        frame.color = hasMecha ? Color.white : Color.black;

        Image icon = null;
        if (UITools.RecursiveSearch(t, "Icon") == null)
        {
            icon = UITools.RecursiveSearch(t, "Equip").GetComponent<Image>();
        }
        else
        {
            icon = UITools.RecursiveSearch(t, "Icon").GetComponent<Image>();
        }
        icon.color = hasMecha ? Color.white : Color.black;

        Text detail = t.FindChild("Level").GetComponent<Text>();
        detail.color = hasMecha ? Color.yellow : Color.gray;
    }

    bool CheckHasMecha(uint id)
    {
        SaveDataManager.MechaData data = BaseSingleton<SaveDataManager>.Instance.GetMechaData(id);
        return data != null;
    }

    void SetMecha()
    {
        // Without a saved lineup, every slot at or past equipCount is hidden and wired for
        // removal. The mask shows while nothing is equipped.
        if (!PlayerPrefs.HasKey("MorePlayer"))
        {
            int i = 0;
            foreach (Transform item in mechaItemContainer)
            {
                if (i >= equipCount)
                {
                    GameObject icon = item.GetChild(1).gameObject;
                    icon.SetActive(false);
                    UIEventListenerForUGUI.Get(icon).onClick = OnClickBottomMecha;
                }
                i++;
            }
            equipMechaMask.SetActive(equipCount == 0);
            return;
        }

        // With a saved lineup, slot N shows the entry whose index is N, and its head is named with
        // that mecha's ID. Slots without an entry are hidden, and equipCount counts the filled
        // ones.
        List<SaveDataManager.MoreMechaData> list = BaseSingleton<SaveDataManager>.Instance.GetMoreMechaData();
        int index = 0;
        foreach (Transform item in mechaItemContainer)
        {
            bool isHav = false;
            foreach (SaveDataManager.MoreMechaData data in list)
            {
                if (data.index == index)
                {
                    MechaDefine mechaDef = MechaConfigHelper.Instance.Get(data.mechaID);

                    item.GetChild(1).gameObject.SetActive(true);
                    item.GetChild(1).GetComponent<Image>().sprite = BaseSingleton<MainUIController>.Instance.GetSprite(mechaDef.HeadIcon);
                    item.GetChild(1).name = mechaDef.ID.ToString();
                    isHav = true;
                    UIEventListenerForUGUI.Get(item.GetChild(1).gameObject).onClick = OnClickBottomMecha;
                    equipCount++;
                    break;
                }
            }

            if (!isHav)
            {
                GameObject icon = item.GetChild(1).gameObject;
                icon.SetActive(false);
            }
            index++;
        }
        equipMechaMask.SetActive(false);
    }

    void OnClickMechaOK(GameObject go)
    {
        //保存选择的机甲
        int i = 0;
        string str = string.Empty;
        foreach (Transform item in mechaItemContainer)
        {
            Transform child = item.GetChild(1);
            if (child != null && child.gameObject.activeSelf)
            {
                str += child.name.ToString() + "/" + i + "|";
            }
            i++;
        }
        BaseSingleton<SaveDataManager>.Instance.SaveMoreMecha(str);
        //将保存的机甲显示在主界面上
        mechaDeploy.SetGoldGame(BaseSingleton<SaveDataManager>.Instance.GetMoreMechaData());
        mechaDeploy.SetStepIconByMainMecha(BaseSingleton<SaveDataManager>.Instance.GetMoreMechaData());
        gameObject.SetActive(false);
    }

    void OnClickMecha(GameObject go)
    {
        uint id = uint.Parse(go.name);
        bool hasMecha = CheckHasMecha(id);
        MechaDefine mechaDef = MechaConfigHelper.Instance.Get(id);
     
        // An unowned mecha opens its linked package. On confirm the list is redrawn and the bottom
        // slots are renamed to the listed IDs.
        if (!hasMecha)
        {
            UIManager.Instance.OpenUI("Package", new object[] { mechaDef.LinkPackageID });
            PackageController package = UIManager.Instance.GetCurrentUI().GetComponent<PackageController>();
            package.OkCall = delegate ()
            {
                Show();
                RefreshBottomID();
            };
        }
        else
        {
            // A fourth pick is ignored. Otherwise the icon is dimmed, marked "Equip" and made
            // unclickable, then placed in the first free slot, whose index also selects the 3D
            // slot.
            if (equipCount >= 3) return;
            SetMechaColor(go.transform, false);
            UITools.RecursiveSearch(go.transform, "Icon").name = "Equip";
            go.GetComponent<UIEventListenerForUGUI>().enabled = false;
            go.GetComponent<ButtonScale>().enabled = false;
            int index = MechaIcon(mechaDef);
            equipCount++;
            equipMechaMask.SetActive(equipCount == 0);

            mechaDeploy.ShowMode(mechaDef, index);
        }
    }

    void RefreshBottomID()
    {
        // Each active slot is renamed to the ID of the first MechaDefList entry sharing its
        // current Sort. Hidden slots, and names that are not numbers, stay unchanged.
        foreach (Transform item in mechaItemContainer)
        {
            foreach (MechaDefine def in BaseSingleton<MainUIController>.Instance.MechaDefList)
            {
                if (item.GetChild(1).gameObject.activeSelf)
                {
                    uint id = 0;
                    if (uint.TryParse(item.GetChild(1).name, out id))
                    {
                        MechaDefine mechaDef = MechaConfigHelper.Instance.Get(id);
                        if (def.Sort == mechaDef.Sort)
                        {
                            item.GetChild(1).name = def.ID.ToString();
                            break;
                        }
                    }
                }
            }
        }
    }

    int MechaIcon(MechaDefine def)
    {
        // Fills the first hidden slot and returns its sibling index; returns 0 if every slot is
        // shown.
        foreach (Transform item in mechaItemContainer)
        {
            Transform go = item.GetChild(1);
            if (go != null)
            {
                if (!go.gameObject.activeSelf)
                {
                    go.gameObject.SetActive(true);
                    go.GetComponent<Image>().sprite = BaseSingleton<MainUIController>.Instance.GetSprite(def.HeadIcon);
                    UIEventListenerForUGUI.Get(go.gameObject).onClick = OnClickBottomMecha;
                    go.name = def.ID.ToString();
                    return item.GetSiblingIndex();
                }
            }
        }
        return 0;
    }

    void OnClickBottomMecha(GameObject go)
    {
        //判断是否为最后一个装备
        if (equipCount > 1 && go.transform.parent.GetSiblingIndex() == 0)
        {
            BaseSingleton<UIManager>.Instance.OpenDialog("不能取消主机甲");
            return;
        }
        go.SetActive(false);
        // The slot is named with the mecha ID, the same name Show gave the upper icon. That icon
        // is found, re-enabled, brightened and marked "Icon" again.
        Transform t = mechaContainer.FindChild(go.name);
        t.GetComponent<UIEventListenerForUGUI>().enabled = true;
        t.GetComponent<ButtonScale>().enabled = true;
        UITools.RecursiveSearch(t, "Equip").name = "Icon";
        go.name = "Icon";
        SetMechaColor(t, true);
        equipCount--;
        equipMechaMask.SetActive(equipCount == 0);

        // The slot's sibling index matches the 3D container name, so this returns exactly that
        // slot's model.
        RecoveryMode(go.transform.parent.GetSiblingIndex());
    }

    void RecoveryMode(int index)
    {
        // Works like MPReadyController.RecoveryMode for a single slot, except that the model is
        // always hidden once it is back under mechaPoint.
        Transform container = mode3DContainer.FindChild(index.ToString());
        if (container.childCount < 2) return;
        Transform t = container.GetChild(container.childCount - 1);
        UITools.AddChild(t.gameObject, BaseSingleton<MainUIController>.Instance.mechaPoint, 1.0f);
        t.localRotation = Quaternion.identity;
        t.gameObject.SetActive(false);
    }

    
}
