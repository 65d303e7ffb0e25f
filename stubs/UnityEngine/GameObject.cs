// Stand-in for Unity's GameObject (components, activation) and Transform (hierarchy, local and world placement).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new();
        internal bool self = true, asset, kept;
        public int layer;
        /// <summary>
        /// Any string is accepted here, whereas Unity's tag setter throws when the tag isn't
        /// defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf => self;
        public bool activeInHierarchy => self && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (self == value) return;
            bool was = activeInHierarchy;
            self = value;
            if (was != activeInHierarchy) Engine.Propagate(this, value);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b)
            {
                Engine.behaviours.Add(b);
                if (Engine.CanWake(this)) Engine.Activate(b);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t && !c.destroyed) return t;
            return default;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (var c in components) if (c is T t && !c.destroyed) found.Add(t);
            return found.ToArray();
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            foreach (var g in Subtree())
            {
                if (includeInactive || g.activeInHierarchy) found.AddRange(g.GetComponents<T>());
            }
            return found.ToArray();
        }

        internal List<GameObject> Subtree()
        {
            var all = new List<GameObject>();
            Collect(transform, all);
            return all;
        }

        static void Collect(Transform t, List<GameObject> all)
        {
            all.Add(t.gameObject);
            foreach (var c in t.children) Collect(c, all);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>
        /// This is read-only here; Unity's parent also has a setter that acts like SetParent(value,
        /// true).
        /// </summary>
        public Transform parent { get => parentT; }
        public Transform root => parentT == null ? this : parentT.root;
        public int childCount => children.Count;
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public int GetSiblingIndex() => parentT == null ? Engine.Roots().IndexOf(gameObject) : parentT.children.IndexOf(this);

        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
            set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentT == null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 point)
        {
            var p = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parentT == null ? p : parentT.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var p = Quaternion.Inverse(localRotation) * ((parentT == null ? point : parentT.InverseTransformPoint(point)) - localPosition);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == parentT) return;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            bool was = gameObject.activeInHierarchy;
            parentT?.children.Remove(this);
            parentT = parent;
            parent?.children.Add(this);
            bool asset = parent != null && parent.gameObject.asset;
            foreach (var g in gameObject.Subtree()) g.asset = asset;
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                var ps = parent == null ? Vector3.one : parent.lossyScale;
                localScale = new Vector3(ws.x / ps.x, ws.y / ps.y, ws.z / ps.z);
            }
            if (was != gameObject.activeInHierarchy) Engine.Propagate(gameObject, !was);
        }
    }
}
