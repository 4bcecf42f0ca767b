// Stand-in for the Unity engine: cameras, renderers, particles, audio, animation, navigation and physics,
// plain, as far as the game's logic needs them (nothing is rendered; an overlap is a distance test).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); } }
        public float fieldOfView { get; set; } = 60f;
        public RenderTexture targetTexture { get; set; }
        // A plain projection: world x/y are screen pixels around the screen's centre.
        public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 l = transform.InverseTransformPoint(p); return new Vector3(l.x + Screen.width / 2f, l.y + Screen.height / 2f, l.z); }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return transform.TransformPoint(new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, p.z)); }
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward); }
    }

    public class Renderer : Component
    {
        Material mat;
        public bool enabled { get; set; } = true;
        public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
        public int lightmapIndex { get; set; } = -1;
        public Vector4 lightmapScaleOffset { get; set; }
    }
    public class MeshRenderer : Renderer { }
    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public void RecalculateBounds() { }
    }
    public sealed class MeshFilter : Component { public Mesh sharedMesh { get; set; } }
    public class SpriteRenderer : Renderer { public Color color { get; set; } = Color.white; }
    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public bool useWorldSpace { get; set; } = true;
        public void SetWidth(float start, float end) { }
        public void SetVertexCount(int count) { Array.Resize(ref points, count); }
        public void SetPositions(Vector3[] positions) { points = (Vector3[])positions.Clone(); }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public float velocityScale { get; set; }
        public float lengthScale { get; set; }
    }

    public sealed class ParticleSystem : Component
    {
        public bool loop { get; set; }
        public float startDelay { get; set; }
        public float startSize { get; set; } = 1f;
        public void Play() { }
        public void Stop() { }
        public void Simulate(float t, bool withChildren, bool restart) { }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool mute { get; set; }
        public bool loop { get; set; }
        public void Play() { }
        public void Stop() { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public enum LightmapsMode { }
    public sealed class LightmapData
    {
        public Texture2D lightmapFar { get; set; }
        public Texture2D lightmapNear { get; set; }
    }
    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
        public static LightmapsMode lightmapsMode { get; set; }
    }

    public enum AnimatorUpdateMode { Normal, UnscaledTime = 2 }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float length { get; internal set; }
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) { return name == state || name.EndsWith("." + state) || state.EndsWith("." + name); }
    }

    public class AnimationClip : Object { public float length { get; set; } = 1f; }

    /// <summary>A state is entered by Play, or by a trigger: the state its controller's graph gives, else the state of
    /// the trigger's name. A state runs for one second (normalizedTime 0 to 1 and on), and parameters are kept for
    /// whoever reads them.</summary>
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<int, string> states = new Dictionary<int, string>();
        readonly Dictionary<int, float> entered = new Dictionary<int, float>();
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public float speed { get; set; } = 1f;

        float Now { get { return updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledTime : Time.time; } }
        public void Play(string stateName) { Play(stateName, 0); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { states[Math.Max(layer, 0)] = stateName; entered[Math.Max(layer, 0)] = Now - normalizedTime; }
        public void SetTrigger(string name)
        {
            parameters[name] = true;
            KeyValuePair<int, string> to;
            if (runtimeAnimatorController != null && runtimeAnimatorController.triggers.TryGetValue(name, out to)) Play(to.Value, to.Key);
            else Play(name);
        }
        public void ResetTrigger(string name) { parameters.Remove(name); }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetLayerWeight(int layer, float weight) { }
        public void Stop() { states.Clear(); }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            string state = states.TryGetValue(layer, out string s) ? s : "";
            float start = entered.TryGetValue(layer, out float t) ? t : 0f;
            // A layer rests in its default state; another state goes back to it when it has run once.
            List<string> homes = runtimeAnimatorController != null ? runtimeAnimatorController.defaultStates : null;
            if (homes != null && layer < homes.Count && state != homes[layer] && (state == "" || (Now - start) * speed >= 1f))
            {
                Play(homes[layer], layer);
                return GetCurrentAnimatorStateInfo(layer);
            }
            return new AnimatorStateInfo { state = state, length = 1f, normalizedTime = (Now - start) * speed };
        }
    }

    /// <summary>Walks straight to its destination at its speed, each frame after the scripts' Update.</summary>
    public sealed class NavMeshAgent : Behaviour
    {
        Vector3 target;
        bool hasPath;
        public float speed { get; set; } = 3.5f;
        public bool SetDestination(Vector3 target) { this.target = target; hasPath = true; return true; }
        internal void Move()
        {
            if (!hasPath) return;
            Vector3 from = transform.position;
            Vector3 to = Vector3.MoveTowards(from, target, speed * Time.deltaTime);
            if (to != from) transform.rotation = Quaternion.LookRotation(to - from);
            transform.position = to;
        }
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Creep", "Creep_Flying", "Tower", "Obstacle", "SkillMask", "Lock", "Navigation", "CameraMask", "Platform", "Terrain" };
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
        public static string LayerToName(int layer) { return layer >= 0 && layer < names.Length ? names[layer] : ""; }
    }

    public class Collider : Component
    {
        bool on = true;
        /// <summary>Turning a collider off ends its trigger contacts, so one turned back on enters again.</summary>
        public bool enabled { get { return on; } set { on = value; if (!value) Physics.Forget(this); } }
        public bool isTrigger { get; set; }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        public Vector3 ClosestPoint(Vector3 p)
        {
            Bounds b = bounds;
            return new Vector3(Mathf.Clamp(p.x, b.min.x, b.max.x), Mathf.Clamp(p.y, b.min.y, b.max.y), Mathf.Clamp(p.z, b.min.z, b.max.z));
        }
    }
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
    }
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.one * radius * 2 * transform.lossyScale.x); } }
    }

    /// <summary>Queries over the live colliders' world bounds; triggers are raised on the fixed step.</summary>
    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Colliders(int layerMask)
        {
            return Engine.Live().Where(g => g.activeInHierarchy && (layerMask & 1 << g.layer) != 0)
                .SelectMany(g => g.components).OfType<Collider>().Where(c => c.enabled && !c.destroyed).ToList();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, -1); }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Colliders(layerMask).Where(c => Vector3.Distance(c.ClosestPoint(position), position) <= radius).ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, -1); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = RaycastAll(ray, maxDistance, layerMask).OrderBy(h => h.distance).FirstOrDefault();
            return hitInfo.collider != null;
        }
        public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, Mathf.Infinity, -1); }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Colliders(layerMask))
            {
                float? d = Intersect(ray, c.bounds);
                if (d.HasValue && d.Value <= maxDistance) hits.Add(new RaycastHit { collider = c, distance = d.Value, point = ray.GetPoint(d.Value) });
            }
            return hits.ToArray();
        }

        static float? Intersect(Ray ray, Bounds b)
        {
            float near = 0, far = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i], lo = b.min[i], hi = b.max[i];
                if (Math.Abs(d) < 1e-8f) { if (o < lo || o > hi) return null; continue; }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far) return null;
            }
            return near;
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            for (int i = 0; i < 3; i++) if (a.max[i] < b.min[i] || b.max[i] < a.min[i]) return false;
            return true;
        }

        internal static void Forget(Collider c) { touching.RemoveWhere(p => p.Item1 == c || p.Item2 == c); }

        internal static void Step()
        {
            List<Collider> all = Colliders(-1).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                    if ((all[i].isTrigger || all[j].isTrigger) && all[i].gameObject != all[j].gameObject && Overlap(all[i].bounds, all[j].bounds))
                        now.Add((all[i], all[j]));
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList())
            {
                if (pair.Item1.destroyed || pair.Item2.destroyed) continue;
                pair.Item1.gameObject.SendMessage("OnTriggerEnter", pair.Item2);
                if (!pair.Item2.destroyed && !pair.Item1.destroyed) pair.Item2.gameObject.SendMessage("OnTriggerEnter", pair.Item1);
            }
            touching.Clear();
            touching.UnionWith(now);
        }
    }

    /// <summary>Stands in for the Android activity that hosts the game. Its billing is a service, not rebuilt:
    /// "Pay" answers on the next frame through UnitySendMessage(..., "OnPayFinish", billingAnswer), and the answer
    /// is "0" (unpaid) unless a test sets it itself. Other calls are logged and do nothing.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public static string billingAnswer = "0";
        readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public void Call(string methodName, params object[] args)
        {
            Debug.Log("[android] " + methodName + "(" + string.Join(", ", args) + ")");
            if (methodName != "Pay") return;
            string answer = billingAnswer;
            Engine.Later(() => UnitySendMessage("OnPayFinish", answer));
        }
        public T Call<T>(string methodName, params object[] args) { Call(methodName, args); return default(T); }
        public T GetStatic<T>(string fieldName) { return (T)(object)new AndroidJavaObject(className + "." + fieldName); }
        public void Dispose() { }

        static void UnitySendMessage(string method, string message)
        {
            foreach (GameObject g in Engine.Live().Where(g => g.transform.parent == null)) g.SendMessage(method, message);
        }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { }
}
