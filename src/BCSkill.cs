/*
 * Drops a lasting damage-and-slow zone at a clicked map point. UseSkill shows the mask preview;
 * its callback starts CheckSkill, which raycasts once from the mouse, moves this object to the hit
 * point at build height and starts Attack. Attack pulses every value[0] seconds while
 * LocalModel.isUseMapSkill is true. TimerCountdown ends the skill after SkillTime by clearing that
 * flag, stopping CheckSkill and fading out the effects. That shared flag is what links the
 * coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using TDTK;
using UnityEngine;
using gamedef;

public class BCSkill : BaseSkill
{

    GameObject startEff;
    GameObject loopEff;
    GameObject endEff;
    Ray ray;
    RaycastHit hit;
    GameObject skillMask;
    /// <summary>
    /// Kept so TimerCountdown or a raycast miss can stop the CheckSkill poller.
    /// </summary>
    Coroutine checkSkillCoroutine;
    void Awake()
    {
        startEff = transform.FindChild("Effect/Start").gameObject;
        loopEff = transform.FindChild("Effect/Loop").gameObject;
        endEff = transform.FindChild("Effect/End").gameObject;
        skillMask = transform.parent.FindChild("SkillMask").gameObject;
        Vector3 pos = skillMask.transform.position;
        // Moves the mask to the player's height while keeping its x and z.
        pos.y = PlayerController.Instance.transform.position.y;
        skillMask.transform.position = pos;
        skillMask.GetComponent<BoxCollider>().size = Vector3.one - Vector3.up * 0.9f;
    }

    void InitData()
    {
        uint id = LocalModel.Instance.MapSkillID;
        SkillDefine skill = SkillConfigHelper.Instance.Get(id);
        data.IsAttackObstacle = skill.IsAttackObstacle;
        data.Radius = skill.Radius;
        data.ATK = skill.ATK;
        data.CoolingTime = skill.CoolingTime;
        data.SkillTime = skill.SkillTime;
        string[] s = skill.Values.Split('/');
        data.IconName = skill.IconName;
        // Values must have three "/" parts: value[0] is the pulse interval in seconds, and
        // value[1] and value[2] feed each Slow.
        data.value = new float[] { float.Parse(s[0]), float.Parse(s[1]) ,float.Parse(s[2])};
    }

    void Start()
    {
        InitData();
        base.Start();
    }

    IEnumerator Attack(Vector3 pos)
    {
        StartCoroutine(TimerCountdown());
        // The countdown is already running, so this 0.5 s delay before the loop effect counts
        // toward SkillTime.
        yield return new WaitForSeconds(0.5f);
        loopEff.SetActive(true);
        while (LocalModel.Instance.isUseMapSkill)
        {
            Collider[] cols = Physics.OverlapSphere(pos, data.Radius);
            foreach (Collider item in cols)
            {
                if (item == null) continue;
                if (LayerMask.LayerToName(item.gameObject.layer) == "Creep" || LayerMask.LayerToName(item.gameObject.layer) == "Creep_Flying")
                {
                    UnitCreep creep = item.GetComponent<UnitCreep>();
                    // Creeps with HP below zero are skipped; a creep at exactly zero is still hit.
                    if (creep.HP < 0) continue;
                    // When IsAttackObstacle is false, creeps whose Mode child is on the Obstacle
                    // layer are left alone.
                    if (!data.IsAttackObstacle)
                    {
                        if (LayerMask.LayerToName(item.transform.FindChild("Mode").gameObject.layer) != "Obstacle")
                        {
                            Slow s = new Slow(1 - data.value[1], data.value[2]);
                            creep.ApplySlow(s);
                            creep.ApplyDamage(data.ATK);
                        }
                            
                    }
                    else
                    {
                        Slow s = new Slow(1 - data.value[1], data.value[2]);
                        creep.ApplySlow(s);
                        creep.ApplyDamage(data.ATK);
                    }
                        
                }
            }
            // With an interval of 0.5 and SkillTime 5, the loop has about 4.5 s left after the
            // start delay, so creeps in range take roughly nine pulses.
            yield return new WaitForSeconds(data.value[0]);
        }
    }

    IEnumerator TimerCountdown()
    {
        float timer = 0;
        while (timer < data.SkillTime)
        {
            timer += Time.deltaTime;

            yield return new WaitForFixedUpdate();
            // The end effect appears once 1.5 s of SkillTime remain.
            if (timer >= data.SkillTime - 1.5f)
            {
                endEff.SetActive(true);
            }
        }
        startEff.GetComponent<ParticleSystem>().Stop();
        loopEff.GetComponent<ParticleSystem>().Stop();
        // Clearing the flag stops Attack's loop at its next check.
        LocalModel.Instance.isUseMapSkill = false;
        StopCoroutine(checkSkillCoroutine);
        // The effects stay active 2 s after their particles stop, then are hidden.
        yield return new WaitForSeconds(2);
        startEff.SetActive(false);
        loopEff.SetActive(false);
        endEff.SetActive(false);
    }

    /// <summary>
    /// Pulses one unit with the same slow and damage every value[0] seconds for as long as the
    /// map-skill flag stays set.
    /// </summary>
    IEnumerator ApplyAttack(Unit creep)
    {
        while (LocalModel.Instance.isUseMapSkill)
        {
            Slow s = new Slow(1 - data.value[1], data.value[2]);
            creep.ApplySlow(s);
            creep.ApplyDamage(data.ATK);
            yield return new WaitForSeconds(data.value[0]);
        }
    }

    /// <summary>
    /// Resumes the game and hides the map preview and the mask, turning off the preview image's
    /// raycast target.
    /// </summary>
    void ResetSkill()
    {
        LocalModel.Instance.RecoveryGame();
        BattleUIHUD.Instance.skillMapPreview.alpha = 0;
        skillMask.SetActive(false);
        BattleUIHUD.Instance.skillMapPreview.transform.FindChild("Image").GetComponent<UnityEngine.UI.Image>().raycastTarget = false;
    }

    public override void UseSkill()
    {
        // IsSkill stays set only while the mask preview shows; the callback clears it once
        // CheckSkill is running.
        PlayerController.Instance.IsSkill = true;
        BattleUIHUD.Instance.SkillMaskPreview(data, () =>
        {
            checkSkillCoroutine = StartCoroutine(CheckSkill());
            PlayerController.Instance.IsSkill = false;
            LocalModel.Instance.ResetView();
        }, true);
        skillMask.SetActive(true);
    }

    IEnumerator CheckSkill()
    {
        while (true)
        {
            if (!LocalModel.Instance.isUseMapSkill)
            {
                // The flag is set before the raycast, so this loop fires only once per activation;
                // a miss clears it and stops this poller, so the skill can be cast again.
                LocalModel.Instance.isUseMapSkill = true;
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit))
                {
                    skillMask.SetActive(false);
                    // The height comes from BuildManager, not the hit, so the zone sits at build
                    // height whatever the ray struck.
                    Vector3 pos = new Vector3(hit.point.x, BuildManager.GetInstance().transform.position.y, hit.point.z);
                    transform.position = pos;
                    startEff.SetActive(true);
                    BattleUIHUD.Instance.canvasMain.blocksRaycasts = true;
                    StartCoroutine(Attack(pos));
                }
                else
                {
                    LocalModel.Instance.isUseMapSkill = false;
                    StopCoroutine(checkSkillCoroutine);
                }
                // Plays on both hit and miss; the name is the upper-cased IconName with no
                // underscore prefix.
                AudioManager.Instance.PlayOneKeyShot((AudioManager.Type)System.Enum.Parse(typeof(AudioManager.Type), data.IconName.ToUpper()));
            }
            yield return null;
        }
    }
}
