/*
 * Shows a picker of map skills, one button per entry in the main UI's map skill list, and commits
 * the chosen one. Each time the object is enabled the buttons are rebuilt and the toggle of the
 * currently selected skill is switched on. The back button hides the picker, and the equip button
 * stores currentSelect as the map skill before showing the parent view again and hiding itself.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MapSkillSwitchView : MonoBehaviour {

    GameObject back;
    Transform skillGrid;
    GameObject equipSkill;
    GameObject equipSkillMask;
    [HideInInspector]
    public string currentSelect;
    public Sprite[] icons;
    MechaDeployView mechaDeploy;
    void Awake()
    {
        back = UITools.RecursiveSearch(transform, "Back").gameObject;
        skillGrid = UITools.RecursiveSearch(transform, "SkillGrid");
        equipSkill = UITools.RecursiveSearch(transform, "EquipSkill").gameObject;
        equipSkillMask = UITools.RecursiveSearch(transform, "EquipSkillMask").gameObject;
        // Null when the parent is not a deploy view; the back and equip handlers then leave the
        // deploy view alone, and equip falls back to MPReadyController.
        mechaDeploy = transform.parent.GetComponent<MechaDeployView>();
    }
    void OnEnable()
    {
        Show();
    }
    void Start () {
        UIEventListenerForUGUI.Get(back).onClick = (GameObject g) =>
          {
              if (mechaDeploy != null)
              {
                  mechaDeploy.eff.SetActive(true);
              }
              gameObject.SetActive(false);
          };
        UIEventListenerForUGUI.Get(equipSkill).onClick = (GameObject go) =>
          {
              // currentSelect holds a skill ID as text; uint.Parse throws if it is null or not a
              // whole number, and then nothing below runs and the picker stays open.
              LocalModel.Instance.MapSkillID = uint.Parse(currentSelect);
              BaseSingleton<MainUIController>.Instance.SelectMapSkill = SkillConfigHelper.Instance.Get(LocalModel.Instance.MapSkillID);
              if (mechaDeploy != null)
              {
                  mechaDeploy.Show();

              }
              else
              {
                  transform.parent.GetComponent<MPReadyController>().Show();
              }

                  gameObject.SetActive(false);
          };
    }
    void Show()
    {
        List<gamedef.SkillDefine> skillDefs = BaseSingleton<MainUIController>.Instance.MapSkillDefList;
        for (int i = 0; i < skillDefs.Count; i++)
        {
            Transform btn = UITools.GetChildInstantiate(i, skillGrid);
            // Naming each button after its skill ID is what lets the loop below match it against
            // the selected skill.
            btn.name = skillDefs[i].ID.ToString();
            UITools.AddChild(btn.gameObject, skillGrid, 1);
            btn.GetComponent<MapSkillDeployShow>().Show();
        }
        // Every child's name is compared, so only the button whose name equals the selected
        // skill's ID gets its toggle turned on.
        for (int i = 0; i < skillGrid.childCount; i++)
        {
            if (skillGrid.GetChild(i).gameObject.name == BaseSingleton<MainUIController>.Instance.SelectMapSkill.ID.ToString())
            {
                skillGrid.GetChild(i).GetComponent<UnityEngine.UI.Toggle>().isOn = true;
            }
        }
    }
}
