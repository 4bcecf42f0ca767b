// Replaces the TDTK toolkit's spawning: the paths, the waves of a level and their sub-waves, the countdown
// to the next wave, the counts that tell a wave cleared, and the endless waves that follow the last one.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TDTK
{
    public class PathTD : MonoBehaviour
    {
        public List<Transform> wpList = new List<Transform>();
    }

    public class PathIndicator : MonoBehaviour { }

    public class SubWave
    {
        public GameObject unit;
        public int count = 1;
        public float interval = 1, delay;
        public PathTD path;
        public float overrideHP = -1;

        public UnitCreep unitC { get { return unit.GetComponent<UnitCreep>(); } }

        internal SubWave Copy(float hp)
        {
            SubWave copy = (SubWave)MemberwiseClone();
            copy.overrideHP = hp;
            return copy;
        }
    }

    public class Wave
    {
        public List<SubWave> subWaveList = new List<SubWave>();
        public float duration = 10;
        public int subWaveSpawnedCount, activeUnitCount;
        public bool spawned, cleared;
    }

    public class SpawnManager : MonoBehaviour
    {
        public static SpawnManager instance;

        public List<Wave> waveList = new List<Wave>();
        public int CurrentWaveID = -1;
        public int waveClearedCount, totalSpawnCount, activeUnitCount, currentHP;
        public float spawnCD;
        public bool spawning, IsTimeBack;
        public Coroutine startSpawnCD;
        public List<Coroutine> SpawnSubWaveCor = new List<Coroutine>();

        public List<PathTD> allPath { get { return waveList.SelectMany(w => w.subWaveList).Select(s => s.path).Distinct().ToList(); } }

        bool Endless { get { return LocalModel.Instance.levelType == LocalModel.LevelType.Wujing; } }

        void Awake()
        {
            instance = this;
        }

        // Spawning halts at game over, and while the rewind prop (IsTimeBack) waits to replay a wave.
        void Update()
        {
            if (IsTimeBack || GameControl.IsGameOver()) StopAllCoroutines();
        }

        public static int GetCurrentWaveID() { return instance.CurrentWaveID; }

        public static float GetTimeToNextSpawn() { return instance.spawnCD; }

        // The first call starts the game; each call spawns the next wave and restarts the countdown.
        public static void Spawn()
        {
            SpawnManager sm = instance;
            if (GameControl.IsGameOver() || (sm.CurrentWaveID + 1 >= sm.waveList.Count && !sm.Endless)) return;
            GameControl.instance.gameStarted = true;
            sm.IsTimeBack = false;
            sm.spawning = true;
            sm.currentHP = GameControl.GetPlayerLife();
            int id = ++sm.CurrentWaveID;
            Wave wave = id < sm.waveList.Count ? sm.waveList[id] : sm.CreateInfinteWave();
            foreach (SubWave sub in wave.subWaveList)
            {
                sm.SpawnSubWaveCor.Add(sm.StartCoroutine(sm.SpawnSubWave(wave, sub, id)));
            }
            GlobalEvent.DispatchOnSpawnCreep(wave);
            sm.spawnCD = id + 1 < sm.waveList.Count || sm.Endless ? wave.duration : 0;
            if (sm.startSpawnCD != null) sm.StopCoroutine(sm.startSpawnCD);
            sm.startSpawnCD = sm.StartCoroutine(sm.SpawnCountdown());
        }

        IEnumerator SpawnCountdown()
        {
            while (spawnCD > 0)
            {
                yield return null;
                spawnCD -= Time.deltaTime;
            }
            Spawn();
        }

        IEnumerator SpawnSubWave(Wave wave, SubWave sub, int id)
        {
            yield return new WaitForSeconds(sub.delay);
            for (int i = 0; i < sub.count; i++)
            {
                if (i > 0) yield return new WaitForSeconds(sub.interval);
                UnitCreep creep = Instantiate(sub.unit).GetComponent<UnitCreep>();
                creep.thisT.position = sub.path.wpList[0].position;
                creep.Init(sub.path, wave, id, sub.overrideHP);
                wave.activeUnitCount++;
                activeUnitCount++;
                totalSpawnCount++;
            }
            if (++wave.subWaveSpawnedCount < wave.subWaveList.Count) yield break;
            wave.spawned = true;
            if (id == CurrentWaveID) spawning = false;
            CheckCleared(wave);
        }

        // Endless: the level's waves again, round after round, each round with the creeps' HP raised once more.
        public Wave CreateInfinteWave()
        {
            Wave source = waveList[CurrentWaveID % waveList.Count];
            int round = CurrentWaveID / waveList.Count + 1;
            Wave wave = new Wave { duration = source.duration };
            foreach (SubWave sub in source.subWaveList)
            {
                wave.subWaveList.Add(sub.Copy((sub.overrideHP != -1 ? sub.overrideHP : sub.unitC.defaultHP) * round));
            }
            return wave;
        }

        internal void OnCreepGone(UnitCreep creep)
        {
            activeUnitCount--;
            creep.wave.activeUnitCount--;
            CheckCleared(creep.wave);
        }

        void CheckCleared(Wave wave)
        {
            if (!wave.spawned || wave.cleared || wave.activeUnitCount > 0) return;
            wave.cleared = true;
            waveClearedCount++;
            GlobalEvent.DispatchClearWave();
            if (!Endless && waveClearedCount >= waveList.Count) GameControl.GameOver(true);
        }
    }
}
