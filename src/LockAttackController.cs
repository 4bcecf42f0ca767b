/*
 * Toggles a lock on creeps clicked with the left mouse button and keeps at most one unit locked.
 * Clicking the locked creep again unlocks it, and clicking another creep moves the lock. Clicks
 * are ignored while a map skill is pending.
 */
using UnityEngine;
using TDTK;

public class LockAttackController : BaseSingleton<LockAttackController> {
   private Ray ray;
   private RaycastHit hit;

   private Unit currentSelect;

   void Update() {
      if (Input.GetMouseButtonDown(0)) {
         ray = Camera.main.ScreenPointToRay(Input.mousePosition);
         if (Physics.Raycast(ray, out hit)) {
            if (LayerMask.LayerToName(hit.collider.gameObject.layer) == "Creep" && !LocalModel.Instance.isUseMapSkill) {
               Debug.LogError("点击" + hit.collider.gameObject.name);
               
               if (currentSelect != null) {
                  // Only hits on the Creep layer reach this point, and units are matched by
                  // transform instance ID.
                  if (currentSelect.transform.GetInstanceID() == hit.collider.GetComponent<Unit>().transform.GetInstanceID()) {
                     currentSelect.IsLock = false;
                     currentSelect = null;
                     return;
                  }
                  else {
                     currentSelect.IsLock = false;
                  }
               }
               currentSelect = hit.collider.GetComponent<Unit>();
               currentSelect.IsLock = true;
            }
         }
      }
   }
}
