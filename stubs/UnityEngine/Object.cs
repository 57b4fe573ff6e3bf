// Stand-in for the Unity engine (UnityEngine, 3.x era API), not the engine itself: objects,
// game objects, components, behaviours and transforms, with only the members this game's scripts
// and its player call. Active state is per object, as in Unity 3 (SetActiveRecursively for trees).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Game objects keep a list of components whose first entry is the transform made in the
    /// constructor, and parent links between transforms form the tree that Collect walks for
    /// recursive activation, child searches and broadcasts. Changes to activity, enabled state or
    /// parent call Sync, which runs Awake, OnEnable and OnDisable through Host. Host also delivers
    /// messages and runs coroutines.
    /// </summary>
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// Only a single required type is held here, whereas Unity's attribute also has
        /// constructors for two and three types that fill m_Type1 and m_Type2.
        /// </summary>
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string _name = "";

        public virtual string name { get { return _name; } set { _name = value; } }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static Object Instantiate(Object original) { return Host.Clone(original, null, Quaternion.identity); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Host.Clone(original, position, rotation);
        }

        public static void Destroy(Object obj) { Host.DestroyLater(obj); }

        public static void DestroyImmediate(Object obj) { Host.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (!go && target is Component) go = ((Component)target).gameObject;
            if (go) go.keepOnLoad = true;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Host.SceneObjects())
            {
                if (!go.active) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components) if (type.IsInstanceOfType(c) && c) found.Add(c);
            }
            Object[] result = (Object[])Array.CreateInstance(type, found.Count);
            found.CopyTo(result);
            return result;
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool keepOnLoad;
        [NonSerialized] internal bool prefab;
        private bool _active = true;
        private readonly Transform _transform;

        /// <summary>
        /// This is a plain field that accepts any string, whereas in Unity tag is a property and
        /// setting a tag that is not defined in the project throws.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            _transform = new Transform();
            Attach(_transform);
            Host.Register(this);
        }

        public Transform transform { get { return _transform; } }

        internal bool activeRaw { get { return _active; } set { _active = value; } }

        internal GameObject root
        {
            get
            {
                Transform t = _transform;
                while (t.parentRaw != null) t = t.parentRaw;
                return t.gameObject;
            }
        }

        /// <summary>Active and part of the running scene (not a prefab, not destroyed).</summary>
        internal bool live { get { return _active && !destroyed && !root.prefab; } }

        public bool active
        {
            get { return _active && !destroyed; }
            set
            {
                if (_active == value) return;
                _active = value;
                Sync();
            }
        }

        public void SetActiveRecursively(bool state)
        {
            List<GameObject> all = new List<GameObject>();
            Collect(all);
            foreach (GameObject go in all) go._active = state;
            foreach (GameObject go in all) go.Sync();
        }

        internal void Collect(List<GameObject> into)
        {
            into.Add(this);
            foreach (Transform child in _transform.children.ToArray()) child.gameObject.Collect(into);
        }

        internal void Sync()
        {
            foreach (Component c in components.ToArray()) c.Sync();
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            }
            Component c = (Component)Activator.CreateInstance(componentType);
            Attach(c);
            c.Sync();
            return c;
        }

        public Component AddComponent(string className) { return AddComponent(Host.FindType(className)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && c) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
            {
                if (!c) continue;
                for (Type t = c.GetType(); t != null; t = t.BaseType) if (t.Name == type) return c;
            }
            return null;
        }

        public Component GetComponentInChildren(Type type)
        {
            foreach (Component c in GetComponentsInChildren(type, false)) return c;
            return null;
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<GameObject> all = new List<GameObject>();
            Collect(all);
            List<Component> found = new List<Component>();
            foreach (GameObject go in all)
            {
                if (!includeInactive && !go.active) continue;
                foreach (Component c in go.components) if (type.IsInstanceOfType(c) && c) found.Add(c);
            }
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return Array.ConvertAll(GetComponentsInChildren(typeof(T), false), c => (T)c);
        }

        public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }
        public Collider collider { get { return (Collider)GetComponent(typeof(Collider)); } }
        public AudioSource audio { get { return (AudioSource)GetComponent(typeof(AudioSource)); } }
        public Camera camera { get { return (Camera)GetComponent(typeof(Camera)); } }
        public ParticleEmitter particleEmitter { get { return (ParticleEmitter)GetComponent(typeof(ParticleEmitter)); } }
        public Animation animation { get { return (Animation)GetComponent(typeof(Animation)); } }
        public GUITexture guiTexture { get { return (GUITexture)GetComponent(typeof(GUITexture)); } }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Host.Deliver(new List<GameObject> { this }, methodName, value, options); }

        /// <summary>An active object of that name, or the object at a "/Root/Child" path.</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject go in Host.SceneObjects())
                {
                    if (go.transform.parentRaw != null || go.name != parts[0] || !go.active) continue;
                    if (parts.Length == 1) return go;
                    Transform t = go.transform.Find(parts[1]);
                    if (t != null && t.gameObject.active) return t.gameObject;
                }
                return null;
            }
            foreach (GameObject go in Host.SceneObjects()) if (go.name == name && go.active) return go;
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;
        [NonSerialized] internal bool enabledNow;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }

        public Renderer renderer { get { return owner.renderer; } }
        public Collider collider { get { return owner.collider; } }
        public AudioSource audio { get { return owner.audio; } }
        public Camera camera { get { return owner.camera; } }
        public ParticleEmitter particleEmitter { get { return owner.particleEmitter; } }
        public Animation animation { get { return owner.animation; } }
        public GUITexture guiTexture { get { return owner.guiTexture; } }

        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public Component GetComponent(string type) { return owner.GetComponent(type); }

        internal virtual bool isEnabled { get { return true; } }

        /// <summary>Runs Awake, OnEnable or OnDisable as the object's state now asks.</summary>
        internal void Sync()
        {
            if (destroyed || (Host.loading && owner.live)) return;
            if (!owner.live)
            {
                if (enabledNow) { enabledNow = false; Host.Call(this, "OnDisable"); }
                Host.StopCoroutines(this);
                return;
            }
            if (!awoken)
            {
                awoken = true;
                OnAwake();
                Host.Call(this, "Awake");
                if (!owner.live || destroyed) return;
            }
            if (isEnabled && !enabledNow) { enabledNow = true; Host.Call(this, "OnEnable"); }
            else if (!isEnabled && enabledNow) { enabledNow = false; Host.Call(this, "OnDisable"); }
        }

        /// <summary>The engine's own set-up of a built-in component when it wakes.</summary>
        internal virtual void OnAwake() { }

        /// <summary>The engine's own per-frame work for a built-in component.</summary>
        internal virtual void Tick() { }

        public void SendMessage(string methodName) { owner.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }

        public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            List<GameObject> targets = new List<GameObject>();
            for (Transform t = transform; t != null; t = t.parentRaw) targets.Add(t.gameObject);
            Host.Deliver(targets, methodName, value, options);
        }

        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
        {
            List<GameObject> all = new List<GameObject>();
            owner.Collect(all);
            Host.Deliver(all.FindAll(go => go.active), methodName, value, options);
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                Sync();
            }
        }

        internal override bool isEnabled { get { return _enabled; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return Host.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName)
        {
            return Host.StartCoroutine(this, (IEnumerator)Host.Invoke(this, methodName, null, false), methodName);
        }

        public void StopCoroutine(string methodName) { Host.StopCoroutines(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentRaw;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        /// <summary>
        /// This is a plain field that position, children and worldToLocalMatrix never read, whereas
        /// in Unity rotating an object also turns and moves its children.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;

        internal Vector3 lossyScale
        {
            get { return parentRaw == null ? localScale : Vector3.Scale(parentRaw.lossyScale, localScale); }
        }

        public Vector3 position
        {
            // The world position applies only the parent's world position and scale, never its
            // rotation, whereas Unity also rotates the local position by the parent's rotation, so
            // the results differ under any rotated parent.
            get { return parentRaw == null ? localPosition : parentRaw.position + Vector3.Scale(parentRaw.lossyScale, localPosition); }
            set { localPosition = parentRaw == null ? value : Divide(value - parentRaw.position, parentRaw.lossyScale); }
        }

        public Transform parent
        {
            get { return parentRaw; }
            set
            {
                Vector3 world = position, scale = lossyScale;
                if (parentRaw != null) parentRaw.children.Remove(this);
                parentRaw = value;
                if (value != null) value.children.Add(this);
                position = world;
                localScale = value == null ? scale : Divide(scale, value.lossyScale);
                gameObject.Sync();
            }
        }

        private static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public Transform Find(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children) if (child.name == part && child) { next = child; break; }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public Matrix4x4 worldToLocalMatrix
        {
            get
            {
                Vector3 s = lossyScale, p = position;
                return Matrix4x4.ScaleTranslate(Divide(Vector3.one, s), -Divide(p, s));
            }
        }
    }
}
