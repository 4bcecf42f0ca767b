/*
 * Shows floating HUD feedback from pooled children. SetDropItem places an "x count" label with a
 * currency icon at a world position inside dropCon. SetMessage shows a count with an icon in a
 * fading message box and clears the shared dropping flag once the box has faded out.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DropUIMessage : MonoBehaviour {

   private Text messageText;
   public Transform dropCon;
   void Awake() {
      messageText = UITools.RecursiveSearch(transform, "Text").GetComponent<Text>();
   }

   public void SetMessage(ConsumeType type, int count) {
      messageText.text = count.ToString();
      messageText.transform.FindChild("ConsumeType").GetComponent<Image>().sprite = BaseSingleton<BattleUIHUD>.Instance.GetSprite(type.ToString());
      StartCoroutine(SetFade());
   }

   public void SetDropItem(int count, Vector3 pos, ConsumeType type = 0) {
      Transform item = null;
      int sign = 0;
      // Child 0 is the template and is never handed out: sign counts visited children, so only an
      // inactive child after the first is reused.
      foreach (Transform t in dropCon) {
         if (!t.gameObject.activeSelf && sign != 0) {
            item = t;
            break;
         }
         sign++;
      }

      if (item == null) {
         item = Instantiate(dropCon.GetChild(0).gameObject).transform;
         UITools.AddChild(item.gameObject, dropCon, 0.5f);
      }

      item.transform.GetComponentInChildren<Image>().sprite = BaseSingleton<BattleUIHUD>.Instance.GetSprite(type.ToString());

      item.localPosition = UITools.WorldPosToUIPos(pos, BaseSingleton<BattleUIHUD>.Instance.canvasMain.GetComponent<Canvas>());
      item.GetComponent<Text>().text = "x" + count;
      item.gameObject.SetActive(true);
   }

   CanvasGroup GetMessage() {
      foreach (Transform t in transform) {
         CanvasGroup canvasGroup = t.GetComponent<CanvasGroup>();
         // A message box counts as free once its alpha is back at 0; every child is expected to
         // carry a CanvasGroup.
         if (canvasGroup.alpha == 0) {
            return canvasGroup;
         }
      }

      GameObject item = Instantiate(transform.GetChild(0).gameObject);
      UITools.AddChild(item, transform, 1);
      item.transform.SetAsLastSibling();
      // New boxes stack downward in steps of 50 from 300: a box at sibling index 3 sits at y 150.
      item.transform.localPosition = Vector3.up * (300 - item.transform.GetSiblingIndex() * 50);
      return item.GetComponent<CanvasGroup>();
   }

   IEnumerator SetFade() {
      CanvasGroup cg = GetMessage();
      
      cg.DOFade(1, 0.8f).SetEase(Ease.Linear);
      
      // The two-second wait starts together with the fade-in, so the box stays fully visible for
      // about 1.2 s before its 0.3 s fade-out.
      yield return new WaitForSeconds(2);
      
      cg.DOFade(0, 0.3f).SetEase(Ease.Linear).OnComplete(() => {
         LocalModel.Instance.isDroping = false;
      });
   }
}
