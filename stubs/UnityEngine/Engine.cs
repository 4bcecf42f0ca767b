// Stand-in for the Unity engine: the frame loop that the host program drives (Engine.Run / Engine.Frame),
// coroutines, Time and Input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The host's handle on the engine: runs frames, feeds input, resets between tests.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static string pendingScene;
        static readonly List<Action> later = new List<Action>();
        public static float frameTime = 1f / 30f;
        /// <summary>Exceptions thrown by game code that the engine caught and logged, as Unity does.</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();

        internal static IEnumerable<GameObject> Live()
        {
            return objects.Where(g => !g.destroyed && !g.transform.root.gameObject.isAsset).ToList();
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f; t += frameTime) Frame(frameTime);
        }

        public static void Frame(float dt)
        {
            Time.Advance(dt);
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                ForEach(b => b.started, "FixedUpdate");
                Physics.Step();
                Resume(c => c.wait is WaitForFixedUpdate);
                Time.inFixedStep = false;
            }
            Input.BeginFrame();
            foreach (Action act in later.ToArray()) { later.Remove(act); act(); }
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started))
            {
                if (!b.isActiveAndEnabled || b.destroyed) continue;
                b.started = true;
                if (Call(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
            }
            ForEach(b => b.started, "Update");
            foreach (NavMeshAgent a in Live().SelectMany(g => g.components).OfType<NavMeshAgent>().ToList())
                if (a.enabled && a.gameObject.activeInHierarchy && !a.destroyed) a.Move();
            foreach (MonoBehaviour b in Behaviours())
                foreach (Invocation i in b.invokes.ToArray())
                    if (i.due <= Time.time && !b.destroyed && b.invokes.Contains(i))
                    {
                        b.invokes.Remove(i);
                        Call(b, i.method);
                    }
            Resume(c => !(c.wait is WaitForFixedUpdate || c.wait is WaitForEndOfFrame) && c.Ready());
            ForEach(b => b.started, "LateUpdate");
            GUI.BeginFrame();
            ForEach(b => true, "OnGUI");
            GUI.EndFrame();
            Resume(c => c.wait is WaitForEndOfFrame);
            EndFrame();
            Input.EndFrame();
        }

        static List<MonoBehaviour> Behaviours()
        {
            return Live().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
        }

        static void ForEach(Func<MonoBehaviour, bool> when, string method)
        {
            foreach (MonoBehaviour b in Behaviours())
                if (!b.destroyed && b.isActiveAndEnabled && when(b)) Call(b, method);
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            List<MonoBehaviour> all = Behaviours();
            foreach (MonoBehaviour b in all)
                foreach (Coroutine c in b.routines.ToArray())
                    if (!c.done && !b.destroyed && b.gameObject.activeInHierarchy && ready(c)) c.Step();
            foreach (MonoBehaviour b in all) b.routines.RemoveAll(c => c.done);
        }

        static void EndFrame()
        {
            foreach (var pair in doomed.ToArray())
                if (pair.Value <= Time.time)
                {
                    doomed.Remove(pair);
                    pair.Key.DestroyNow();
                }
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                foreach (GameObject g in Live().Where(g => g.transform.parent == null && !g.dontDestroy)) g.DestroyNow();
                SceneManager.Activate(scene);
            }
        }

        internal static void Later(Action act) { later.Add(act); }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        /// <summary>Destroys every object and clears the clock, input and pending work: a fresh start for a test.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray()) g.DestroyNow();
            objects.Clear();
            doomed.Clear();
            later.Clear();
            AndroidJavaObject.billingAnswer = "0";
            Application.quitRequested = false;
            pendingScene = null;
            exceptions.Clear();
            Time.Reset();
            Input.Reset();
            GUI.focusedField = 0;
            Resources.Reset();
            SceneManager.Activate("GameLauncher");
        }

        /// <summary>Calls a lifecycle or named method: the most-derived declaration, any access, as Unity does.</summary>
        internal static object Call(object target, string method, object arg = null)
        {
            Type type = target.GetType();
            string key = type.FullName + ":" + method;
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == method && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                        .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                methods[key] = m;
            }
            if (m == null) return null;
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Log(e.InnerException);
                return null;
            }
        }

        internal static void Log(Exception e)
        {
            exceptions.Add(e);
            Debug.LogException(e);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            owner.routines.Add(c);
            c.Step();
            return c;
        }

        internal sealed class Invocation
        {
            public readonly string method;
            public readonly float due;
            public Invocation(string method, float due) { this.method = method; this.due = due; }
        }

        // Input the host feeds for the next frame.
        public static void PressKey(KeyCode key) { Input.queuedKeys.Add(key); }
        public static void PressMouse(int button) { Input.queuedButtons.Add(button); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly string method;
        internal bool done;
        internal object wait;
        int waitFrame;
        float waitTime;

        internal Coroutine(IEnumerator routine)
        {
            method = routine == null ? null : routine.GetType().Name.Split('<', '>').ElementAtOrDefault(1);
            if (routine != null) stack.Push(routine); else done = true;
        }

        internal bool Ready()
        {
            if (Time.frameCount <= waitFrame) return false;
            switch (wait)
            {
                case WaitForSeconds w: return Time.time >= waitTime + w.seconds;
                case Coroutine c: return c.done;
                default: return true;
            }
        }

        internal void Step()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { done = true; Engine.Log(e); return; }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                if (top.Current is IEnumerator inner) { stack.Push(inner); continue; }
                wait = top.Current;
                waitFrame = Time.frameCount;
                waitTime = Time.time;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        internal void Finish() { isDone = true; }
    }

    public static class Time
    {
        static float scaled, unscaled, delta, unscaledDelta;
        internal static bool inFixedStep;
        internal static float fixedTime;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : delta; } }
        public static float unscaledDeltaTime { get { return unscaledDelta; } }
        public static float time { get { return scaled; } }
        public static float unscaledTime { get { return unscaled; } }
        /// <summary>
        /// Advances only when the host runs a frame, by the same dt as unscaledTime. Unity's
        /// realtimeSinceStartup follows the wall clock and keeps counting while no frame runs.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaled; } }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDelta = dt;
            unscaled += dt;
            delta = dt * timeScale;
            scaled += delta;
        }

        internal static void Reset()
        {
            scaled = unscaled = delta = unscaledDelta = fixedTime = 0;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    /// <summary>
    /// Holds only six keys, with the same values as in Unity; Unity's KeyCode has many more.
    /// </summary>
    public enum KeyCode { Escape = 27, Space = 32, S = 115, T = 116, F5 = 286, F6 = 287 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> queuedKeys = new HashSet<KeyCode>();
        internal static readonly HashSet<int> queuedButtons = new HashSet<int>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<int> buttonsDown = new HashSet<int>();
        static readonly HashSet<int> buttonsUp = new HashSet<int>();

        /// <summary>
        /// Settable here so the host can place the pointer. In Unity this property is read-only and
        /// follows the real mouse.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
        /// <summary>
        /// Always 0 in this stub, so touch input is never seen. Unity reports the touches on the
        /// device.
        /// </summary>
        public static int touchCount { get { return 0; } }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return buttonsDown.Contains(button); }
        /// <summary>
        /// True only on the frame of a queued press, exactly like GetMouseButtonDown. Unity's
        /// GetMouseButton stays true on every frame the button is held.
        /// </summary>
        public static bool GetMouseButton(int button) { return buttonsDown.Contains(button); }
        /// <summary>
        /// A queued press releases itself. Input.EndFrame moves it into buttonsUp, so this is true
        /// on the frame after the press. Unity reports the frame the real button is let go.
        /// </summary>
        public static bool GetMouseButtonUp(int button) { return buttonsUp.Contains(button); }

        internal static void BeginFrame()
        {
            down.UnionWith(queuedKeys);
            queuedKeys.Clear();
            buttonsDown.UnionWith(queuedButtons);
            queuedButtons.Clear();
        }

        internal static void EndFrame()
        {
            down.Clear();
            buttonsUp.Clear();
            buttonsUp.UnionWith(buttonsDown);
            buttonsDown.Clear();
        }

        internal static void Reset()
        {
            queuedKeys.Clear(); queuedButtons.Clear(); down.Clear(); buttonsDown.Clear(); buttonsUp.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
