/*
 * Applies the selected mecha's passive skill to the PlayerController on the same object, once, in
 * Start. The skill's Values string is split on '/': the first field picks the effect and the later
 * fields are its numbers. Stat effects change player.data right away, while HP recovery starts a
 * coroutine that keeps running for the object's lifetime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PassiveSkillController : MonoBehaviour {
    public enum Type {
        ATKAdd = 1, HPAdd_Scale = 2, CritAdd = 3, AttackRateAdd = 4, HPADD = 5, //加攻击力/加生命值加缩放/加暴击率/加攻速/加血量1
        HPRecovery = 6
    }

    private GameObject recoveryHPEff;

    private PlayerController player;

    void Start() {
        uint PassiveSkillID = MechaConfigHelper.Instance.Get(LocalModel.Instance.SelectMechaID).PassiveSkillID;
        gamedef.SkillDefine def = SkillConfigHelper.Instance.Get(PassiveSkillID);
        string[] Values = def.Values.Split('/');
        // A code outside 1 to 6 matches no case, so the skill does nothing.
        Type type = (Type)int.Parse(Values[0]);
        player = GetComponent<PlayerController>();
        switch (type) {
            case Type.ATKAdd:
                player.data.ATK += float.Parse(Values[1]);
                break;
            case Type.HPAdd_Scale:
                player.data.MaxHP += float.Parse(Values[1]);
                player.data.HP = player.data.MaxHP;
                player.mode.localScale += Vector3.one * float.Parse(Values[2]);
                break;
            case Type.CritAdd:
                player.data.Crit += float.Parse(Values[1]);
                break;
            case Type.AttackRateAdd:
                player.data.AttackRate += float.Parse(Values[1]);
                break;
            case Type.HPADD:
                // This is a percentage increase: MaxHP 200 with "5/0.25" becomes 250, and HP is
                // refilled to match.
                player.data.MaxHP += player.data.MaxHP*float.Parse(Values[1]);
                player.data.HP = player.data.MaxHP;
                break;
            case Type.HPRecovery:
                recoveryHPEff = player.recoveryHPEff;
                StartCoroutine(RecoveryHP(player, float.Parse(Values[1]), float.Parse(Values[2])));
                break;
        }
    }
    /// <summary>
    /// Heals hp every dur seconds while HP is below MaxHP, never going past it; for example,
    /// "6/5/1" heals 5 per second. At full HP it hides the effect and checks again each fixed
    /// update.
    /// </summary>
    private IEnumerator RecoveryHP(PlayerController player, float hp, float dur) {
        while (true) {
            if (player.data.HP == player.data.MaxHP) {
                recoveryHPEff.SetActive(false);
                yield return new WaitForFixedUpdate();
            }
            else {
                recoveryHPEff.SetActive(true);
                player.data.HP = Mathf.Min(player.data.HP + hp, player.data.MaxHP);
                yield return new WaitForSeconds(dur);
            }
        }
    }
}
