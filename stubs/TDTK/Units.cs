// Replaces the TDTK toolkit's units: creeps that walk their path to the base (hitting towers in their range),
// towers that shoot the creeps in range, their stats, and the slow, stun and damage-over-time effects.
using System.Collections.Generic;
using UnityEngine;

namespace TDTK
{
    public enum CreepStatus { None, Alive, Ice }

    public class UnitStat
    {
        public List<int> cost = new List<int>();
        public float damageMax;
        public float cooldown = 1;
        public float range;
        public ShootObject shootObject;
    }

    public class ShootObject : MonoBehaviour { }

    public class UnitAnimation : MonoBehaviour
    {
        public Animator animator;
        public float attackDelay;
    }

    public class Slow
    {
        public float slowMultiplier, duration;
        public Slow(float slowMultiplier, float duration) { this.slowMultiplier = slowMultiplier; this.duration = duration; }
    }

    public class Stun
    {
        public float chance, duration;
        public Stun(float chance, float duration) { this.chance = chance; this.duration = duration; }
    }

    public class Dot
    {
        public float duration, interval, value;
        public Dot(float duration, float interval, float value) { this.duration = duration; this.interval = interval; this.value = value; }
    }

    public class Unit : MonoBehaviour
    {
        static int lastID;

        public string unitName;
        public float defaultHP = 10;
        public float HP;
        public List<UnitStat> stats = new List<UnitStat> { new UnitStat() };
        public int instanceID;
        public Transform thisT;
        public bool isDroped, isBeAttackByMecha, IsLock;
        public float slowMultiplier = 1;

        protected bool dead;
        protected float stunTime;
        float slowTime, dotTime, dotTick;
        Dot dot;

        protected virtual void Awake()
        {
            thisT = transform;
            instanceID = ++lastID;
            HP = defaultHP;
        }

        // Runs the effects out; the end of each is told through GlobalEvent, which LoadEffect hears.
        protected virtual void Update()
        {
            if (slowTime > 0 && (slowTime -= Time.deltaTime) <= 0)
            {
                slowMultiplier = 1;
                GlobalEvent.DispatchOnBuffEffectOver(instanceID);
            }
            if (stunTime > 0 && (stunTime -= Time.deltaTime) <= 0)
            {
                GlobalEvent.DispatchOnBuffEffectOver(instanceID);
            }
            if (dotTime > 0)
            {
                dotTime -= Time.deltaTime;
                dotTick += Time.deltaTime;
                if (dotTick >= dot.interval)
                {
                    dotTick -= dot.interval;
                    ApplyDamage(dot.value);
                }
                if (dotTime <= 0) GlobalEvent.DispatchOnBuffEffectOver(instanceID);
            }
        }

        public void ApplyDamage(float dmg)
        {
            if (dead) return;
            HP -= dmg;
            TDTK.OnUnitDamaged(this);
            if (HP <= 0)
            {
                dead = true;
                Dead();
            }
        }

        protected virtual void Dead()
        {
            Destroy(gameObject);
        }

        // A slow at least as strong as the running one replaces it; a weaker one waits for it to end.
        public void ApplySlow(Slow slow)
        {
            if (slowTime > 0 && slow.slowMultiplier > slowMultiplier) return;
            slowMultiplier = slow.slowMultiplier;
            slowTime = slow.duration;
        }

        public void ApplyStun(float duration)
        {
            stunTime = Mathf.Max(stunTime, duration);
        }

        // A new dot restarts the duration; the tick keeps its count, so hits faster than the interval still tick.
        public void ApplyDot(Dot d)
        {
            dot = d;
            dotTime = d.duration;
        }

        public float GetDamageMax() { return stats[0].damageMax; }
        public float GetCooldown() { return stats[0].cooldown; }
    }

    public class UnitCreepBase : Unit { public enum TYPE { EveryAhost, Normal } }

    // The type's default: the creep stands at the mecha without attacking it.
    public static class CreepType { public const UnitCreepBase.TYPE EveryAhost = UnitCreepBase.TYPE.EveryAhost; }

    public class UnitCreep : UnitCreepBase
    {
        public TYPE type;
        public float moveSpeed = 1;
        public int lifeCost = 1;
        public List<int> killRsc = new List<int>();
        public CreepStatus status;
        public bool IsStop, timerDestroy;
        public int waveID;
        public LoadEffect loadEffect;
        public UnitAnimation uAnimation;

        internal PathTD path;
        internal Wave wave;
        int wpIndex;
        float attackCooldown;

        protected override void Awake()
        {
            base.Awake();
            status = CreepStatus.Alive;
            loadEffect = GetComponent<LoadEffect>();
            uAnimation = GetComponent<UnitAnimation>();
        }

        internal void Init(PathTD p, Wave w, int id, float overrideHP)
        {
            path = p;
            wave = w;
            waveID = id;
            if (overrideHP != -1) HP = defaultHP = overrideHP;
        }

        // Creeps placed in the scene (obstacles) have no path and stay where they are.
        protected override void Update()
        {
            base.Update();
            if (dead || path == null || IsStop || stunTime > 0 || status == CreepStatus.Ice) return;
            if (type == TYPE.Normal && stats[0].range > 0 && (attackCooldown -= Time.deltaTime) <= 0) AttackTowers();
            Vector3 target = path.wpList[wpIndex].position;
            thisT.position = Vector3.MoveTowards(thisT.position, target, moveSpeed * slowMultiplier * Time.deltaTime);
            if (thisT.position == target && ++wpIndex == path.wpList.Count) ReachDestination();
        }

        // A Normal creep with a range hits the towers in it as it walks, once per cooldown.
        void AttackTowers()
        {
            foreach (Collider c in Physics.OverlapSphere(thisT.position, stats[0].range))
            {
                UnitTower tower = c.GetComponent<UnitTower>();
                if (tower == null) continue;
                tower.ApplyDamage(GetDamageMax());
                attackCooldown = GetCooldown();
            }
        }

        void ReachDestination()
        {
            dead = timerDestroy = true;
            status = CreepStatus.None;
            GameControl.OnCreepReachDestination(this);
            SpawnManager.instance.OnCreepGone(this);
            Destroy(gameObject);
        }

        protected override void Dead()
        {
            timerDestroy = true;
            status = CreepStatus.None;
            ResourceManager.GainResource(killRsc);
            DropManager drop = GetComponent<DropManager>();
            if (drop != null) drop.DestroyThisObject();
            GlobalEvent.DispatchCreepDie(this);
            if (wave != null) SpawnManager.instance.OnCreepGone(this);
            Destroy(gameObject);
        }

        public void PlayAnimAttack() { uAnimation.animator.SetTrigger("Attack"); }
        public ShootObject GetShootObject() { return stats[0].shootObject; }
    }

    public class UnitTower : Unit
    {
        public int prefabID;
        public string desp;
        public Sprite iconSprite;
        public List<UnitTower> nextLevelTowerList = new List<UnitTower>();

        internal PlatformTD platform;
        float cooldown;

        // Shoots a locked unit in range first, else the first creep on its way along a path.
        protected override void Update()
        {
            base.Update();
            if ((cooldown -= Time.deltaTime) > 0) return;
            UnitCreep target = null;
            foreach (Collider c in Physics.OverlapSphere(thisT.position, stats[0].range))
            {
                UnitCreep creep = c.GetComponent<UnitCreep>();
                if (creep == null || creep.timerDestroy) continue;
                if (creep.IsLock)
                {
                    target = creep;
                    break;
                }
                if (target == null && creep.path != null) target = creep;
            }
            if (target == null) return;
            target.ApplyDamage(GetDamageMax());
            cooldown = GetCooldown();
        }

        // A destroyed tower is told to the toolkit's listeners before it goes, and frees its tile.
        protected override void Dead()
        {
            TDTK.OnTowerDestroyed(this);
            if (platform != null) platform.tower = null;
            Destroy(gameObject);
        }

        // The cost of upgrading to next tower i; empty at the top level.
        public List<int> GetCost(int i)
        {
            return i < nextLevelTowerList.Count ? nextLevelTowerList[i].stats[0].cost : new List<int>();
        }

        // Replaces this tower with its next tower of that prefab ID, or with the first one (a level of one branch).
        public UnitTower UpgradeToNextTower1(int nextID)
        {
            UnitTower next = nextLevelTowerList.Find(t => t.prefabID == nextID) ?? nextLevelTowerList[0];
            Destroy(gameObject);
            return Place(next, platform, thisT.position, thisT.rotation);
        }

        internal static UnitTower Place(UnitTower prefab, PlatformTD platform, Vector3 pos, Quaternion rot)
        {
            UnitTower tower = Instantiate(prefab.gameObject, pos, rot).GetComponent<UnitTower>();
            tower.platform = platform;
            if (platform != null) platform.tower = tower;
            return tower;
        }
    }
}
