/*
 * Starts a fight directly from a debug screen. Three button grids pick a main mecha, a support
 * mecha and a map skill, and three texts describe the picks. The start button checks all three
 * picks before storing them in LocalModel and loading the level's scene. The grids and texts are
 * rebuilt in Update, so they reflect the current picks every frame.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FightSimulater : MonoBehaviour
{
    public Transform grid;
    public Transform grid1;
    public Transform grid2;
    public CanvasGroup d;
    public Text t1;
    public Text t2;
    public Text t3;
    Image select, equip, mapSkill;
    public GameObject startGame;

    private gamedef.MechaDefine selectMecha;
    private gamedef.MechaDefine equipMecha;
    private gamedef.SkillDefine mapSkillDef;

    void Start()
    {
        UIEventListenerForUGUI.Get(startGame).onClick = OnClickStart;
    }

    void Update()
    {
        // Runs every frame, so the grid items and their click handlers are set again each frame.
        BaseInfoDebugWindow();
    }

    private void BaseInfoDebugWindow()
    {
        // The six mecha IDs are (i + 1) * 1001, which is 1001, 2002 and so on up to 6006.
        for (int i = 0; i < 6; i++)
        {
            var def = MechaConfigHelper.Instance.Get((uint)((i + 1) * 1001));
            Transform item = UITools.GetChildInstantiate(i, grid);
            UITools.AddChild(item.gameObject, grid);
            item.GetChild(0).GetComponent<Text>().text = def.Name;
            // def is declared inside the loop body, so each handler captures its own definition.
            UIEventListenerForUGUI.Get(item.gameObject).onClick = (go) =>
               {
                   // Only one item per grid is red: the previous pick goes back to white before
                   // the new one is marked.
                   if (select != null)
                   {
                       select.color = Color.white;
                   }
                   select = go.GetComponent<Image>();
                   select.color = Color.red;
                   selectMecha = def;
               };
        }
        if (selectMecha != null)
        {
            string info = "当前选择机甲:" + selectMecha.Name;
            var skill = SkillConfigHelper.Instance.Get(selectMecha.LinkSkillID);
            info += "\n当前机甲主动技能:" + skill.Name;
            skill = SkillConfigHelper.Instance.Get(selectMecha.PassiveSkillID);
            info += "\n当前机甲被动技能:" + skill.Name;
            t1.text = info;
        }
        else
        {
            t1.text = "当前没有选择机甲";
        }

        // Uses the same six IDs as the first grid; here the pick is the equipped support,
        // described by its support skill.
        for (int i = 0; i < 6; i++)
        {
            var def = MechaConfigHelper.Instance.Get((uint)((i + 1) * 1001));
            Transform item = UITools.GetChildInstantiate(i, grid1);
            UITools.AddChild(item.gameObject, grid1);
            item.GetChild(0).GetComponent<Text>().text = def.Name;
            UIEventListenerForUGUI.Get(item.gameObject).onClick = (go) =>
            {
                if (equip != null)
                {
                    equip.color = Color.white;
                }
                equip = go.GetComponent<Image>();
                equip.color = Color.red;
                equipMecha = def;
            };
        }
        if (equipMecha != null)
        {
            string info = "当前装备机甲:" + equipMecha.Name;
            var skill = SkillConfigHelper.Instance.Get(equipMecha.LinkSupportSkillID);
            info += "\n当前机甲援助技能:" + skill.Name;
            t2.text = info;
        }
        else
        {
            t2.text = "当前没有装备机甲";
        }
        for (int j = 0; j < 3; j++)
        {
            int i = j;
            // Map skill IDs are (i + 7) * 100001, which gives 700007, 800008 and 900009.
            var def = SkillConfigHelper.Instance.Get((uint)((i + 7) * 100001));
            Transform item = UITools.GetChildInstantiate(j, grid2);
            UITools.AddChild(item.gameObject, grid2);
            item.GetChild(0).GetComponent<Text>().text = def.Name;
            UIEventListenerForUGUI.Get(item.gameObject).onClick = (go) =>
            {
                if (mapSkill != null)
                {
                    mapSkill.color = Color.white;
                }
                mapSkill = go.GetComponent<Image>();
                mapSkill.color = Color.red;
                mapSkillDef = def;
            };
        }
        if (mapSkillDef == null)
        {
            t3.text = "当前没有选择地图技能";
        }
        else
        {
            t3.text = "当前选择地图技能:" + mapSkillDef.Name;
        }
    }

    private void OnClickStart(GameObject go)
    {
        // The checks run in order, so only the first missing pick is reported.
        if (selectMecha == null)
        {
            StartCoroutine(Show("请选择机甲"));
            return;
        }
        if (equipMecha == null)
        {
            StartCoroutine(Show("请装备机甲"));
            return;
        }
        if (mapSkillDef == null)
        {
            StartCoroutine(Show("请选择地图技能"));
            return;
        }
        LocalModel.Instance.SelectMechaID = selectMecha.ID;
        LocalModel.Instance.EquipSupportMechaID = equipMecha.ID;
        LocalModel.Instance.MapSkillID = mapSkillDef.ID;
        // LevelID 0 loads the "DEVEditor" scene; any other level loads the scene named by its
        // number.
        SceneManager.LoadScene(LocalModel.Instance.LevelID == 0 ? "DEVEditor" : LocalModel.Instance.LevelID.ToString());
    }

    /// <summary>
    /// Fades the message in over 0.3 s, holds it for 1.5 s of scaled time, then fades it out.
    /// </summary>
    private IEnumerator Show(string message)
    {
        d.transform.GetChild(0).GetComponent<Text>().text = message;
        d.DOFade(1, 0.3f);
        yield return new WaitForSeconds(1.5f);
        d.DOFade(0, 0.3f);
    }
}
