/*
 * Plays a short hop on a dropped item and then resolves it by type. A chest hops, opens through
 * its Animator and is destroyed once the open clip has run. Gold hops, clears the shared dropping
 * flag and is destroyed at once. Every destruction, of either type, sends the item's type and
 * world position through GlobalEvent.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class ChestController : MonoBehaviour {

   private Transform effect;
   private Animator anim;

   private AnimatorStateInfo info;
   private float timer;

   public enum Type {
      //宝箱
      Chest,
      //此类型是金币
      Gold,
   }

   public Type type;

   void Awake() {
      if (type == Type.Chest) {
         // Effect and Animator are looked up only for chests, so anim and effect stay null for
         // gold.
         effect = transform.FindChild("Effect");
         anim = GetComponent<Animator>();
      }
   }

   void Start() {

      if (type == Type.Chest) {
         Vector3 pos = transform.localPosition;
         float y = pos.y;
         transform.DOLocalMoveY(y + 0.5f, 0.2f)
            .SetEase(Ease.OutBack)
            .OnComplete(() => {
               transform.DOLocalMoveY(y, 0.5f).SetEase(Ease.InBack).OnComplete(() => {
                  anim.SetTrigger("Open");
                  effect.gameObject.SetActive(true);
               });
            });
      } else {
         float y = transform.localPosition.y;
         transform.DOLocalMoveY(y + 0.5f, 0.2f)
            .SetEase(Ease.OutBack)
            .OnComplete(() => {
               transform.DOLocalMoveY(y, 0.5f).SetEase(Ease.InBack).OnComplete(() => {
                  LocalModel.Instance.isDroping = false;
                  Destroy(gameObject);
               });
            });
      }
   }

   void OnDestroy() {
      GlobalEvent.DispatchOnGetChest(type, transform.position);
   }

   void Update() {
      
      if (type == Type.Chest) {
         info = anim.GetCurrentAnimatorStateInfo(0);
         
         if (info.IsName("Base Layer.Open")) {
            // timer grows only while the Open state is current; with a 1.5 s clip, the chest is
            // destroyed on the first frame that timer reaches 1.5.
            timer += Time.deltaTime;
            if (timer >= info.length) {
               Destroy(gameObject);
            }
         
         }
      }
   }
}
