/*
 * Resolves what a destroyed obstacle leaves behind. Start loads the obstacle definition for ID,
 * the child build platform and the HUD's drop message panel. DestroyThisObject then detaches the
 * platform and, depending on ID, either rewards currency or builds a tower on that platform.
 */
using System;
using gamedef;
using TDTK;
using UnityEngine;
using UnityEngine.UI;

// 掉落物管理器
public class DropManager : MonoBehaviour {

   public uint ID;

   public ObstacleDefine def;

   public int GoldNumber;
   public int DiaNumber;
   
   private PlatformTD td;

   private DropUIMessage dropMessage;

   void Start() {
      def = ObstacleConfigHelper.Instance.Get(ID);
      td = transform.GetComponentInChildren<PlatformTD>();
      
      dropMessage = BaseSingleton<BattleUIHUD>.Instance.transform.parent.GetComponentInChildren<DropUIMessage>();
   }

   public void DestroyThisObject() {
      // The platform is moved under the BuildManager first, so it stops being a child of this
      // object before anything is placed on it.
      td.transform.SetParent(BuildManager.GetInstance().transform);
      
      CreepDie();
   }

   void CreepDie() {
      // IDs 4 and 5 grant gold and diamonds by their configured counts, skipping a zero count; any
      // other ID builds a tower.
      if (ID != 4 && ID != 5) {
         BuildTower();
      }
      else {
         if (GoldNumber != 0) {
            BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData((uint)ConsumeType.Gold, GoldNumber));
            dropMessage.SetDropItem(GoldNumber, transform.position, ConsumeType.Gold);
         }

         if (DiaNumber != 0) {
            BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData((uint)ConsumeType.Diamond, DiaNumber));
            dropMessage.SetDropItem(DiaNumber, transform.position, ConsumeType.Diamond);
         }
      }
      
      
   }

   void BuildTower() {
      if (Camera.main == null)
         return;

      Vector3 posS = Camera.main.WorldToScreenPoint(transform.position);

      BuildInfo buildInfo = BuildManager.CheckBuildPoint(new Vector3(posS.x, posS.y, 0), -1);
      buildInfo.status = _TileStatus.Available;
      buildInfo.isFree = true;

      // DropTower holds three slash-separated integers: tower ID, number of upgrades and upgrade
      // target. For example, "3/2/7" builds tower 3 and then upgrades it twice with 7.
      string[] value = def.DropTower.Split('/');
      int towerID = int.Parse(value[0]);
      int level = int.Parse(value[1]);
      
      int selectTowerID = int.Parse(value[2]);

      buildInfo.platform = td;
      UnitTower tower = BuildManager.BuildTowerA(towerID, buildInfo);
      
      tower.thisT.position = buildInfo.platform.transform.position;
      tower.thisT.rotation = buildInfo.platform.transform.rotation;
      
      for (int i = 0; i < level; i++) {
         tower = tower.UpgradeToNextTower1(selectTowerID);
      }

      IndicatorControl.ClearRangeIndicator();
      UITowerView.GetInstance()._Hide();
   }
}
