/*
 * Runs a delayed, moving hit volume for a skill. On enable it waits 0.8 s, shows its first child
 * and turns on its collider, tweens forward, then resets and deactivates itself. Creeps it touches
 * take the parent skill's ATK damage, but obstacle creeps are skipped unless the skill allows
 * hitting obstacles.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TDTK;
using UnityEngine;

public class XCZBAttack : MonoBehaviour
{

    private BaseSkill skill;

    void Awake()
    {
        // The skill must sit on the parent object; its data supplies travel time, distance and
        // damage.
        skill = transform.parent.GetComponent<BaseSkill>();
    }

    void OnEnable()
    {
        StartCoroutine(Play());
    }

    IEnumerator Play()
    {
        yield return new WaitForSeconds(0.8f);
        transform.GetChild(0).gameObject.SetActive(true);
        GetComponent<BoxCollider>().enabled = true;
        // value[0] is the duration and value[1] the forward distance; for example [2, 10] moves 10
        // local units over 2 s.
        transform.DOLocalMove(Vector3.forward * skill.data.value[1], skill.data.value[0]).SetEase(Ease.Linear).OnComplete(() =>
        {
            transform.GetChild(0).gameObject.SetActive(false);
            GetComponent<BoxCollider>().enabled = false;
            transform.localPosition = Vector3.zero;
            gameObject.SetActive(false);
        });
    }

    void OnTriggerEnter(Collider other)
    {
        if (LayerMask.LayerToName(other.gameObject.layer) == "Creep" || LayerMask.LayerToName(other.gameObject.layer) == "Creep_Flying")
        {
            if (skill.data.IsAttackObstacle)
            {
                UnitCreep uc = other.GetComponent<UnitCreep>();
                if (!uc.isBeAttackByMecha)
                {
                    uc.isBeAttackByMecha = true;
                }
                uc.ApplyDamage(skill.data.ATK);
            }
            else
            {
                // Every creep needs a child named Mode, whose layer marks it as an obstacle.
                if (LayerMask.LayerToName(other.gameObject.transform.FindChild("Mode").gameObject.layer) != "Obstacle")
                {
                    UnitCreep uc = other.GetComponent<UnitCreep>();
                    if (!uc.isBeAttackByMecha)
                    {
                        uc.isBeAttackByMecha = true;
                    }
                    uc.ApplyDamage(skill.data.ATK);
                }
            }


        }
    }
}
