// Stand-in for the Unity engine: objects, the GameObject/Transform hierarchy, components and their lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextID;
        [NonSerialized] internal int id = ++nextID;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objName = "";

        public string name
        {
            get { return this is Component c && c.gameObject != null ? c.gameObject.name : objName; }
            set { if (this is Component c && c.gameObject != null) c.gameObject.name = value; else objName = value ?? ""; }
        }
        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return id; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override int GetHashCode() { return id; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj)) Engine.ScheduleDestroy(obj, t);
        }
        internal virtual void DestroyNow() { destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            if (type == typeof(GameObject)) return Engine.Live().Where(g => g.activeInHierarchy).ToArray();
            return Engine.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components)
                .Where(c => type.IsInstanceOfType(c) && !(c is Behaviour b && !b.enabled)).ToArray();
        }

        /// <summary>
        /// The clone is a root object that takes the source's local position, rotation and scale as
        /// its world values, so a child source lands at its local pose in world space. Unity
        /// instead places the clone at the source's world position and rotation.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Clone(original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = (T)Clone(original, null, false);
            Transform t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
            // The pose is set only after Clone has already activated the copy, so Awake and
            // OnEnable see the source's pose. Unity applies the given position and rotation before
            // Awake runs.
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }
        public static Object Instantiate(Object original) { return Instantiate<Object>(original); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Instantiate<Object>(original, position, rotation); }

        static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // An object that is neither a GameObject nor a Component, such as a Material, comes
            // back as the same instance rather than a copy, unlike Unity, which instantiates a new
            // object.
            if (source == null) return original;
            var map = new Dictionary<object, object>();
            GameObject copy = GameObject.CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, worldPositionStays);
            foreach (var pair in map.ToList())
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            copy.Activate();
            return original is GameObject ? copy : (Object)map[original];
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every field of a type declared in the assembly that holds Object is copied,
                    // public or not. Unity copies a private field only when it carries
                    // SerializeField.
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Object).Assembly;
                    if (serialized && !f.IsNotSerialized && !f.IsInitOnly)
                        f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
                }
        }

        static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            if (value is Object) return map.TryGetValue(value, out object m) ? m : value;
            if (value is Delegate) return null; // C# delegates are not serialized: a clone starts without them
            if (depth > 8) return value;
            Type type = value.GetType();
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) list.Add(CopyValue(item, map, depth + 1));
                return list;
            }
            if (type.IsClass && type.IsSerializable && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object copy = Activator.CreateInstance(type);
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsNotSerialized && !f.IsInitOnly) f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
                return copy;
            }
            // Any other value, such as a Dictionary, is shared by reference between the source and
            // the clone. Unity does not serialize such a field, so a Unity clone keeps whatever
            // its constructor set.
            return value;
        }
    }

    /// <summary>
    /// Only HideAndDontSave is declared here; Unity's HideFlags also has None and the other single
    /// flags that combine into it.
    /// </summary>
    public enum HideFlags { HideAndDontSave = 61 }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool dontDestroy, isAsset;
        bool active = true;
        Transform trans;

        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            // Every GameObject gets a RectTransform here, whereas Unity creates a plain Transform
            // unless a RectTransform is asked for.
            trans = new RectTransform();
            trans.Attach(this);
            components.Add(trans);
            Engine.objects.Add(this);
            foreach (Type t in types) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public Transform transform { get { return trans; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && !isAsset && (trans.parent == null || trans.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy) Activate();
            else if (was && !activeInHierarchy) Deactivate();
        }

        internal void Activate()
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray()) c.Wake();
            foreach (Transform child in trans.Children()) if (child.gameObject.active) child.gameObject.Activate();
        }

        internal void Deactivate()
        {
            foreach (Transform child in trans.Children()) if (child.gameObject.active) child.gameObject.Deactivate();
            foreach (Component c in components.ToArray()) c.Sleep();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            components.Add(c);
            if (activeInHierarchy) c.Wake();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy && !go.isAsset) return;
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.trans.Children()) Collect(child.gameObject, includeInactive, found);
        }

        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour) Engine.Call(c, methodName, value);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject root in Engine.Live().Where(g => g.trans.parent == null && g.activeInHierarchy && g.name == parts[0]))
                {
                    Transform t = root.trans.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Engine.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        internal static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name) { layer = source.layer, tag = source.tag, active = source.active };
            map[source] = copy;
            map[source.trans] = copy.trans;
            copy.trans.CopyLocal(source.trans);
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.Attach(copy);
                copy.components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in source.trans.Children())
                CloneTree(child.gameObject, map).trans.SetParentRaw(copy.trans);
            return copy;
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (activeInHierarchy) Deactivate();
            active = false;
            foreach (Transform child in trans.Children()) child.gameObject.DestroyNow();
            foreach (Component c in components.ToArray()) if (c != trans) c.DestroyNow();
            trans.SetParentRaw(null);
            trans.destroyed = true;
            destroyed = true;
            Engine.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        [NonSerialized] GameObject owner;
        [NonSerialized] internal bool awoken;

        internal void Attach(GameObject go) { owner = go; }
        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        public bool CompareTag(string t) { return owner.tag == t; }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
        public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }

        internal virtual void Wake() { awoken = true; }
        internal virtual void Sleep() { }
        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (owner.activeInHierarchy) Sleep();
            // Destroying a Transform destroys its whole GameObject here, while Unity refuses and
            // logs an error saying to destroy the GameObject instead.
            if (this is Transform) { owner.DestroyNow(); return; }
            destroyed = true;
            if (awoken) Engine.Call(this, "OnDestroy");
            owner.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled
        {
            get { return on; }
            set
            {
                if (on == value) return;
                bool live = gameObject != null && gameObject.activeInHierarchy && awoken;
                if (live && !value) Sleep();
                on = value;
                if (live && value) Wake();
            }
        }
        public bool isActiveAndEnabled { get { return on && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;
        [NonSerialized] internal readonly List<Coroutine> routines = new List<Coroutine>();
        [NonSerialized] internal readonly List<Engine.Invocation> invokes = new List<Engine.Invocation>();

        internal override void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Engine.Call(this, "Awake");
                if (destroyed || !gameObject.activeInHierarchy) return;
            }
            if (enabled) Engine.Call(this, "OnEnable");
        }

        internal override void Sleep()
        {
            if (awoken && enabled) Engine.Call(this, "OnDisable");
            if (!gameObject.activeInHierarchy || destroyed) { StopAllCoroutines(); }
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.Start(this, routine); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            return StartCoroutine((IEnumerator)Engine.Call(this, methodName, value));
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopCoroutine(string methodName) { foreach (Coroutine c in routines) if (c.method == methodName) c.done = true; }
        public void StopAllCoroutines() { foreach (Coroutine c in routines) c.done = true; routines.Clear(); }

        public void Invoke(string methodName, float time) { invokes.Add(new Engine.Invocation(methodName, Time.time + time)); }
        public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.method == methodName); }

        internal override void DestroyNow()
        {
            base.DestroyNow();
            StopAllCoroutines();
            invokes.Clear();
        }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] Transform parentT;
        [NonSerialized] readonly List<Transform> children = new List<Transform>();
        Vector3 localPos = Vector3.zero, scale = Vector3.one;
        Quaternion localRot = Quaternion.identity;

        internal List<Transform> Children() { return children.ToList(); }
        internal void CopyLocal(Transform t) { localPos = t.localPosition; localRot = t.localRotation; scale = t.localScale; }

        public Transform parent { get { return parentT; } set { SetParent(value); } }
        public Transform root { get { return parentT == null ? this : parentT.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return Children().GetEnumerator(); }
        /// <summary>
        /// A root object always reports index 0, and SetSiblingIndex ignores root objects, whereas
        /// Unity orders root objects within their scene.
        /// </summary>
        public int GetSiblingIndex() { return parentT == null ? 0 : parentT.children.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Insert(Mathf.Clamp(index, 0, parentT.children.Count), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string path) { return Find(path); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, s = lossyScale;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            SetParentRaw(p);
            if (worldPositionStays) { position = pos; rotation = rot; localScale = parentT == null ? s : Div(s, parentT.lossyScale); }
            if (!was && gameObject.activeInHierarchy) gameObject.Activate();
            else if (was && !gameObject.activeInHierarchy) gameObject.Deactivate();
        }
        internal void SetParentRaw(Transform p)
        {
            if (ReferenceEquals(p, parentT)) return; // the same parent keeps the sibling order
            if (parentT != null) parentT.children.Remove(this);
            parentT = p;
            if (p != null) p.children.Add(this);
        }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return scale; } set { scale = value; } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return parentT == null ? scale : Vector3.Scale(parentT.lossyScale, scale); } }
        public Quaternion rotation
        {
            get { return parentT == null ? localRot : parentT.rotation * localRot; }
            set { localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 position
        {
            get { return parentT == null ? localPos : parentT.TransformPoint(localPos); }
            set { localPos = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        /// <summary>
        /// Scales by the combined lossyScale before rotating, which matches Unity's matrix only
        /// when no rotated child sits under a non-uniformly scaled parent.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p) { return Div(Quaternion.Inverse(rotation) * (p - position), lossyScale); }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 TransformVector(Vector3 v) { return rotation * Vector3.Scale(lossyScale, v); }
        static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z); }

        public void Translate(Vector3 v) { Translate(v, Space.Self); }
        public void Translate(Vector3 v, Space space) { position += space == Space.Self ? TransformDirection(v) : v; }
        public void Rotate(Vector3 euler, Space space)
        {
            if (space == Space.Self) localRot = localRot * Quaternion.Euler(euler);
            else rotation = Quaternion.Euler(euler) * rotation;
        }
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir != Vector3.zero) rotation = Quaternion.LookRotation(dir);
        }
    }

    public enum Space { World, Self }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// anchoredPosition is just the x and y of localPosition, and sizeDelta, pivot and the
        /// anchors are stored without any effect. In Unity the anchored position is measured from
        /// the anchors and pivot within the parent rect.
        /// </summary>
        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
    }
}
