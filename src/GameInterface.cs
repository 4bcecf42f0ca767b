/*
 * Spawns effect prefabs on towers when TDTK raises its static unit-damaged and tower-destroyed
 * events. The component subscribes to both events while enabled and drops them when disabled. Only
 * units on the "Tower" layer get effects, and each effect is parented under the unit's transform
 * with its rotation reset.
 */
using UnityEngine;
using TDTK;

public class GameInterface : MonoBehaviour
{
    public GameObject towerHurtEffectPrefab;
    public GameObject towerDestoryEffectPrefab;

    private void OnEnable()
    {
        TDTK.TDTK.onUnitDamagedE += OnUnitDamaged;
        TDTK.TDTK.onTowerDestroyedE += onTowerDestroyedE;
    }

    private void OnDisable()
    {
        TDTK.TDTK.onUnitDamagedE -= OnUnitDamaged;
        TDTK.TDTK.onTowerDestroyedE -= onTowerDestroyedE;
    }

    void OnUnitDamaged(TDTK.Unit unit)
    {
        if(UnityEngine.LayerMask.LayerToName(unit.gameObject.layer)=="Tower")
        {
            //重复播放创建
            Transform mEffect = unit.transform.FindChild("eff");
            // A child named "eff" marks a hurt effect that already exists, so at most one is
            // attached. It appears once HP over defaultHP falls to the first config entry's
            // TowerHurtEffectRate; for example, a rate of 0.5 and a ratio of 0.4 spawns it.
            if(mEffect == null && unit.HP/unit.defaultHP <=  ConfigLoader.Config.GameConfig.Property[0].TowerHurtEffectRate)
            {
                 GameObject effect = GameObject.Instantiate(towerHurtEffectPrefab);
                effect.name = "eff";
                UITools.AddChild(effect, unit.transform, 1);
				effect.transform.localRotation = Quaternion.identity;
                //成为 炮塔子节点， 需要创建出来，不能直接 disable 起来。
            }

            return;
        }
    }

    private void onTowerDestroyedE(Unit unit)
    {
        if (UnityEngine.LayerMask.LayerToName(unit.gameObject.layer) == "Tower")
        {
            var obj = GameObject.Instantiate(this.towerDestoryEffectPrefab);
            UITools.AddChild(obj, unit.transform, 1);
            obj.transform.localRotation = Quaternion.identity;

        }
    }

}
