// Stand-in for the Unity engine (UnityEngine, 3.x era API), not the engine itself: the player
// loop that the engine runs for the scripts — fixed 1/60 s frames, lifecycle calls by name,
// messages, coroutines, Instantiate/Destroy and scene loads from builders the host registers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The engine side that the host program drives.</summary>
    public static class Host
    {
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<Object> _toDestroy = new List<Object>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<AsyncOperation> _loads = new List<AsyncOperation>();
        private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<string, Func<Object>> _resources = new Dictionary<string, Func<Object>>();
        private static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();
        private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
        private static string _pendingLevel;

        internal static bool loading;
        internal static int frame;
        internal static double time;
        public const float frameTime = 1f / 60f;

        public static void RegisterScene(string name, Action build) { _scenes[name] = build; }

        /// <summary>A prefab or material that Resources.Load gives under path, made at its first load.</summary>
        public static void RegisterResource(string path, Func<Object> make) { _resources[path] = make; }

        /// <summary>Takes a new object out of the scene: it is an asset to Instantiate from.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.prefab = true;
            return go;
        }

        /// <summary>Every object of the running scene, in creation order.</summary>
        public static GameObject[] Objects() { return SceneObjects().ToArray(); }

        internal static List<GameObject> SceneObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in _objects) if (!go.destroyed && !go.root.prefab) list.Add(go);
            return list;
        }

        internal static void Register(GameObject go) { _objects.Add(go); }

        /// <summary>Destroys everything and starts the clock, input and saved values afresh.</summary>
        public static void Reset()
        {
            foreach (GameObject go in _objects.ToArray()) DestroyNow(go);
            _objects.Clear();
            _toDestroy.Clear();
            _coroutines.Clear();
            _loads.Clear();
            _loaded.Clear();
            _pendingLevel = null;
            frame = 0;
            time = 0;
            Input.Clear();
            PlayerPrefs.Clear();
            Application.loadedLevelName = string.Empty;
        }

        // ---------------------------------------------------------------- frames

        /// <summary>Runs frames for the given number of seconds.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / frameTime);
            for (int i = 0; i < frames; i++) Step();
        }

        public static void Step()
        {
            frame++;
            time = frame * (double)frameTime;
            foreach (GameObject go in SceneObjects())
                foreach (Component c in go.components.ToArray())
                    if (go.live && c.awoken && (c.enabledNow || !(c is Behaviour))) c.Tick();
            Input.NextFrame();
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started || !b.enabledNow || b.destroyed || !b.gameObject.live) continue;
                b.started = true;
                Call(b, "Start");
            }
            // Each Step runs FixedUpdate exactly once, before Update. Unity runs FixedUpdate on
            // its own fixed timestep, 0.02 s by default, so zero, one or several times a frame.
            Phase("FixedUpdate");
            Phase("Update");
            StepCoroutines();
            Phase("LateUpdate");
            // OnGUI runs once a frame here, before OnRenderObject. Unity calls OnGUI once per GUI
            // event, usually several times a frame, after rendering.
            Phase("OnGUI");
            Phase("OnRenderObject");
            foreach (Object o in _toDestroy.ToArray()) DestroyNow(o);
            _toDestroy.Clear();
            if (_pendingLevel != null)
            {
                string level = _pendingLevel;
                _pendingLevel = null;
                Load(level);
            }
        }

        private static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in SceneObjects())
                foreach (Component c in go.components) if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
            return list;
        }

        private static void Phase(string method)
        {
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && b.enabledNow && !b.destroyed && b.gameObject.live) Call(b, method);
        }

        // ---------------------------------------------------------------- scenes

        internal static void RequestLevel(string name) { _pendingLevel = name; }

        internal static AsyncOperation RequestLevelAsync(string name)
        {
            AsyncOperation op = new AsyncOperation();
            _loads.Add(op);
            _pendingLevel = name;
            return op;
        }

        /// <summary>Loads a scene at once: the old scene's roots go, unless kept, and the builder makes the new one.</summary>
        public static void Load(string name)
        {
            Action build;
            if (!_scenes.TryGetValue(name, out build))
            {
                Debug.Log("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in SceneObjects())
                if (go.transform.parentRaw == null && !go.keepOnLoad) DestroyNow(go);
            foreach (Object o in _toDestroy.ToArray()) DestroyNow(o);
            _toDestroy.Clear();
            bool was = loading;
            loading = true;
            try { build(); }
            finally { loading = was; }
            Application.loadedLevelName = name;
            foreach (GameObject go in SceneObjects()) go.Sync();
            // The index passed to OnLevelWasLoaded is the scene's place among the registered
            // names. Unity passes its index in the build settings.
            int index = new List<string>(_scenes.Keys).IndexOf(name);
            Deliver(SceneObjects().FindAll(go => go.active), "OnLevelWasLoaded", index, SendMessageOptions.DontRequireReceiver);
            foreach (AsyncOperation op in _loads) op.isDone = true;
            _loads.Clear();
        }

        /// <summary>The OS sends the app away and brings it back.</summary>
        public static void ApplicationPause(bool pause)
        {
            Deliver(SceneObjects().FindAll(go => go.active), "OnApplicationPause", pause, SendMessageOptions.DontRequireReceiver);
        }

        internal static Object LoadResource(string path)
        {
            Object found;
            if (_loaded.TryGetValue(path, out found) && found) return found;
            Func<Object> make;
            if (_resources.TryGetValue(path, out make))
            {
                found = make();
                if (found is GameObject) ((GameObject)found).prefab = true;
                _loaded[path] = found;
                return found;
            }
            foreach (string ext in new[] { ".xml", ".txt" })
            {
                // Text is read from a Resources folder beside the program and given as a TextAsset
                // named by the path's last part. Unity reads TextAssets from the built game's
                // assets.
                string file = Path.Combine(Application.dataPath, "Resources", path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }

        // ---------------------------------------------------------------- calls and messages

        private static MethodInfo Find(Type type, string name, object value, bool useValue)
        {
            string key = type.FullName + ":" + name + ":" + (useValue && value != null ? value.GetType().FullName : useValue ? "null" : "-");
            MethodInfo found;
            if (_methods.TryGetValue(key, out found)) return found;
            List<MethodInfo> candidates = new List<MethodInfo>();
            HashSet<MethodInfo> seen = new HashSet<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.GetParameters().Length > 1 || m.IsGenericMethod) continue;
                    if (!seen.Add(m.GetBaseDefinition())) continue;
                    candidates.Add(m);
                }
            }
            if (useValue && value != null) found = candidates.Find(m => m.GetParameters().Length == 1 && Accepts(m.GetParameters()[0].ParameterType, value));
            if (found == null) found = candidates.Find(m => m.GetParameters().Length == 0);
            if (found == null && useValue && value == null) found = candidates.Find(m => !m.GetParameters()[0].ParameterType.IsValueType);
            _methods[key] = found;
            return found;
        }

        private static bool Accepts(Type parameter, object value)
        {
            return parameter.IsInstanceOfType(value) || (IsNumber(parameter) && IsNumber(value.GetType()));
        }

        private static bool IsNumber(Type t)
        {
            return t == typeof(int) || t == typeof(float) || t == typeof(double) || t == typeof(long) || t == typeof(short) || t == typeof(byte);
        }

        /// <summary>Calls a method by name and gives back what it returns.</summary>
        internal static object Invoke(Component target, string name, object value, bool useValue)
        {
            MethodInfo m = Find(target.GetType(), name, value, useValue);
            if (m == null) return null;
            object[] args = new object[0];
            if (m.GetParameters().Length == 1)
            {
                Type p = m.GetParameters()[0].ParameterType;
                args = new[] { value != null && IsNumber(p) && !p.IsInstanceOfType(value) ? Convert.ChangeType(value, p) : value };
            }
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
                return null;
            }
        }

        /// <summary>Calls a method by name; an IEnumerator it returns runs as a coroutine.</summary>
        private static void Run(Component target, string name, object value, bool useValue)
        {
            IEnumerator routine = Invoke(target, name, value, useValue) as IEnumerator;
            if (routine != null) StartCoroutine((MonoBehaviour)target, routine, null);
        }

        internal static void Call(Component target, string name)
        {
            if (target is MonoBehaviour) Run(target, name, null, false);
        }

        internal static void Deliver(List<GameObject> targets, string name, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject go in targets)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour) || c.destroyed || Find(c.GetType(), name, value, true) == null) continue;
                    received = true;
                    Run(c, name, value, true);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        internal static void Report(Exception e)
        {
            Console.WriteLine(e.GetType().Name + ": " + e.Message);
            Console.Error.WriteLine(e);
        }

        internal static Type FindType(string name)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                foreach (Type t in a.GetTypes())
                    if (t.Name == name && typeof(Component).IsAssignableFrom(t)) return t;
            throw new ArgumentException("Can't add component '" + name + "' because it doesn't exist.");
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine, method = method };
            if (routine == null || !owner.gameObject.live)
            {
                c.done = true;
                return c;
            }
            _coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(Component owner, string method = null)
        {
            foreach (Coroutine c in _coroutines)
                if (c.owner == (object)owner && (method == null || c.method == method)) c.done = true;
        }

        private static void Advance(Coroutine c)
        {
            c.frame = frame;
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Report(e);
                c.done = true;
                return;
            }
            c.wait = c.routine.Current;
            if (c.wait is WaitForSeconds) c.resumeAt = time + ((WaitForSeconds)c.wait).seconds - 1e-6;
        }

        private static bool Ready(Coroutine c)
        {
            if (c.wait is WaitForSeconds) return time >= c.resumeAt;
            if (c.wait is Coroutine) return ((Coroutine)c.wait).done;
            if (c.wait is AsyncOperation) return ((AsyncOperation)c.wait).isDone;
            return true;
        }

        private static void StepCoroutines()
        {
            foreach (Coroutine c in _coroutines.ToArray())
            {
                if (c.done || c.frame == frame) continue;
                if (c.owner.destroyed || !c.owner.gameObject.live) c.done = true;
                else if (Ready(c)) Advance(c);
            }
            _coroutines.RemoveAll(c => c.done);
        }

        // ---------------------------------------------------------------- instantiate and destroy

        internal static Object Clone(Object original, Vector3? position, Quaternion rotation)
        {
            Component component = original as Component;
            GameObject source = component ? component.gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<GameObject> made = new List<GameObject>();
            GameObject copy = CopyTree(source, null, map, made);
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            copy.transform.position = position ?? source.transform.position;
            copy.transform.rotation = position.HasValue ? rotation : source.transform.rotation;
            foreach (GameObject go in made) go.Sync();
            return component ? map[component] : copy;
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
        {
            GameObject copy = new GameObject(source.name);
            made.Add(copy);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.tag = source.tag;
            copy.activeRaw = source.activeRaw;
            copy.transform.parentRaw = parent;
            if (parent != null) parent.children.Add(copy.transform);
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component component = (Component)Activator.CreateInstance(c.GetType());
                copy.Attach(component);
                map[c] = component;
            }
            foreach (Transform child in source.transform.children) CopyTree(child.gameObject, copy.transform, map, made);
            return copy;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
                    if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (!ReferenceEquals(o, null) && map.ContainsKey(o)) return map[o];
            Array array = value as Array;
            if (array != null && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            return value;
        }

        internal static void DestroyLater(Object obj)
        {
            if (obj && !_toDestroy.Contains(obj)) _toDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            GameObject go = obj as GameObject;
            if (go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
                go.destroyed = true;
                go.transform.destroyed = true;
                if (go.transform.parentRaw != null) go.transform.parentRaw.children.Remove(go.transform);
                _objects.Remove(go);
                return;
            }
            Component component = obj as Component;
            if (component is Transform) return;
            if (component)
            {
                if (component.enabledNow)
                {
                    component.enabledNow = false;
                    Call(component, "OnDisable");
                }
                StopCoroutines(component);
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly 1/60 s here, however long it really takes. Unity's deltaTime
        /// is the measured frame duration.
        /// </summary>
        public static float deltaTime { get { return Host.frameTime; } }
        /// <summary>
        /// Counts those fixed frames, so 60 steps make exactly one second.
        /// </summary>
        public static float time { get { return (float)Host.time; } }
    }

    public enum ThreadPriority { Low, BelowNormal, Normal, High }

    public static class Application
    {
        public static string loadedLevelName = string.Empty;
        public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }

        /// <summary>The folder that holds Resources/ beside the program.</summary>
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

        public static void LoadLevel(string name) { Host.RequestLevel(name); }

        public static AsyncOperation LoadLevelAsync(string name) { return Host.RequestLevelAsync(name); }

        /// <summary>
        /// Only prints the URL, where Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal object wait;
        internal double resumeAt;
        internal int frame;
        internal bool done;
    }

    public sealed class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Only isDone is kept, set once the requested scene has loaded at the end of a frame.
        /// Unity's AsyncOperation also reports progress.
        /// </summary>
        public bool isDone { get; internal set; }
    }

    public sealed class TextAsset : Object
    {
        public readonly string text;
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Host.LoadResource(path); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live in memory for this run only, and Host.Reset clears them. Unity saves
        /// PlayerPrefs so they last between runs.
        /// </summary>
        private static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        internal static void Clear() { _values.Clear(); }

        public static float GetFloat(string key) { object v; return _values.TryGetValue(key, out v) && v is float ? (float)v : 0; }
        public static int GetInt(string key) { object v; return _values.TryGetValue(key, out v) && v is int ? (int)v : 0; }
        public static void SetFloat(string key, float value) { _values[key] = value; }
        public static void SetInt(string key, int value) { _values[key] = value; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class WWW
    {
        /// <summary>
        /// Only a static EscapeURL exists here. Unity's WWW is also a class whose instances
        /// download from a URL.
        /// </summary>
        public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
    }
}
