// Replaces the TDTK toolkit's game state: the player's life at the base, start and end of the battle,
// leaving for the menu or a restart, the build resources, and the toolkit's static events.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TDTK
{
    public static class TDTK
    {
        public static event Action<Unit> onUnitDamagedE;
        public static event Action<Unit> onTowerDestroyedE;

        // Tells the toolkit's life display, which a battle here does not draw.
        public static void OnLife(int life) { }

        internal static void OnUnitDamaged(Unit unit)
        {
            if (onUnitDamagedE != null) onUnitDamagedE(unit);
        }

        internal static void OnTowerDestroyed(Unit unit)
        {
            if (onTowerDestroyedE != null) onTowerDestroyedE(unit);
        }
    }

    public class GameControl : MonoBehaviour
    {
        public static GameControl instance;

        public int playerLifeCap = 10;
        public int playerLife;

        internal bool gameStarted;
        bool gameOver;

        void Awake()
        {
            instance = this;
            playerLife = playerLifeCap;
        }

        // The game also ends when its own code says so (boss timer, mecha-level chest).
        void OnEnable() { GlobalEvent.OnGameOver += OnGameOver; }
        void OnDisable() { GlobalEvent.OnGameOver -= OnGameOver; }
        void OnGameOver(bool win) { gameOver = true; }

        public static bool IsGameStarted() { return instance.gameStarted; }
        public static bool IsGameOver() { return instance.gameOver; }
        public static int GetPlayerLife() { return instance.playerLife; }
        public static int GetPlayerLifeCap() { return instance.playerLifeCap; }

        internal static void GameOver(bool win)
        {
            if (instance.gameOver) return;
            instance.gameOver = true;
            GlobalEvent.DispatchOnGameOver(win);
        }

        internal static void OnCreepReachDestination(UnitCreep creep)
        {
            if (instance.gameOver) return;
            instance.playerLife = Mathf.Max(0, instance.playerLife - creep.lifeCost);
            TDTK.OnLife(instance.playerLife);
            GlobalEvent.DispatchOnCreepReachDestination(creep);
            if (instance.playerLife == 0) GameOver(false);
        }

        // The settlement screens pause the game; the next scene starts at normal speed.
        public static void RestartScene()
        {
            Time.timeScale = 1;
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        public static void LoadMainMenu()
        {
            Time.timeScale = 1;
            SceneManager.LoadScene("MainTown");
        }
    }

    public class ResourceManager : MonoBehaviour
    {
        static ResourceManager instance;

        public List<int> rscList = new List<int> { 0 };

        void Awake()
        {
            instance = this;
        }

        public static void GainResource(List<int> list, List<float> mulList = null, bool useMul = true)
        {
            for (int i = 0; i < list.Count; i++)
            {
                instance.rscList[i] += useMul && mulList != null ? (int)(list[i] * mulList[i]) : list[i];
            }
        }

        internal static bool SpendResource(List<int> cost)
        {
            for (int i = 0; i < cost.Count; i++)
            {
                if (instance.rscList[i] < cost[i]) return false;
            }
            for (int i = 0; i < cost.Count; i++) instance.rscList[i] -= cost[i];
            return true;
        }
    }
}
