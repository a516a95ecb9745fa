// A plain stand-in for Unity's objects and hierarchy, written for this game's scripts: not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything that lives in the scene or is a template for it.
    /// </summary>
    public class Object
    {
        /// <summary>
        /// Scene objects, components, behaviours and transforms are kept in Host lists.
        /// </summary>
        public virtual string name { get; set; }

        /// <summary>
        /// Copies a prefab under the parent, named "NAME(Clone)", and awakes the copy at once.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            GameObject source = original as GameObject;
            // Only GameObjects can be copied here: giving a component leaves source null and
            // throws. Unity's Instantiate also copies components.
            GameObject copy = source.Clone(parent, worldPositionStays);
            copy.name = source.name + "(Clone)";
            Host.Activate(copy);
            return (T)(Object)copy;
        }

        /// <summary>
        /// The object leaves the scene at the end of the frame; null is ignored.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // Only GameObjects are queued; destroying a component does nothing here, while Unity
            // removes the component.
            if (obj is GameObject go)
            {
                Host.destroyed.Add(go);
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool prefab;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = (Transform)Add(types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Host.objects.Add(this);
        }

        private Component Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = (T)Add(new T());
            if (c is MonoBehaviour m && activeInHierarchy && !prefab && !Host.loading)
            {
                Host.Awaken(m);
            }
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => Host.Subtree(this).SelectMany(g => g.components.OfType<T>()).ToArray();

        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (activeSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelf = value;
            if (Host.loading || prefab)
            {
                return;
            }
            if (!was && activeInHierarchy)
            {
                Host.Activate(this);
            }
            else if (was && !activeInHierarchy)
            {
                Host.Deactivate(this);
            }
        }

        /// <summary>
        /// Copies this object and its children, components included, under the parent.
        /// </summary>
        internal GameObject Clone(Transform parent, bool worldPositionStays)
        {
            GameObject copy = new GameObject(name, transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.tag = tag;
            copy.layer = layer;
            copy.activeSelf = activeSelf;
            copy.transform.localScale = transform.localScale;
            copy.transform.rotation = transform.rotation;
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = transform.localPosition;
            if (worldPositionStays)
            {
                copy.transform.position = transform.position;
            }
            foreach (Component c in components.Skip(1))
            {
                copy.Add(c.Copy());
            }
            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.Clone(copy.transform, false);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        public bool CompareTag(string t) => gameObject.CompareTag(t);

        internal virtual Component Copy() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting enabled here only stores the flag; Unity also calls OnEnable or OnDisable.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal List<Host.Routine> routines = new List<Host.Routine>();

        /// <summary>
        /// Runs the routine up to its first yield, then on with the frames.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            // On an inactive object the routine is silently dropped and nothing is returned. Unity
            // logs an error there and returns a Coroutine.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            Host.Routine r = new Host.Routine { body = routine };
            routines.Add(r);
            Host.Step(this, r);
        }

        public void StopAllCoroutines() => routines.Clear();

        internal override Component Copy()
        {
            MonoBehaviour m = (MonoBehaviour)base.Copy();
            m.awoken = m.started = false;
            m.routines = new List<Host.Routine>();
            return m;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
        public Quaternion rotation { get; set; } = Quaternion.identity;

        /// <summary>
        /// World position: the parent's position plus the local one (no parent rotation or scale).
        /// </summary>
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
            }
        }

        public void Translate(Vector3 v) => localPosition += rotation * v;

        public void Rotate(Vector3 axis, float degrees) => rotation = rotation * Quaternion.AngleAxis(degrees, axis);
    }

    public class RectTransform : Transform
    {
    }
}
