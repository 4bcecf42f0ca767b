/*
 * Drives one mecha portrait in the battle HUD, which works as a select toggle while its mecha
 * lives and as a revive button while it is dead. Init shows either a rendered 3D head or a flat
 * sprite, and it runs at Start and, in single-player, again on the skill-init event. A death event
 * for this portrait's mecha swaps the click handler, shows the cooling mask and starts a
 * countdown. The mecha comes back either when the countdown ends or after a paid early revive. The
 * resurrection event then restores the select handler, hides the mask and resets the shared skill
 * button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using TDTK;
using gamedef;

public class BattleMechaHead : MonoBehaviour {
    /// <summary>
    /// Indexed by the portrait's sibling index in multiplayer, and the same entry serves as the
    /// head camera's render target, so each entry must be a RenderTexture.
    /// </summary>
    public UnityEngine.Texture[] texttureSum;
    [HideInInspector] public MechaDefine mechaDef;//机甲定义
    private UnityEngine.GameObject mechaDie;//机甲头像
    private bool onResurrection;//是否复活
    /// <summary>
    /// Set on death so that the paid revive, which runs later from a dialog, knows which mecha to
    /// bring back.
    /// </summary>
    private PlayerController targetPlayer;//机甲
    private static Action iv;

    void Awake() {
        mechaDie = gameObject;
    }

    void Start() {
        Init();
    }

    private void Init()
    {

        // Assigned with "=", so running Init again replaces the handler instead of adding a second
        // one.
        UIEventListenerForUGUI.Get(mechaDie).onClick = OnClickSelectMecha;
        // The 3D head is used only once the guide is finished; during the guide the flat HeadIcon
        // sprite is shown instead.
        if (LocalModel.Instance.guideState == GuideState.Finished)
        {
            ChooseModeHead(mechaDef.ResName);
        }
        else
        {
            var headicon = UITools.RecursiveSearch(mechaDie.transform, "Icon").gameObject;
            var headimage = UITools.RecursiveSearch(mechaDie.transform, "IconImage").gameObject;
            headicon.SetActive(false);
            headimage.SetActive(true);
            headimage.GetComponent<UnityEngine.UI.Image>().sprite = BaseSingleton<BattleUIHUD>.Instance.GetSprite(mechaDef.HeadIcon);
        }


        // The cooling mask uses the head sprite so that the radial fill drawn over the portrait
        // matches its face.
        GameObject mask = UITools.RecursiveSearch(mechaDie.transform, "CoolingMask").gameObject;
        mask.GetComponent<UnityEngine.UI.Image>().sprite = BaseSingleton<BattleUIHUD>.Instance.GetSprite(mechaDef.HeadIcon);
    }

    private void ChooseModeHead(string rescName)
    {
        Transform modeRoot = UITools.RecursiveSearch(transform, "Mode").transform;
        if (LocalModel.Instance.MorePlayer)
        {
            int index = transform.GetSiblingIndex();
            // Each portrait's model root is lifted by 1000 units per sibling index so its own
            // camera sees only its own model; for example, index 2 puts it at y = 2000.
            modeRoot.parent.localPosition = new Vector3(modeRoot.parent.localPosition.x, index * 1000, modeRoot.parent.localPosition.z);
            UITools.RecursiveSearch(mechaDie.transform, "Icon").GetComponent<RawImage>().texture = texttureSum[index];
            UITools.RecursiveSearch(mechaDie.transform, "Camera").GetComponent<Camera>().targetTexture = (RenderTexture)texttureSum[index];
        }

        // Exactly the first six children of Mode are hidden, so Mode needs at least six of them;
        // then only the child named after the mecha's resource is shown.
        for (int i = 0; i < 6; i++)
        {
            modeRoot.GetChild(i).gameObject.SetActive(false);
        }
        UITools.RecursiveSearch(transform, rescName).gameObject.SetActive(true);
       
    }

    void OnEnable()
    {
        GlobalEvent.MechaDie += MechaDie;
        GlobalEvent.MechaResurrection += MechaResurrection;
        // MorePlayer is read again on disable, so the subscribe and the unsubscribe pair up only
        // while that flag stays unchanged.
        if (!LocalModel.Instance.MorePlayer)
        {
            GlobalEvent.MechaSkillInitOver += Init;
        }
    }
    
    void OnDisable() {
        GlobalEvent.MechaDie -= MechaDie;
        GlobalEvent.MechaResurrection -= MechaResurrection;
        if (!LocalModel.Instance.MorePlayer)
        {
            GlobalEvent.MechaSkillInitOver -= Init;
        }
    }

    /// <summary>
    /// 点击选择机甲
    /// </summary>
    /// <param name="go"></param>
    private void OnClickSelectMecha(GameObject go) {
        // In multiplayer, at most one player ends up selected: clicking this portrait toggles its
        // own mecha and clears every other one.
        if (LocalModel.Instance.MorePlayer)
        {
            foreach (PlayerController p in LocalModel.Instance.PlayerList)
            {
                if(p.data.def.ID == mechaDef.ID)
                {
                    p.IsSelect = !p.IsSelect;
                }
                else
                {
                    p.IsSelect = false;
                }
            }
        }
        else
        {
            BaseSingleton<PlayerController>.Instance.IsSelect = !BaseSingleton<PlayerController>.Instance.IsSelect;
        }
    }

    /// <summary>
    /// 机甲llDie
    /// </summary>
    /// <param name="mecha"></param>
    private void MechaDie(PlayerController mecha) {
        // Each portrait receives every death, so it reacts only when the ID matches its own
        // definition.
        if (mecha.data.def.ID != mechaDef.ID)
            return;
        //记录死掉的目标机甲,等点击复活面板确定是否复活
        targetPlayer = mecha;
        StartCoroutine(ResurrectionCountdown(mecha));
        UITools.RecursiveSearch(mechaDie.transform, "CoolingMask").gameObject.SetActive(true);
        // While the mecha is dead, a click offers a paid revive instead of selection;
        // MechaResurrection puts the select handler back.
        UIEventListenerForUGUI.Get(mechaDie.gameObject).onClick = OnClickResurrection;
    }

    /// <summary>
    /// 点击复活
    /// </summary>
    /// <param name="go"></param>
    private void OnClickResurrection(GameObject go) {

        // Once a paid revive has gone through, further clicks do nothing, so the player is not
        // charged twice.
        if (onResurrection)
            return;
        // The game stays paused while the dialog is open, and both the confirm path and the cancel
        // path call RecoveryGame.
        LocalModel.Instance.PauseGame();
        BaseSingleton<UIManager>.Instance.OpenDialog("花费100钻石提前修复机甲?", ()=> 
        {
            LocalModel.Instance.CheckBuy(100,
                                         ConsumeType.Diamond,
                                         ()=> {
                                             LocalModel.Instance.RecoveryGame();
                                             // Stops the countdown so it cannot call Resurrection
                                             // a second time.
                                             StopAllCoroutines();
                                             targetPlayer.Resurrection();
                                             onResurrection = true;//记录已经复活，冷却进度再次被点击不消耗钻石
                                             BaseSingleton<UIManager>.Instance.CloseUI();
                                         },true);
        
        },()=> { LocalModel.Instance.RecoveryGame(); });
    }

    private IEnumerator ResurrectionCountdown(PlayerController player) {

        // The timer advances 0.01 per fixed step rather than by real time: with a ResurrectionTime
        // of 3 it takes 300 steps.
        float timer = 0;
        Image mask = UITools.RecursiveSearch(mechaDie.transform, "CoolingMask").GetComponent<Image>();
        mask.gameObject.SetActive(true);
        mask.fillAmount = 1;
        while (timer < player.data.ResurrectionTime) {
            timer += 0.01f;
            mask.fillAmount = 1 - (timer / player.data.ResurrectionTime);

            yield return new WaitForFixedUpdate();
            // The fill is clamped to 0..1, so it lands on 0 at the step that reaches ResurrectionTime.
            if (mask.fillAmount == 0) {
                player.Resurrection();
                yield break;
            }
        }
    }
    /// <summary>
    /// 复活后机甲头像恢复
    /// </summary>
    public void MechaResurrection() {
        // The event names no mecha and every portrait hears it: a portrait whose own mecha is
        // still dead keeps its mask and its revive handler.
        if (targetPlayer != null && targetPlayer.isDie)
            return;
        //关闭冷却遮罩
        onResurrection = false;
        UIEventListenerForUGUI.Get(mechaDie).onClick = OnClickSelectMecha;
        UITools.RecursiveSearch(mechaDie.transform, "CoolingMask").gameObject.SetActive(false);

        // The shared skill button's mask is reset by whichever portrait handles the revive, which
        // brings back its first child and its Text label.
        Image icon = BaseSingleton<BattleUIHUD>.Instance.skillButton.transform.FindChild("CoolingMask").GetComponent<Image>();

        icon.gameObject.SetActive(false);
        icon.transform.GetChild(0).gameObject.SetActive(true);
        icon.transform.FindChild("Text").gameObject.SetActive(true);
        BaseSingleton<BattleUIHUD>.Instance.EnableSupportSkill(true);
    }
}
