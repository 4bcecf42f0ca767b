/*
 * Opens the package UI in chest-drop mode. On either close or confirm it resumes the game, removes
 * the blur, hides this panel and clears the shared dropping flag; confirm also refreshes prop
 * counts.
 */
using TDTK;
using UnityEngine;
using UnityEngine.UI;

public class ChestUIController : MonoBehaviour {


   void Awake() {
      
   }
   
   
   // Use this for initialization
   void Start() {
      
   }

   void ShowBlack() {
      PropController.Instance.RefreshPropCount();
      UIManager.Instance.OpenUI("Package", new object[]{(uint)LocalModel.EPackageType.ChestDrop}, false);
      var t = UIManager.Instance.GetCurrentUI().GetComponent<PackageController>();
      t.CloseCall = () => {
         LocalModel.Instance.RecoveryGame();
         CameraControl.ResetBlur(UIMainControl.Instance.uiBlurEffect);
         gameObject.SetActive(false);
         LocalModel.Instance.isDroping = false;
      };
      t.OkCall = () => {
         LocalModel.Instance.RecoveryGame();
         CameraControl.ResetBlur(UIMainControl.Instance.uiBlurEffect);
         gameObject.SetActive(false);
         LocalModel.Instance.isDroping = false;
         PropController.Instance.RefreshPropCount();
      };
   }

   public void Show() {
      // Show itself only clears the dropping flag and displays nothing.
      LocalModel.Instance.isDroping = false;
   }
}
