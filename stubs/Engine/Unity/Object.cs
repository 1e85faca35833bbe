// Stand-in for Unity's Object (UnityEngine); not the engine: a destroyed object compares equal to null,
// Destroy takes effect at the end of the frame, Instantiate deep-copies a hierarchy with its inner references remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string m_Name;
        internal bool destroyed;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object o)
        {
            if (o != null && !Host.pending.Contains(o))
            {
                Host.pending.Add(o);
            }
        }

        public static void DestroyImmediate(Object o) => Host.Kill(o);

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        // The copy gets no parent; its Awake etc. run when it becomes active in the hierarchy.
        public static Object Instantiate(Object original)
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src is null)
            {
                // Anything that is neither a GameObject nor a Component becomes a shallow copy
                // with the same name, so a cloned Material shares its float table with the
                // original; Unity makes an independent copy and adds "(Clone)" to the name.
                return (Object)original.MemberwiseClone();
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var comps = new List<Component>();
            GameObject copy = Copy(src, null, map, comps);
            copy.name = src.name + "(Clone)";
            foreach (Component c in comps)
            {
                // Every instance field of each script class is copied, private and unserialized
                // ones too, where Unity copies only serialized fields; objects of other classes
                // held in fields stay shared here instead of being copied.
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        f.SetValue(map[c], Remap(f.GetValue(c), map));
                    }
                }
            }
            copy.SetActive(src.activeSelf);
            return map[original];
        }

        // Objects and components of the tree, all inactive in the hierarchy (the copy's root is kept inactive).
        private static GameObject Copy(GameObject s, Transform parent, Dictionary<Object, Object> map, List<Component> comps)
        {
            GameObject g = new GameObject(s.name) { layer = s.layer, active = false };
            g.transform.par = parent;
            parent?.kids.Add(g.transform);
            g.transform.localPosition = s.transform.localPosition;
            g.transform.localScale = s.transform.localScale;
            map[s] = g;
            map[s.transform] = g.transform;
            foreach (Component c in s.comps)
            {
                if (!(c is Transform))
                {
                    map[c] = g.Add(c.GetType());
                    comps.Add(c);
                }
            }
            foreach (Transform t in s.transform.kids)
            {
                Copy(t.gameObject, g.transform, map, comps).active = t.gameObject.activeSelf;
            }
            return g;
        }

        private static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o)
            {
                return map.TryGetValue(o, out Object m) ? m : o;
            }
            if (v is Array a && a.Rank == 1)
            {
                a = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++)
                {
                    a.SetValue(Remap(a.GetValue(i), map), i);
                }
                return a;
            }
            if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList r = (IList)Activator.CreateInstance(v.GetType());
                foreach (object x in l)
                {
                    r.Add(Remap(x, map));
                }
                return r;
            }
            return v;
        }
    }
}
