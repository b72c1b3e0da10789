// Stand-in for the Unity player loop (engine not available here): the host-facing API that registers scenes and prefabs and
// runs frames, and the engine side of lifecycle messages, coroutines, Destroy and Instantiate's copying.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// All state is static and single-threaded. Transforms: every GameObject starts with a plain Transform; adding a
    /// RectTransform, a UI component (UnityEngine.UI.UIBehaviour) or a Canvas replaces it in place by a RectTransform
    /// (same hierarchy, placement and sibling index), as Unity does for UI objects. Instantiate keeps the original's kind.
    /// </summary>
    public static class Engine
    {
        internal const float Step = 1f / 30f;
        internal enum Msg { Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnGUI, OnDisable, OnDestroy }

        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<Type, MethodInfo[]> messages = new Dictionary<Type, MethodInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static string pendingScene;
        static bool inFrame;
        internal static int frame;
        internal static double now;

        /// <summary>While true, new GameObjects are prefab assets: outside the scene, no lifecycle calls.</summary>
        public static bool BuildingPrefab { get; set; }
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; set; }
        public static string CurrentScene { get; private set; }

        /// <summary>Live root objects of the scene, DontDestroyOnLoad ones included.</summary>
        public static IEnumerable<GameObject> SceneRoots
        {
            get { return roots.ConvertAll(t => t.gameObject); }
        }

        /// <summary>The registration order is the build index (Application.LoadLevel).</summary>
        public static void RegisterScene(string name, Action build)
        {
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        /// <summary>As SceneManager.LoadScene: during a frame the load happens at its end; between frames, at once.</summary>
        public static void LoadScene(string name)
        {
            if (inFrame)
            {
                pendingScene = name;
            }
            else
            {
                Load(name);
            }
        }

        internal static void LoadLevel(int index)
        {
            if (index < 0 || index >= scenes.Count)
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded");
                return;
            }
            LoadScene(scenes[index].Key);
        }

        static void Load(string name)
        {
            int i = scenes.FindIndex(s => s.Key == name);
            if (i < 0)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (Transform root in roots.ToArray())
            {
                if (!root.gameObject.keep)
                {
                    Kill(root.gameObject);
                }
            }
            CurrentScene = name;
            scenes[i].Value();
        }

        /// <summary>Marks root and its hierarchy as an asset (outside the scene, no lifecycle) and returns it.</summary>
        public static GameObject MakePrefab(GameObject root)
        {
            roots.Remove(root.transform);
            foreach (GameObject go in Tree(root))
            {
                go.isAsset = true;
            }
            return root;
        }

        /// <summary>MakePrefab, and Resources.Load&lt;GameObject&gt;(name) returns it.</summary>
        public static void RegisterPrefab(string name, GameObject prefab)
        {
            prefabs[name] = MakePrefab(prefab);
        }

        internal static GameObject Prefab(string name)
        {
            GameObject prefab;
            return prefabs.TryGetValue(name, out prefab) ? prefab : null;
        }

        /// <summary>
        /// One frame: Time advances one step; Start for enabled components not yet started, then Update, coroutines,
        /// FixedUpdate, LateUpdate, OnGUI; then the Destroys of the frame (OnDisable, OnDestroy), a pending scene load,
        /// and the one-frame mouse button is released. Components made during the frame start on the next one.
        /// </summary>
        public static void Frame()
        {
            inFrame = true;
            frame++;
            now = frame * (double)Step;
            live.RemoveAll(b => b.destroyed);
            MonoBehaviour[] current = live.ToArray();
            foreach (MonoBehaviour b in current)
            {
                if (Ready(b) && !b.started)
                {
                    b.started = true;
                    Send(b, Msg.Start);
                }
            }
            Phase(current, Msg.Update);
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.frame != frame)
                {
                    c.Step();
                }
            }
            coroutines.RemoveAll(c => c.done);
            Phase(current, Msg.FixedUpdate);
            Phase(current, Msg.LateUpdate);
            GUI.Labels.Clear();
            Phase(current, Msg.OnGUI);
            while (doomed.Count > 0)
            {
                Object[] batch = doomed.ToArray();
                doomed.Clear();
                foreach (Object o in batch)
                {
                    Kill(o);
                }
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                Load(name);
            }
            Input.EndFrame();
            inFrame = false;
        }

        /// <summary>Runs frames for that much game time.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Step);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        /// <summary>Destroys everything (scene, DontDestroyOnLoad, prefabs), forgets scenes and prefabs, resets Time and Input, and seeds Random from the clock, as each start of Unity does.</summary>
        public static void Reset()
        {
            inFrame = false;
            foreach (Transform root in roots.ToArray())
            {
                Kill(root.gameObject);
            }
            foreach (GameObject prefab in prefabs.Values)
            {
                Kill(prefab);
            }
            roots.Clear();
            live.Clear();
            coroutines.Clear();
            doomed.Clear();
            scenes.Clear();
            prefabs.Clear();
            pendingScene = null;
            CurrentScene = null;
            frame = 0;
            now = 0;
            QuitRequested = false;
            BuildingPrefab = false;
            Random.seed = Environment.TickCount;
            Input.SetMouse(Vector3.zero, false);
            Application.targetFrameRate = -1;
        }

        static void Phase(MonoBehaviour[] current, Msg msg)
        {
            foreach (MonoBehaviour b in current)
            {
                // Most scripts have no method for a message: that is looked up before the costlier state checks.
                if (b.started && Methods(b.GetType())[(int)msg] != null && Ready(b))
                {
                    Send(b, msg);
                }
            }
        }

        static bool Ready(MonoBehaviour b)
        {
            return !b.destroyed && b.awoken && b.enabled && !b.gameObject.isAsset && b.gameObject.activeInHierarchy;
        }

        /// <summary>A script type's message methods, indexed by Msg (null where it has none), found once per type.</summary>
        static MethodInfo[] Methods(Type type)
        {
            MethodInfo[] found;
            if (!messages.TryGetValue(type, out found))
            {
                found = new MethodInfo[9];
                for (int i = 0; i < found.Length; i++)
                {
                    found[i] = FindMethod(type, ((Msg)i).ToString(), true);
                }
                messages[type] = found;
            }
            return found;
        }

        /// <summary>Calls the script's parameterless method of that message name (private ones and inherited ones too).</summary>
        internal static void Send(MonoBehaviour b, Msg msg)
        {
            MethodInfo m = Methods(b.GetType())[(int)msg];
            if (m != null && !b.destroyed)
            {
                try
                {
                    m.Invoke(b, null);
                }
                catch (TargetInvocationException e)
                {
                    LogException(e.InnerException, b, m.Name);
                }
            }
        }

        /// <summary>The most derived method of that name, of any visibility, declared below MonoBehaviour.</summary>
        internal static MethodInfo FindMethod(Type type, string name, bool parameterless)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name == name && (!parameterless || m.GetParameters().Length == 0))
                    {
                        return m;
                    }
                }
            }
            return null;
        }

        /// <summary>Logs as Unity's console does, and the frame goes on.</summary>
        internal static void LogException(Exception e, Object script, string method)
        {
            string where = "";
            foreach (StackFrame f in new StackTrace(e).GetFrames())
            {
                MethodBase m = f.GetMethod();
                if (m != null && m.Module.Assembly == typeof(Engine).Assembly)
                {
                    where = ", thrown in " + m.DeclaringType?.Name + "." + m.Name;
                    break;
                }
            }
            Debug.LogError(e.GetType().Name + ": " + e.Message + " (in " + script.GetType().Name + "." + method + where + ")");
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine, name);
            coroutines.Add(c);
            c.Step();
            return c;
        }

        /// <summary>Awake once, then OnEnable if enabled: the component's object is now active in the scene.</summary>
        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, Msg.Awake);
            }
            if (b.enabled && b.gameObject.activeInHierarchy)
            {
                Send(b, Msg.OnEnable);
            }
        }

        /// <summary>After go's own or its parent's active state changed: OnEnable/OnDisable (and first Awake) down the tree.</summary>
        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (!go.isAsset && go.activeInHierarchy != wasActive)
            {
                Activate(go, !wasActive);
            }
        }

        static void Activate(GameObject go, bool on)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour b) || b.destroyed || go.activeInHierarchy != on)
                {
                    continue;
                }
                if (on)
                {
                    Wake(b);
                    continue;
                }
                if (b.awoken && b.enabled)
                {
                    Send(b, Msg.OnDisable);
                }
                // Unity stops an object's coroutines when it is deactivated
                coroutines.ForEach(k => k.done |= k.owner == b);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf && child.gameObject.activeInHierarchy == on)
                {
                    Activate(child.gameObject, on);
                }
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj)
            {
                doomed.Add(obj);
            }
        }

        /// <summary>Destroys now: OnDisable and OnDestroy (for components that had their Awake), then the object is null.</summary>
        static void Kill(Object obj)
        {
            if (!obj || obj is Transform)
            {
                return;
            }
            if (!(obj is GameObject) && !(obj is Component))
            {
                obj.destroyed = true;
                return;
            }
            var gone = new List<Component>();
            var go = obj as GameObject;
            if (go != null)
            {
                foreach (GameObject g in Tree(go))
                {
                    gone.AddRange(g.components);
                }
            }
            else
            {
                gone.Add((Component)obj);
            }
            foreach (Component c in gone)
            {
                if (c is MonoBehaviour b && b.awoken && !b.destroyed && !b.gameObject.isAsset)
                {
                    if (b.enabled && b.gameObject.activeInHierarchy)
                    {
                        Send(b, Msg.OnDisable);
                    }
                    Send(b, Msg.OnDestroy);
                }
            }
            if (go != null)
            {
                go.transform.Siblings().Remove(go.transform);
                foreach (GameObject g in Tree(go))
                {
                    g.destroyed = true;
                }
            }
            else
            {
                ((Component)obj).gameObject.components.Remove((Component)obj);
            }
            foreach (Component c in gone)
            {
                c.destroyed = true;
            }
        }

        /// <summary>go and everything under it, parents first.</summary>
        static List<GameObject> Tree(GameObject go)
        {
            var list = new List<GameObject> { go };
            for (int i = 0; i < list.Count; i++)
            {
                foreach (Transform child in list[i].transform.children)
                {
                    list.Add(child.gameObject);
                }
            }
            return list;
        }

        /// <summary>Scene objects depth first from the roots; inactive ones (and what is under them) only if asked.</summary>
        internal static List<GameObject> SceneObjects(bool includeInactive)
        {
            var list = new List<GameObject>();
            foreach (Transform root in roots)
            {
                Walk(root, includeInactive, list);
            }
            return list;
        }

        static void Walk(Transform t, bool includeInactive, List<GameObject> list)
        {
            if (!includeInactive && !t.gameObject.activeSelf)
            {
                return;
            }
            list.Add(t.gameObject);
            foreach (Transform child in t.children)
            {
                Walk(child, includeInactive, list);
            }
        }

        internal static List<T> FindAll<T>(bool includeInactive)
        {
            var found = new List<T>();
            foreach (GameObject go in SceneObjects(includeInactive))
            {
                if (go is T asT)
                {
                    found.Add(asT);
                }
                foreach (Component c in go.components)
                {
                    if (c is T component)
                    {
                        found.Add(component);
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Copies original's whole object as Unity's serializer does: new objects and new component instances (field
        /// initialisers run), serialized fields copied, references into the copied hierarchy pointed at the copies.
        /// The clone is a root at the given (or the original's) place; Awake/OnEnable run if it is active.
        /// </summary>
        internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null)
            {
                throw new ArgumentException("Only GameObjects and components can be instantiated here");
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<Component[]>();
            GameObject root = CloneTree(source, null, map, pairs);
            root.name = source.name + "(Clone)";
            foreach (Component[] pair in pairs)
            {
                CopyFields(pair[0], pair[1], map);
            }
            root.transform.position = place ? position : source.transform.position;
            root.transform.rotation = place ? rotation : source.transform.rotation;
            if (!root.isAsset && root.activeSelf)
            {
                Activate(root, true);
            }
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component[]> pairs)
        {
            var go = new GameObject(source.name, source.transform is RectTransform);
            go.tag = source.tag;
            go.SetActiveRaw(source.activeSelf);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            if (parent is not null)
            {
                go.transform.Link(parent);
            }
            map[source] = go;
            foreach (Component c in source.components)
            {
                Component copy = go.Add(c.GetType(), false);
                map[c] = copy;
                pairs.Add(new[] { c, copy });
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).on = b.on;
                }
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, go.transform, map, pairs);
            }
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
            FillLists(to);
        }

        /// <summary>Unity objects remapped into the copy; lists and arrays copied; anything else (values, [Serializable] classes) kept as is (shallow).</summary>
        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                Object copy;
                return map.TryGetValue(o, out copy) ? copy : o;
            }
            if (value is Array array)
            {
                Array result = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    result.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return result;
            }
            if (value is IList list)
            {
                var result = (IList)Activator.CreateInstance(list.GetType());
                foreach (object item in list)
                {
                    result.Add(CopyValue(item, map));
                }
                return result;
            }
            return value;
        }

        /// <summary>Unity's serializer makes empty lists and arrays for serialized fields left null.</summary>
        internal static void FillLists(Component c)
        {
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                if ((f.FieldType.IsArray || f.FieldType.IsGenericType) && f.GetValue(c) == null)
                {
                    f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
                }
            }
        }

        /// <summary>
        /// The fields Unity serializes, declared below Component/Behaviour/MonoBehaviour/Transform: public or
        /// [SerializeField], not static, const, readonly or [NonSerialized] ([HideInInspector] ones are serialized too),
        /// of a serializable type.
        /// </summary>
        static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] fields;
            if (serialized.TryGetValue(type, out fields))
            {
                return fields;
            }
            var list = new List<FieldInfo>();
            for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType, true))
                    {
                        list.Add(f);
                    }
                }
            }
            return serialized[type] = list.ToArray();
        }

        /// <summary>
        /// Primitives, enums, strings, structs, Unity objects, [Serializable] classes, and one-dimensional arrays and
        /// List&lt;T&gt; of those. Not: Dictionary and other generic classes, delegates, object, interfaces.
        /// </summary>
        static bool Serializable(Type t, bool outer)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return outer && t.GetArrayRank() == 1 && Serializable(t.GetElementType(), false);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return outer && Serializable(t.GetGenericArguments()[0], false);
            }
            if (t.IsGenericType || typeof(Delegate).IsAssignableFrom(t) || t == typeof(object))
            {
                return false;
            }
            return t.IsValueType || (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false));
        }
    }
}
