using DG.Tweening;
using UnityEngine;

/// <summary>
/// 远程角色移动效果
/// </summary>
public class MoveEffect : MonoBehaviour
{
    Animator anim;
    Vector3 originalPos;
    float lastTime;

    PlayerController player;
    void Start()
    {
        // Rest position each lunge snaps back to.
        originalPos = transform.localPosition;

        // Expects the PlayerController three levels up; if it is missing anim stays null and
        // Update does nothing.
        player = transform.parent.parent.parent.GetComponent<PlayerController>();
        if (player != null)
        {
            anim = player.anim;
        }
    }
    void Update()
    {
        if (anim != null)
        {
            AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(2);
            // Layer 2 is read; this holds on the frame the attack state passes its halfway point,
            // so one tween starts each attack.
            if (info.IsName("Attack.Attack") && info.normalizedTime >= 0.5f && lastTime < 0.5f)
            {
                player.attackEffect.gameObject.SetActive(true);
                player.attackEffect.Play();

                Debug.Log("~~~~~~");
                transform.DOLocalMoveZ(10, 0.2f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    player.attackEffect.gameObject.SetActive(false);
                    transform.localPosition = originalPos;
                });
            }
            lastTime = info.normalizedTime;
        }
    }
}
