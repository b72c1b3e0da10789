// Stand-in for Unity's GameObject (engine not available here): name, tag, active state, components, lookups by name.
using System.Linq;
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset, keep;
        bool active = true;
        Transform t;

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            isAsset = Engine.BuildingPrefab;
            t = rect ? new RectTransform() : new Transform();
            t.go = this;
            components.Add(t);
            if (!isAsset)
            {
                Engine.roots.Add(t);
            }
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return t; } }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (t.parentT is null || t.parentT.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            Engine.ActiveChanged(this, was);
        }

        internal void SetActiveRaw(bool value)
        {
            active = value;
        }

        /// <summary>An active object by name, or by hierarchy path ("Parent/Child", "/Root/Child").</summary>
        public static GameObject Find(string name)
        {
            if (!name.Contains('/'))
            {
                foreach (GameObject go in Engine.SceneObjects(false))
                {
                    if (go.name == name)
                    {
                        return go;
                    }
                }
                return null;
            }
            bool rooted = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split('/', 2);
            foreach (GameObject go in Engine.SceneObjects(false))
            {
                if (go.name != parts[0] || (rooted && go.t.parentT is not null))
                {
                    continue;
                }
                Transform found = parts.Length == 1 ? go.t : go.t.FindChild(parts[1]);
                if (found is not null && found.gameObject.activeInHierarchy)
                {
                    return found.gameObject;
                }
            }
            return null;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)Add(typeof(T), true);
        }

        /// <summary>
        /// Makes the component. A RectTransform, or a UI component or Canvas (which need one in Unity), replaces the
        /// plain Transform (see Engine). With wake, Awake/OnEnable run now if the object is active in the scene.
        /// </summary>
        internal Component Add(Type type, bool wake)
        {
            if (type == typeof(RectTransform) || type == typeof(Canvas) || typeof(UI.UIBehaviour).IsAssignableFrom(type))
            {
                EnsureRect();
            }
            // Asking for a Transform or RectTransform here returns the object's existing one and
            // adds nothing; Unity also refuses a second Transform, but for a plain Transform it
            // logs an error and returns null.
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return t;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            Engine.FillLists(c);
            if (c is MonoBehaviour b)
            {
                Engine.live.Add(b);
                if (wake && !isAsset && activeInHierarchy)
                {
                    Engine.Wake(b);
                }
            }
            return c;
        }

        void EnsureRect()
        {
            if (t is RectTransform)
            {
                return;
            }
            var r = new RectTransform();
            r.go = this;
            r.TakeOver(t);
            components[0] = r;
            t.destroyed = true;
            t = r;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>Every component of type T on this object (the host reads the screen with it).</summary>
        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        /// <summary>Depth first, this object first; without includeInactive inactive objects are skipped.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return default(T);
            }
            T found = GetComponent<T>();
            for (int i = 0; found == null && i < t.children.Count; i++)
            {
                found = t.children[i].gameObject.GetComponentInChildren<T>(includeInactive);
            }
            return found;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components)
            {
                if (c is T found)
                {
                    list.Add(found);
                }
            }
            foreach (Transform child in go.t.children)
            {
                Collect(child.gameObject, includeInactive, list);
            }
        }

        /// <summary>This object, then its parents; as in Unity 5, only active objects are searched.</summary>
        public T GetComponentInParent<T>()
        {
            for (Transform p = t; p is not null; p = p.parentT)
            {
                if (p.gameObject.activeInHierarchy)
                {
                    T found = p.gameObject.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }
    }
}
