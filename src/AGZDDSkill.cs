/*
 * Fires a volley of six missiles at a point the player picks on a skill mask, then damages creeps
 * near each landing point. UseSkill shows the mask preview, and its callback sets isOpenSkill. The
 * CheckSkill poller started in Start watches that flag each frame until a mouse raycast hits the
 * SkillMask collider. That hit starts the cooldown and the cast preview, whose callback disables
 * the player controller and runs BeginSkill, which triggers the animation and launches StartShoot
 * six times 0.1 s apart. Missile objects are cloned from the Effect child and reused through
 * missilePool, keyed by shot number, which BeginSkill resets to zero after each volley.
 */
using System.Collections;
using System.Collections.Generic;
using TDTK;
using UnityEngine;
using gamedef;

public class AGZDDSkill : BaseSkill
{
    GameObject skillMask;

    /// <summary>
    /// 导弹飞行速度
    /// </summary>
    public float speed;
    bool isOpenSkill;
    bool isMove;
    Animator anim;
    Transform effectP;
    /// <summary>
    /// Local position of the Effect template; each missile is put back here after landing so a
    /// pooled missile launches from the same spot next time.
    /// </summary>
    Vector3 originalPos;
    /// <summary>
    /// Shot number within the current volley; it is also the missilePool key and the missile
    /// object's name.
    /// </summary>
    int count;
    PlayerController player;

    Ray ray;
    RaycastHit hit;

    /// <summary>
    /// Holds missiles under keys 1 to 6; because count restarts at zero after every volley, later
    /// casts reuse these six objects instead of cloning new ones.
    /// </summary>
    Dictionary<int, GameObject> missilePool = new Dictionary<int, GameObject>();

    void Awake()
    {
        effectP = transform.FindChild("Effect");
        originalPos = effectP.localPosition;
    }

    // Use this for initialization
    void Start()
    {
        InitData();
        skillMask = transform.FindChild("SkillMask").gameObject;
        // Keeps the mask collider 1 wide in x and z but flattens it to a height of 0.1 (one minus
        // 0.9 in y).
        skillMask.GetComponent<BoxCollider>().size = Vector3.one - Vector3.up * 0.9f;
        // With MorePlayer the animator comes from GetPlayerAnimator, otherwise from the
        // PlayerController singleton.
        anim = LocalModel.Instance.MorePlayer ? GetPlayerAnimator() : PlayerController.Instance.anim;
        player = transform.parent.GetComponent<PlayerController>();
        StartCoroutine(CheckSkill());
    }

    void InitData()
    {
        uint id = MechaConfigHelper.Instance.Get(LocalModel.Instance.SelectMechaID).LinkSkillID;
        SkillDefine skill = SkillConfigHelper.Instance.Get(id);
        data.CoolingTime = skill.CoolingTime;
        data.SkillTime = skill.SkillTime;
        data.ATK = skill.ATK;
        data.IconName = skill.IconName;
        data.NameIcon = skill.NameIcon;
        data.IsAttackObstacle = skill.IsAttackObstacle;
    }

    IEnumerator StartShoot(Vector3 targetPos)
    {
        // Incremented before the pool lookup, so the first shot of a volley uses key 1.
        count++;
        bool move = true;
        Transform effect = null;
        if (missilePool.ContainsKey(count))
            effect = missilePool[count].transform;
        else
        {
            effect = Instantiate(effectP.gameObject).transform;
            UITools.AddChild(effect.gameObject, this.transform, 1);
        }
        if (!missilePool.ContainsKey(count))
            missilePool.Add(count, effect.gameObject);

        effect.name = count.ToString();
        effect.gameObject.SetActive(true);

        // Starting distance, used below as the denominator so the arc flattens as the missile
        // closes in.
        float distanceToTarget = Vector3.Distance(effect.position, targetPos);
        GameObject flyEffect = effect.GetChild(0).gameObject;
        GameObject hitEffect = effect.GetChild(1).gameObject;
        flyEffect.gameObject.SetActive(true);
        while (move)
        {
            effect.transform.LookAt(targetPos);
            // After LookAt, the missile is pitched upward in proportion to the remaining fraction
            // of the distance, clamped to 42 degrees; at launch the fraction is 1 (45, clamped to
            // 42), halfway it is 0.5 (22.5 degrees), and near the target it falls toward 0, giving
            // a curved flight.
            float angle = Mathf.Min(1.0f, Vector3.Distance(effect.transform.position, targetPos) / distanceToTarget) * 45;
            effect.transform.rotation *= Quaternion.Euler(Mathf.Clamp(-angle, -42, 42), 0, 0);

            float currentDist = Vector3.Distance(effect.transform.position, targetPos);
            // Once within 0.5 units the loop makes one last step and then ends.
            if (currentDist < 0.5f)
            {
                move = false;
            }
            // The step is capped at the remaining distance so a large frame time cannot throw the
            // missile far past the target.
            effect.transform.Translate(Vector3.forward * Mathf.Min(speed * Time.deltaTime, currentDist));
            yield return null;
        }
        // Damage is dealt once at the final position; the hit effect then shows for 0.5 s before
        // the missile is reset and hidden for reuse.
        CheckCreep(effect);
        flyEffect.SetActive(false);
        hitEffect.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        hitEffect.SetActive(false);
        effect.localPosition = originalPos;
        effect.localRotation = Quaternion.identity;
        effect.gameObject.SetActive(false);
    }

    public override void UseSkill()
    {
        // Ignored while cooling down or when the player is dead.
        if (!isCooling && !player.isDie)
        {
            player.IsSkill = true;
            BattleUIHUD.Instance.SkillMaskPreview(data, () => isOpenSkill = true, false);
            skillMask.SetActive(true);
        }
    }

    IEnumerator CheckSkill()
    {
        while (true)
        {
            if (isOpenSkill)
            {
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                // Only a ray on the SkillMask layer that hits a collider named SkillMask confirms
                // the cast; the hit stays in the field so BeginSkill can aim at hit.point later.
                if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("SkillMask")) && hit.collider.name == "SkillMask")
                {
                    skillMask.SetActive(false);
                    isOpenSkill = false;
                    coolingCoroutine = StartCoroutine(CoolingTime());
                    BattleUIHUD.Instance.PlaySkillPreview(data, () =>
                    {
                        BattleUIHUD.Instance.canvasMain.blocksRaycasts = true;
                        player.enabled = false;
                        StartCoroutine(BeginSkill());
                    });
                }
            }
            yield return null;
        }
    }

    IEnumerator BeginSkill()
    {
        anim.SetTrigger("Skill");
        yield return new WaitForSeconds(0.28f);
        // The sound is looked up by name: an underscore plus the upper-cased NameIcon must match
        // an AudioManager.Type member, or Enum.Parse throws.
        AudioManager.Instance.PlayOneKeyShot((AudioManager.Type)System.Enum.Parse(typeof(AudioManager.Type), "_" + data.NameIcon.ToUpper()));
        StartCoroutine(StartShoot(hit.point));
        yield return new WaitForSeconds(0.1f);
        // Each later missile aims at a random point within a radius of 1 on the ground plane
        // around the clicked point.
        Vector2 random = Random.insideUnitCircle * 1;
        Vector3 randomPos = new Vector3(random.x, 0, random.y);
        StartCoroutine(StartShoot(hit.point + randomPos));
        yield return new WaitForSeconds(0.1f);
        random = Random.insideUnitCircle * 1;
        randomPos = new Vector3(random.x, 0, random.y);
        StartCoroutine(StartShoot(hit.point + randomPos));
        yield return new WaitForSeconds(0.1f);
        random = Random.insideUnitCircle * 1;
        randomPos = new Vector3(random.x, 0, random.y);
        StartCoroutine(StartShoot(hit.point + randomPos));
        yield return new WaitForSeconds(0.1f);
        random = Random.insideUnitCircle * 1;
        randomPos = new Vector3(random.x, 0, random.y);
        StartCoroutine(StartShoot(hit.point + randomPos));
        yield return new WaitForSeconds(0.1f);
        random = Random.insideUnitCircle * 1;
        randomPos = new Vector3(random.x, 0, random.y);
        StartCoroutine(StartShoot(hit.point + randomPos));
        // Waits 1 s after the last launch before returning control and resetting count for the
        // next volley.
        yield return new WaitForSeconds(1f);
        player.enabled = true;
        player.IsSkill = false;
        count = 0;
    }

    void CheckCreep(Transform effect)
    {
        // Every collider within a radius of 1 of the landing point is checked; only Creep and
        // Creep_Flying layers are damaged.
        Collider[] cols = Physics.OverlapSphere(effect.position, 1f);
        foreach (Collider item in cols)
        {
            if (LayerMask.LayerToName(item.gameObject.layer) == "Creep" || LayerMask.LayerToName(item.gameObject.layer) == "Creep_Flying")
            {
                UnitCreep creep = item.GetComponent<UnitCreep>();
                // When IsAttackObstacle is true every creep takes damage; when false, creeps whose
                // "Mode" child sits on the Obstacle layer are skipped.
                if (data.IsAttackObstacle)
                    creep.ApplyDamage(data.ATK);
                else
                {
                    if (LayerMask.LayerToName(item.transform.FindChild("Mode").gameObject.layer) != "Obstacle")
                        creep.ApplyDamage(data.ATK);
                }
            }
        }
    }
}
