// Stand-in for the Unity engine: objects, components and the transform hierarchy.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string _name;
        public virtual string name { get { return _name; } set { _name = value; } }

        internal virtual bool alive { get { return true; } }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || !a.alive;
            bool bNull = (object)b == null || !b.alive;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o && this == o; }

        public override int GetHashCode() { return base.GetHashCode(); }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (obj != null) EngineLoop.pendingDestroy.Add(obj);
        }

        // The clone keeps the original's local position under the new parent.
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject clone = original.CloneTree(original.name + "(Clone)");
            clone.transform.Attach(parent);
            return clone;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;

        public GameObject(string name)
        {
            this.name = name;
            transform = new RectTransform();
            transform.gameObject = this;
            components.Add(transform);
            EngineLoop.roots.Add(this);
        }

        internal override bool alive { get { return !destroyed; } }
        public GameObject gameObject { get { return this; } }
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// SetActive only sets the flag; no OnEnable or OnDisable is called as Unity does.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t) return t;
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t) list.Add(t);
            }
            return list.ToArray();
        }

        /// <summary>
        /// AddComponent calls no Awake or OnEnable, which Unity sends at once to an added
        /// MonoBehaviour on an active object.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        internal GameObject CloneTree(string cloneName)
        {
            GameObject g = new GameObject(cloneName);
            g.activeSelf = activeSelf;
            g.transform.local = transform.local;
            foreach (Component c in components)
            {
                if (c is Transform) continue;
                // Each component is a shallow memberwise copy, so a field pointing into the
                // original tree still points there in the clone; Unity redirects such references
                // to the matching cloned objects.
                Component copy = c.CloneFor(g);
                g.components.Add(copy);
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.CloneTree(child.name).transform.Attach(g.transform);
            }
            return g;
        }

        internal void MarkDestroyed()
        {
            destroyed = true;
            foreach (Transform child in transform.children) child.gameObject.MarkDestroyed();
        }
    }

    public class Component : Object
    {
        internal bool removed;
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        internal override bool alive { get { return !removed && gameObject.alive; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        internal virtual Component CloneFor(GameObject g)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = g;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector2 local;

        public Transform parent { get { return parentTransform; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        // Without a layout engine, the world position is the sum of the local positions up the parents.
        public Vector2 position
        {
            get { return parentTransform == null ? local : parentTransform.position + local; }
            set { local = parentTransform == null ? value : value - parentTransform.position; }
        }

        // Keeps the world position, as Unity's default does.
        public void SetParent(Transform p)
        {
            Vector2 world = position;
            Attach(p);
            position = world;
        }

        internal void Attach(Transform p)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            else EngineLoop.roots.Remove(gameObject);
            parentTransform = p;
            if (p != null) p.children.Add(this);
            else EngineLoop.roots.Add(gameObject);
        }

        public void SetAsFirstSibling()
        {
            if (parentTransform == null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(0, this);
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform found = null;
                foreach (Transform child in t.children)
                {
                    if (child.name == part) { found = child; break; }
                }
                if (found == null) return null;
                t = found;
            }
            return t;
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// anchoredPosition is just the local position here; Unity's is measured from the anchors
        /// and pivot.
        /// </summary>
        public Vector2 anchoredPosition { get { return local; } set { local = value; } }
    }
}
