// Replaces the TDTK toolkit's building: the build tiles (the children of BuildManager) and the towers
// put on them.
using System.Collections.Generic;
using UnityEngine;

namespace TDTK
{
    public enum _TileStatus { NoPlatform, Available, Unavailable }

    public class BuildInfo
    {
        public _TileStatus status;
        public bool isFree;
        public PlatformTD platform;
    }

    public class PlatformTD : MonoBehaviour
    {
        internal UnitTower tower;
    }

    public class BuildManager : MonoBehaviour
    {
        static BuildManager instance;

        public List<UnitTower> towerList = new List<UnitTower>();

        void Awake()
        {
            instance = this;
        }

        public static BuildManager GetInstance() { return instance; }

        // The tile under a screen point: Available when it is one of the tiles and has no tower.
        public static BuildInfo CheckBuildPoint(Vector3 pointer, int footprint)
        {
            BuildInfo info = new BuildInfo();
            RaycastHit hit;
            if (!Physics.Raycast(Camera.main.ScreenPointToRay(pointer), out hit)) return info;
            PlatformTD platform = hit.collider.GetComponent<PlatformTD>();
            if (platform == null || platform.transform.parent != instance.transform) return info;
            info.platform = platform;
            info.status = platform.tower == null ? _TileStatus.Available : _TileStatus.Unavailable;
            return info;
        }

        internal static UnitTower GetTower(int prefabID)
        {
            return instance.towerList.Find(t => t.prefabID == prefabID);
        }

        // Pays the tower's cost unless the tile is free; null when the tile is taken or the cost can't be paid.
        public static UnitTower BuildTowerA(int towerID, BuildInfo info)
        {
            UnitTower prefab = GetTower(towerID);
            if (info.status != _TileStatus.Available || (!info.isFree && !ResourceManager.SpendResource(prefab.stats[0].cost))) return null;
            Transform t = info.platform.transform;
            return UnitTower.Place(prefab, info.platform, t.position, t.rotation);
        }

        // No sample tower is shown: a tower is built on the second tap of its button.
        public static void ClearSampleTower() { }
    }
}
