// A plain stand-in of the Unity engine, written from the game's callers: not Unity itself.
// Objects, components and the copying of prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) { return Alive(a) ? (object)a == b : !Alive(b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return base.Equals(o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        static bool Alive(Object o) { return (object)o != null && !o.destroyed; }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Instantiate(original);
            GameObject root = Root(copy);
            root.transform.position = position;
            root.transform.rotation = rotation;
            return copy;
        }

        /// <summary>
        /// Copies the whole tree of the original's object into the scene. References inside the tree
        /// point to the copies, and lists and dictionaries are copied, so no copy shares state.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject root = Root(original);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Collect(root, map);
            foreach (object copy in map.Values)
            {
                for (Type t = copy.GetType(); t != typeof(object); t = t.BaseType)
                {
                    // Every field is copied here, private and non-serialized ones too, while
                    // Unity's copy takes over only serialized fields.
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        f.SetValue(copy, Copy(f.GetValue(copy), map));
                    }
                }
            }
            GameObject rootCopy = (GameObject)map[root];
            rootCopy.transform.SetParent(null);
            Engine.Add(rootCopy);
            return (T)map[original];
        }

        static GameObject Root(Object o) { return o as GameObject ?? ((Component)o).gameObject; }

        static void Collect(GameObject go, Dictionary<object, object> map)
        {
            map[go] = go.MemberwiseClone();
            foreach (Component c in go.components) { map[c] = c.MemberwiseClone(); }
            foreach (Transform t in go.transform.children) { Collect(t.gameObject, map); }
        }

        static object Copy(object v, Dictionary<object, object> map)
        {
            if (v is Object) { return map.TryGetValue(v, out object c) ? c : v; }
            if (!(v is IList || v is IDictionary)) { return v; }
            object n = Activator.CreateInstance(v.GetType(), v);
            if (n is IList l) { for (int i = 0; i < l.Count; i++) { l[i] = Copy(l[i], map); } }
            return n;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.All())
            {
                T c = go.activeInHierarchy ? go.GetComponent<T>() : null;
                if (c != null) { return c; }
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        bool active = true;
        internal bool inScene;

        /// <summary>Outside the scene, as a prefab, until Engine.Add takes its root.</summary>
        public GameObject(string name) { this.name = name; transform = AddComponent<Transform>(); }

        public Transform transform { get; private set; }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (inScene && was != activeInHierarchy) { Engine.Activated(this); }
        }

        /// <summary>Gives each public List field left null an empty list, as Unity's serializer does.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake here: Unity calls it at once when the object is active, while this stub
            // waits for Engine.Add or SetActive.
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            foreach (FieldInfo f in typeof(T).GetFields())
            {
                if (f.GetValue(c) == null && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                {
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
                }
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) { if (c is T t) { return t; } }
            return default(T);
        }

        /// <summary>Calls the method on every script of this object that has it.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            bool found = false;
            foreach (Component c in components.ToArray())
            {
                // Every component is tried, not only scripts as in Unity, so a Transform or other
                // stub method of that name also answers.
                found |= Engine.Call(c, methodName, value);
            }
            if (!found) { Debug.Log("SendMessage " + methodName + " has no receiver!"); }
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.All()) { if (go.name == name && go.activeInHierarchy) { return go; } }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Transform : Component
    {
        Vector3 local;
        public Quaternion rotation;
        public Transform parent { get; private set; }
        internal List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            // Only the parent's offset is added; Unity also applies the parent's rotation and
            // scale.
            get { return parent == null ? local : parent.position + local; }
            set { local = parent == null ? value : value - parent.position; }
        }

        public void SetParent(Transform p)
        {
            Vector3 pos = position;
            if (parent != null) { parent.children.Remove(this); }
            parent = p;
            if (p != null) { p.children.Add(this); }
            position = pos;
        }
    }

    public class MonoBehaviour : Component
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public void StartCoroutine(string methodName) { StartCoroutine(methodName, null); }

        public void StartCoroutine(string methodName, object value)
        {
            MethodInfo m = GetType().GetMethod(methodName, Any);
            // Returns nothing, where Unity's StartCoroutine gives back a Coroutine handle.
            StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
        }

        public void StartCoroutine(IEnumerator routine) { Engine.Run(this, routine); }
    }
}
