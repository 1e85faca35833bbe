// Stand-in for Unity's GameObject, Component, Behaviour and Transform (UnityEngine); not the engine:
// the hierarchy, activation with Awake/OnEnable/OnDisable, component lookup and SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool active = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            comps.Add(transform);
            Host.all.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public int layer { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.par is null || transform.par.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // A destroyed object ignores SetActive in this stub, while Unity throws a
            // MissingReferenceException.
            if (active == value || destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy)
            {
                SyncTree();
            }
        }

        internal void SyncTree()
        {
            foreach (GameObject g in Tree(new List<GameObject>()))
            {
                foreach (Component c in g.comps.ToArray())
                {
                    c.Sync();
                }
            }
        }

        // This object and all below it, parents before children.
        internal List<GameObject> Tree(List<GameObject> list)
        {
            list.Add(this);
            foreach (Transform t in transform.kids)
            {
                t.gameObject.Tree(list);
            }
            return list;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.required) == null)
                {
                    AddComponent(r.required);
                }
            }
            Component c = Add(type);
            c.Sync();
            return c;
        }

        internal Component Add(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            comps.Add(c);
            return c;
        }

        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Tree(new List<GameObject>()).Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.comps.OfType<T>()).ToArray();
        }

        // Active objects only, by name, or by path "a/b" (a leading '/' means from a root).
        public static GameObject Find(string name)
        {
            foreach (GameObject g in Host.all)
            {
                string path = "/" + Host.PathOf(g);
                if (g.activeInHierarchy && (name.Contains('/') ? (name[0] == '/' ? path == name : path.EndsWith("/" + name)) : g.name == name))
                {
                    return g;
                }
            }
            return null;
        }

        // Calls the method on each script of the object, disabled ones too; nothing reaches an inactive object.
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            bool found = false;
            foreach (Component c in comps.ToArray())
            {
                found |= Host.Call(c, methodName, value);
            }
            if (!found)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }

    public class Component : Object
    {
        internal bool awoken, live, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public Camera camera => GetComponent<Camera>();

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);

        internal virtual bool on => true;

        // Brings the messages in line with the state: Awake once when first active, OnEnable/OnDisable on changes.
        internal void Sync()
        {
            if (destroyed)
            {
                return;
            }
            if (!gameObject.activeInHierarchy)
            {
                Host.StopCoroutines(this);
            }
            else if (!awoken)
            {
                awoken = true;
                Host.Send(this, "Awake");
            }
            bool want = on && !destroyed && gameObject.activeInHierarchy;
            if (want != live)
            {
                live = want;
                Host.Send(this, want ? "OnEnable" : "OnDisable");
            }
        }

        internal void Die()
        {
            if (live)
            {
                live = false;
                Host.Send(this, "OnDisable");
            }
            if (awoken)
            {
                Host.Send(this, "OnDestroy");
            }
            Host.StopCoroutines(this);
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled != value)
                {
                    m_Enabled = value;
                    Sync();
                }
            }
        }

        internal override bool on => m_Enabled;
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform par;
        internal readonly List<Transform> kids = new List<Transform>();

        internal Transform()
        {
        }

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        /// <summary>
        /// This adds parent positions only and ignores rotation and scale, unlike Unity's world
        /// position.
        /// </summary>
        public Vector3 position => par is null ? localPosition : par.position + localPosition;
        public int childCount => kids.Count;
        public Transform GetChild(int index) => kids[index];
        public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();

        public Transform parent
        {
            get { return par; }
            set
            {
                // Reparenting keeps localPosition, so the world position moves. Unity's parent
                // setter and one-argument SetParent keep the world position instead.
                bool was = gameObject.activeInHierarchy;
                par?.kids.Remove(this);
                par = value;
                value?.kids.Add(this);
                if (was != gameObject.activeInHierarchy)
                {
                    gameObject.SyncTree();
                }
            }
        }

        public void SetParent(Transform p) => parent = p;

        // Children by name, inactive ones too; "a/b" walks down.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.kids.FirstOrDefault(k => k.name == part);
                if (t is null)
                {
                    return null;
                }
            }
            return t;
        }
    }
}
